// Stand-in for the Spine runtime's Skeleton, Bone, Slot, Skin and attachments: they hold their state, nothing is drawn.
using System.Collections.Generic;

namespace Spine
{
    /// <summary>
    /// A skeleton whose data comes from no file: a bone or slot asked for by name exists
    /// and is kept, so what is attached to it stays.
    /// </summary>
    public class Skeleton
    {
        internal readonly SkeletonData data;
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();
        readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
        internal readonly Skin skin = new Skin("default");

        public Skeleton(SkeletonData data)
        {
            this.data = data;
        }

        public Bone FindBone(string boneName)
        {
            if (boneName == null)
                return null;
            Bone bone;
            if (!bones.TryGetValue(boneName, out bone))
            {
                bone = new Bone(boneName);
                bones.Add(boneName, bone);
            }
            return bone;
        }

        public Slot FindSlot(string slotName)
        {
            if (slotName == null)
                return null;
            Slot slot;
            if (!slots.TryGetValue(slotName, out slot))
            {
                slot = new Slot(slotName, FindBone(slotName));
                slots.Add(slotName, slot);
            }
            return slot;
        }
    }

    public class Bone
    {
        internal readonly string name;
        // Public here: the client reads them directly.
        public float worldX, worldY;

        internal Bone(string name)
        {
            this.name = name;
        }

        public float WorldX { get { return worldX; } }
        public float WorldY { get { return worldY; } }
        public float WorldRotation { get; internal set; }
    }

    public class Slot
    {
        internal readonly string name;
        internal readonly Bone bone;
        internal Attachment attachment;

        internal Slot(string name, Bone bone)
        {
            this.name = name;
            this.bone = bone;
        }
    }

    /// <summary>Attachments by slot and attachment name.</summary>
    public class Skin
    {
        internal readonly string name;
        readonly Dictionary<KeyValuePair<string, string>, Attachment> attachments = new Dictionary<KeyValuePair<string, string>, Attachment>();

        internal Skin(string name)
        {
            this.name = name;
        }

        internal void AddAttachment(string slotName, string attachmentName, Attachment attachment)
        {
            attachments[new KeyValuePair<string, string>(slotName, attachmentName)] = attachment;
        }
    }

    public abstract class Attachment
    {
        internal readonly string name;

        protected Attachment(string name)
        {
            this.name = name;
        }
    }

    public class RegionAttachment : Attachment
    {
        internal readonly UnityEngine.Sprite sprite;
        internal readonly string shaderName;

        internal RegionAttachment(string name, UnityEngine.Sprite sprite, string shaderName) : base(name)
        {
            this.sprite = sprite;
            this.shaderName = shaderName;
        }
    }
}
