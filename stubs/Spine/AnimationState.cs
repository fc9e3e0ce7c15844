// Stand-in for the Spine runtime (Spine): skeleton, animations and the track-based AnimationState, without skeleton data.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        /// <summary>
        /// No skeleton data is loaded here, so every animation lasts this long.
        /// </summary>
        public const float StandInDuration = 1f;

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }

        public float Duration { get; set; }
    }

    public class SkeletonData
    {
        /// <summary>
        /// Any named animation exists, with the stand-in duration.
        /// </summary>
        public Animation FindAnimation(string animationName)
        {
            if (animationName == null)
            {
                throw new ArgumentNullException("animationName", "animationName cannot be null.");
            }
            return animationName.Length == 0 ? null : new Animation(animationName, Animation.StandInDuration);
        }
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            Data = data;
        }

        public SkeletonData Data { get; private set; }

        public float R { get; set; } = 1f;

        public float G { get; set; } = 1f;

        public float B { get; set; } = 1f;

        public float A { get; set; } = 1f;

        /// <summary>
        /// Null: without skeleton data there are no bones.
        /// </summary>
        public Bone FindBone(string boneName)
        {
            return null;
        }
    }

    public class Bone
    {
        public float WorldX { get; private set; }

        public float WorldY { get; private set; }

        public float WorldScaleY { get; private set; } = 1f;
    }

    public class AtlasPage
    {
    }

    public class TrackEntry
    {
        internal TrackEntry m_Next;
        internal int m_Completions;

        internal TrackEntry(int trackIndex, Animation animation, bool loop, float delay)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
            Delay = delay;
            AnimationEnd = animation.Duration;
            TimeScale = 1f;
        }

        public event AnimationState.TrackEntryDelegate Complete;

        public int TrackIndex { get; private set; }

        public Animation Animation { get; private set; }

        public bool Loop { get; set; }

        /// <summary>
        /// Seconds to wait before this entry starts; for a queued entry, counted on the previous
        /// entry's track time.
        /// </summary>
        public float Delay { get; set; }

        /// <summary>
        /// Grows by delta times the time scales; a negative time scale makes it negative, which
        /// plays the animation backwards from its end.
        /// </summary>
        public float TrackTime { get; set; }

        public float TimeScale { get; set; }

        public float AnimationStart { get; set; }

        public float AnimationEnd { get; set; }

        /// <summary>
        /// Nothing here reads this value: entries switch at once with no blending, while Spine
        /// crossfades from the previous entry over its mix duration.
        /// </summary>
        public float mixDuration { get; set; }

        public float AnimationTime
        {
            get
            {
                float duration = AnimationEnd - AnimationStart;
                float played = Math.Abs(TrackTime);
                if (Loop && duration > 0f)
                {
                    played %= duration;
                }
                else
                {
                    played = Math.Min(played, duration);
                }
                return TrackTime < 0f ? AnimationEnd - played : AnimationStart + played;
            }
        }

        public bool IsComplete
        {
            get { return Math.Abs(TrackTime) >= AnimationEnd - AnimationStart; }
        }

        internal void OnComplete()
        {
            AnimationState.TrackEntryDelegate handler = Complete;
            if (handler != null)
            {
                handler(this);
            }
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        readonly SkeletonData m_Data;
        readonly List<TrackEntry> m_Tracks = new List<TrackEntry>();

        public AnimationState(SkeletonData data)
        {
            m_Data = data;
            TimeScale = 1f;
        }

        /// <summary>
        /// Complete is the only event this stub raises, on the state and on entries. Spine's
        /// AnimationState also raises Start, Interrupt, End, Dispose and Event.
        /// </summary>
        public event TrackEntryDelegate Complete;

        public float TimeScale { get; set; }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < m_Tracks.Count ? m_Tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(trackIndex, FindAnimation(animationName), loop, 0f);
            // The new entry replaces the current one at once, and any queued entries of the old
            // one are lost. Spine also drops the queue, but it keeps the old entry to mix from.
            SetCurrent(trackIndex, entry);
            return entry;
        }

        /// <summary>
        /// Queues after the last entry of the track; a delay of 0 or less starts it when the last
        /// entry reaches its end (its next loop end, if it loops) plus that delay. On an empty
        /// track it becomes current and waits for the delay.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                var first = new TrackEntry(trackIndex, FindAnimation(animationName), loop, delay);
                SetCurrent(trackIndex, first);
                return first;
            }
            while (last.m_Next != null)
            {
                last = last.m_Next;
            }
            if (delay <= 0f)
            {
                // No mix duration is subtracted from this start time, since nothing mixes here.
                // Spine subtracts the mix between the two animations.
                float duration = last.AnimationEnd - last.AnimationStart;
                float played = Math.Abs(last.TrackTime);
                float end = last.Loop && duration > 0f ? duration * (1 + (int)(played / duration)) : duration;
                delay = Math.Max(0f, end + delay);
            }
            var entry = new TrackEntry(trackIndex, FindAnimation(animationName), loop, delay);
            last.m_Next = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < m_Tracks.Count)
            {
                m_Tracks[trackIndex] = null;
            }
        }

        public void ClearTracks()
        {
            m_Tracks.Clear();
        }

        /// <summary>
        /// Advances every track; Complete is raised (on the entry, then on the state) each time an
        /// animation reaches its end, once per loop for looping ones, after all tracks moved.
        /// </summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            var completed = new List<TrackEntry>();
            for (int i = 0; i < m_Tracks.Count; i++)
            {
                TrackEntry current = m_Tracks[i];
                if (current == null)
                {
                    continue;
                }
                float step = delta * current.TimeScale;
                if (current.Delay > 0f)
                {
                    float wait = Math.Abs(step);
                    if (wait <= current.Delay)
                    {
                        current.Delay -= wait;
                        continue;
                    }
                    step = Math.Sign(step) * (wait - current.Delay);
                    current.Delay = 0f;
                }
                current.TrackTime += step;
                Count(current, completed);
                TrackEntry next = current.m_Next;
                while (next != null && Math.Abs(current.TrackTime) >= next.Delay)
                {
                    float over = Math.Abs(current.TrackTime) - next.Delay;
                    next.Delay = 0f;
                    next.TrackTime = Math.Sign(step) * over * next.TimeScale;
                    m_Tracks[i] = next;
                    current = next;
                    Count(current, completed);
                    next = current.m_Next;
                }
            }
            foreach (TrackEntry entry in completed)
            {
                entry.OnComplete();
                TrackEntryDelegate handler = Complete;
                if (handler != null)
                {
                    handler(entry);
                }
            }
        }

        static void Count(TrackEntry entry, List<TrackEntry> completed)
        {
            float duration = entry.AnimationEnd - entry.AnimationStart;
            float played = Math.Abs(entry.TrackTime);
            int reached = duration <= 0f ? 1 : entry.Loop ? (int)(played / duration) : played >= duration ? 1 : 0;
            for (; entry.m_Completions < reached; entry.m_Completions++)
            {
                completed.Add(entry);
            }
        }

        Animation FindAnimation(string animationName)
        {
            Animation animation = m_Data.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + animationName, "animationName");
            }
            return animation;
        }

        void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (m_Tracks.Count <= trackIndex)
            {
                m_Tracks.Add(null);
            }
            m_Tracks[trackIndex] = entry;
        }
    }
}
