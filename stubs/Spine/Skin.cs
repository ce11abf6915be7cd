// Stand-in for the Spine runtime's skins and attachments: a skin is a named map from
// (slot index, attachment name) to an attachment; attachments carry only their name.
using System;
using System.Collections.Generic;

namespace Spine
{
    public abstract class Attachment
    {
        public string Name { get; }
        protected Attachment(string name) { Name = name ?? throw new ArgumentNullException(nameof(name)); }
        public override string ToString() => Name;
    }

    public class RegionAttachment : Attachment { public string Path; public RegionAttachment(string name) : base(name) { } }
    public class MeshAttachment : Attachment { public string Path; public MeshAttachment(string name) : base(name) { } }
    public class BoundingBoxAttachment : Attachment { public BoundingBoxAttachment(string name) : base(name) { } }
    public class PathAttachment : Attachment { public PathAttachment(string name) : base(name) { } }

    public class Skin
    {
        public string Name { get; }
        public Dictionary<AttachmentKeyTuple, Attachment> Attachments { get; } = new Dictionary<AttachmentKeyTuple, Attachment>();

        public Skin(string name) { Name = name ?? throw new ArgumentNullException(nameof(name)); }

        /// <summary>Adds the attachment, replacing any held under the same slot and name.</summary>
        public void AddAttachment(int slotIndex, string name, Attachment attachment)
        {
            if (attachment == null) throw new ArgumentNullException(nameof(attachment));
            Attachments[new AttachmentKeyTuple(slotIndex, name)] = attachment;
        }

        /// <summary>The attachment under that slot and name, or null.</summary>
        public Attachment GetAttachment(int slotIndex, string name) =>
            Attachments.TryGetValue(new AttachmentKeyTuple(slotIndex, name), out var a) ? a : null;

        public override string ToString() => Name;

        public struct AttachmentKeyTuple : IEquatable<AttachmentKeyTuple>
        {
            public readonly int slotIndex;
            public readonly string name;
            public AttachmentKeyTuple(int slotIndex, string name) { this.slotIndex = slotIndex; this.name = name; }
            public bool Equals(AttachmentKeyTuple o) => slotIndex == o.slotIndex && name == o.name;
            public override bool Equals(object o) => o is AttachmentKeyTuple k && Equals(k);
            public override int GetHashCode() => slotIndex * 397 ^ (name?.GetHashCode() ?? 0);
        }
    }
}
