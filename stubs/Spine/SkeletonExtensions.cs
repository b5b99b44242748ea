// Stand-in for the spine-unity SkeletonExtensions (global namespace, as in the client's layout): attaching a Unity sprite to a slot.
using Spine;
using UnityEngine;

public static class SkeletonExtensions
{
    /// <summary>
    /// Puts the sprite on the named slot as a region attachment of the skeleton's skin, and returns it.
    /// </summary>
    public static RegionAttachment AttachUnitySprite(this Skeleton skeleton, string slot, Sprite sprite, string shaderName = "Spine/Skeleton")
    {
        RegionAttachment attachment = new RegionAttachment(sprite == null ? slot : sprite.name, sprite, shaderName);
        skeleton.skin.AddAttachment(slot, attachment.name, attachment);
        skeleton.FindSlot(slot).attachment = attachment;
        return attachment;
    }
}
