// Stand-in for the Spine runtime's skeleton data, animations and animation-state data (no data files are read).
using System.Collections.Generic;

namespace Spine
{
    /// <summary>
    /// Skeleton data that comes from no file: an animation asked for by name exists,
    /// with a placeholder duration, and is kept for later lookups.
    /// </summary>
    public class SkeletonData
    {
        const float PlaceholderDuration = 1f;

        readonly Dictionary<string, SpineAnimation> animations = new Dictionary<string, SpineAnimation>();

        public SpineAnimation FindAnimation(string animationName)
        {
            if (animationName == null)
                return null;
            SpineAnimation animation;
            if (!animations.TryGetValue(animationName, out animation))
            {
                animation = new SpineAnimation(animationName, PlaceholderDuration);
                animations.Add(animationName, animation);
            }
            return animation;
        }
    }

    public class SpineAnimation
    {
        internal readonly string name;
        public float duration;

        public SpineAnimation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public float Duration { get { return duration; } set { duration = value; } }
    }

    public class AnimationStateData
    {
        // Public here: the client reads it directly.
        public readonly SkeletonData skeletonData;

        public AnimationStateData(SkeletonData skeletonData)
        {
            this.skeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get { return skeletonData; } }
    }
}
