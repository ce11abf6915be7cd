// Stand-in for the Spine runtime's skeleton state: slots with their colour and current attachment,
// the active skin, and the list type the runtime exposes. No bones are posed and nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    /// <summary>A growable list whose backing array is public, as the runtime exposes it.</summary>
    public class ExposedList<T> : IEnumerable<T>
    {
        public T[] Items = new T[4];
        public int Count;
        public void Add(T item)
        {
            if (Count == Items.Length) System.Array.Resize(ref Items, Items.Length * 2);
            Items[Count++] = item;
        }
        public IEnumerator<T> GetEnumerator() { for (int i = 0; i < Count; i++) yield return Items[i]; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SlotData
    {
        public int Index { get; }
        public string Name { get; }
        /// <summary>The attachment the slot shows in the setup pose, or null.</summary>
        public string AttachmentName { get; set; }
        public float r = 1, g = 1, b = 1, a = 1;
        public SlotData(int index, string name) { Index = index; Name = name; }
        public override string ToString() => Name;
    }

    public class Slot
    {
        public SlotData data { get; }
        public Skeleton Skeleton { get; }
        public float r, g, b, a;
        public Attachment Attachment { get; set; }

        public Slot(SlotData data, Skeleton skeleton) { this.data = data; Skeleton = skeleton; SetToSetupPose(); }

        public void SetColor(Color color) { r = color.r; g = color.g; b = color.b; a = color.a; }

        /// <summary>Back to the setup colour and the setup attachment looked up in the skeleton's skins.</summary>
        public void SetToSetupPose()
        {
            r = data.r; g = data.g; b = data.b; a = data.a;
            Attachment = data.AttachmentName == null ? null : Skeleton.GetAttachment(data.Index, data.AttachmentName);
        }
        public override string ToString() => data.Name;
    }

    public class Skeleton
    {
        public SkeletonData data { get; }
        public ExposedList<Slot> Slots { get; } = new ExposedList<Slot>();
        public Skin Skin { get; private set; }

        public Skeleton(SkeletonData data)
        {
            this.data = data;
            foreach (var slotData in data.Slots) Slots.Add(new Slot(slotData, this));
        }

        public Slot FindSlot(string name)
        {
            foreach (var slot in Slots) if (slot.data.Name == name) return slot;
            return null;
        }

        /// <summary>The attachment from the active skin, falling back to the data's default skin.</summary>
        public Attachment GetAttachment(int slotIndex, string name) =>
            Skin?.GetAttachment(slotIndex, name) ?? data.DefaultSkin?.GetAttachment(slotIndex, name);

        /// <summary>Makes the skin active and shows its setup attachments on every slot.</summary>
        public void SetNewSkin(Skin skin)
        {
            Skin = skin;
            foreach (var slot in Slots)
                slot.Attachment = slot.data.AttachmentName == null ? null : GetAttachment(slot.data.Index, slot.data.AttachmentName);
        }

        public void SetToSetupPose() { foreach (var slot in Slots) slot.SetToSetupPose(); }
    }
}
