// Stand-in for the spine-unity SkeletonRenderer and SkeletonAnimation components (global namespace, as in the client's layout); nothing is rendered.
using Spine;
using UnityEngine;

public class SkeletonRenderer : MonoBehaviour
{
    public Skeleton skeleton;

    public SkeletonRenderer()
    {
        skeleton = new Skeleton(new SkeletonData());
    }
}

public class SkeletonAnimation : SkeletonRenderer
{
    public Spine.AnimationState state;
    public bool loop;
    public float timeScale = 1f;

    public SkeletonAnimation()
    {
        state = new Spine.AnimationState(new AnimationStateData(skeleton.data));
    }

    /// <summary>
    /// The animation on track 0. Setting it plays the named animation there with the current
    /// <see cref="loop"/>, unless it is already playing; null or empty clears the track.
    /// </summary>
    public string AnimationName
    {
        get
        {
            TrackEntry entry = state.GetCurrent(0);
            return entry == null ? null : entry.animation.name;
        }
        set
        {
            if (value == AnimationName)
                return;
            if (string.IsNullOrEmpty(value))
                state.ClearTrack(0);
            else
                state.SetAnimation(0, value, loop);
        }
    }

    void Update()
    {
        state.Update(Time.deltaTime * timeScale);
    }
}
