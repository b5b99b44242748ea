// Stand-in for the Spine runtime's AnimationState and TrackEntry: tracks, loops, queue, time scale and events, without posing.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        /// <summary>Raised when an entry becomes the current one of its track.</summary>
        public event StartEndDelegate Start;
        /// <summary>Raised when the current entry of a track is replaced or cleared.</summary>
        public event StartEndDelegate End;
        /// <summary>Raised each time the current entry reaches its end time (every loop when looping, once otherwise).</summary>
        public event CompleteDelegate Complete;

        readonly AnimationStateData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        float timeScale = 1f;

        public AnimationState(AnimationStateData data)
        {
            this.data = data;
        }

        public AnimationStateData Data { get { return data; } }

        public float TimeScale { get { return timeScale; } set { timeScale = value; } }

        internal TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public void Update(float delta)
        {
            delta *= timeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null)
                    continue;

                float before = current.time;
                current.time += delta;
                float endTime = current.endTime;
                if (current.loop)
                {
                    if (endTime > 0f)
                    {
                        int count = (int)(current.time / endTime);
                        if (count > (int)(before / endTime) && Complete != null)
                            Complete(this, i, count);
                    }
                }
                else if (!current.completed && current.time >= endTime)
                {
                    current.completed = true;
                    if (Complete != null)
                        Complete(this, i, 1);
                }
                // A handler may have changed this track.
                if (GetCurrent(i) != current)
                    continue;

                TrackEntry next = current.next;
                if (next != null && current.time >= next.delay)
                {
                    float over = current.time - next.delay;
                    SetCurrent(i, next);
                    next.time += over;
                }
            }
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++)
                ClearTrack(i);
        }

        internal void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null)
                return;
            tracks[trackIndex] = null;
            if (End != null)
                End(this, trackIndex);
        }

        void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex)
                tracks.Add(null);
            TrackEntry current = tracks[trackIndex];
            tracks[trackIndex] = entry;
            if (current != null && End != null)
                End(this, trackIndex);
            if (Start != null)
                Start(this, trackIndex);
        }

        /// <summary>Plays the animation now on the track, dropping what was playing or queued there.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(data.skeletonData.FindAnimation(animationName), loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        /// <summary>
        /// Queues the animation after the last entry of the track. A delay above zero counts from the
        /// start of that entry; zero or less counts from its end time. An empty track plays it now.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry(data.skeletonData.FindAnimation(animationName), loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null)
                last = last.next;
            if (delay <= 0f)
                delay += last.endTime;
            entry.delay = delay;
            last.next = entry;
            return entry;
        }
    }

    public class TrackEntry
    {
        internal readonly SpineAnimation animation;
        internal readonly bool loop;
        internal TrackEntry next;
        internal float delay;
        internal float time, endTime;
        internal bool completed;

        internal TrackEntry(SpineAnimation animation, bool loop)
        {
            this.animation = animation;
            this.loop = loop;
            endTime = animation.duration;
        }

        public float Time { get { return time; } set { time = value; } }

        public float EndTime { get { return endTime; } set { endTime = value; } }
    }
}
