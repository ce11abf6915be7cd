// Stand-in for the Spine runtime's skeleton data and its JSON reader: only slots (name, setup
// attachment, setup colour), skins with their attachments, and animation names are read from an
// exported skeleton JSON. Bones, timelines and meshes are not.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace Spine
{
    public class SkeletonData
    {
        public string Name { get; set; }
        public ExposedList<SlotData> Slots { get; } = new ExposedList<SlotData>();
        public ExposedList<Skin> Skins { get; } = new ExposedList<Skin>();
        public Skin DefaultSkin { get; set; }
        public List<string> Animations { get; } = new List<string>();

        public SlotData FindSlot(string name)
        {
            foreach (var s in Slots) if (s.Name == name) return s;
            return null;
        }

        /// <summary>Reads slots, skins and animation names from exported skeleton JSON (skins as an object
        /// keyed by name or as an array of {name, attachments}).</summary>
        public static SkeletonData ReadJson(string json, string name = "")
        {
            var data = new SkeletonData { Name = name };
            using var doc = JsonDocument.Parse(json);
            var root = doc.RootElement;
            if (root.TryGetProperty("slots", out var slots))
                foreach (var s in slots.EnumerateArray())
                {
                    var slot = new SlotData(data.Slots.Count, s.GetProperty("name").GetString());
                    if (s.TryGetProperty("attachment", out var att) && att.ValueKind == JsonValueKind.String) slot.AttachmentName = att.GetString();
                    if (s.TryGetProperty("color", out var color) && color.GetString().Length >= 8)
                    {
                        var c = color.GetString();
                        float Hex(int i) => int.Parse(c.Substring(i * 2, 2), NumberStyles.HexNumber) / 255f;
                        slot.r = Hex(0); slot.g = Hex(1); slot.b = Hex(2); slot.a = Hex(3);
                    }
                    data.Slots.Add(slot);
                }
            if (root.TryGetProperty("skins", out var skins))
            {
                if (skins.ValueKind == JsonValueKind.Array)
                    foreach (var s in skins.EnumerateArray())
                        data.AddSkin(s.GetProperty("name").GetString(), s.TryGetProperty("attachments", out var a) ? a : default);
                else
                    foreach (var s in skins.EnumerateObject()) data.AddSkin(s.Name, s.Value);
            }
            if (root.TryGetProperty("animations", out var animations))
                foreach (var a in animations.EnumerateObject()) data.Animations.Add(a.Name);
            return data;
        }

        void AddSkin(string name, JsonElement attachments)
        {
            var skin = new Skin(name);
            if (attachments.ValueKind == JsonValueKind.Object)
                foreach (var slotEntry in attachments.EnumerateObject())
                {
                    var slot = FindSlot(slotEntry.Name) ?? throw new FormatException("Skin " + name + " names unknown slot " + slotEntry.Name);
                    foreach (var a in slotEntry.Value.EnumerateObject())
                        skin.AddAttachment(slot.Index, a.Name, NewAttachment(a.Name, a.Value));
                }
            Skins.Add(skin);
            if (name == "default") DefaultSkin = skin;
        }

        static Attachment NewAttachment(string key, JsonElement e)
        {
            string Str(string p, string fallback) => e.ValueKind == JsonValueKind.Object && e.TryGetProperty(p, out var v) ? v.GetString() : fallback;
            var name = Str("name", key);
            switch (Str("type", "region"))
            {
                case "mesh":
                // A linked mesh becomes a plain mesh with no tie to a parent mesh, while Spine's
                // own reader resolves linked meshes against their parents after reading the skins.
                case "linkedmesh": return new MeshAttachment(name) { Path = Str("path", name) };
                case "boundingbox": return new BoundingBoxAttachment(name);
                case "path": return new PathAttachment(name);
                // Any other type, such as point or clipping, becomes a region attachment here,
                // whereas Spine's reader builds a point or clipping attachment for those types.
                default: return new RegionAttachment(name) { Path = Str("path", name) };
            }
        }
    }
}
