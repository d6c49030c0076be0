// Stand-in for Spine.AnimationState: the tracks of animations a skeleton plays, advanced by Update.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly List<TrackEntry> m_Tracks = new List<TrackEntry>();
        private readonly SkeletonData m_Data;

        public AnimationState(SkeletonData data)
        {
            m_Data = data;
        }

        public event TrackEntryDelegate Complete;

        // An animation the data does not hold plays as an empty one (a placeholder model has no data).
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (m_Tracks.Count <= trackIndex)
            {
                m_Tracks.Add(null);
            }
            TrackEntry entry = new TrackEntry(trackIndex, Find(animationName), loop);
            m_Tracks[trackIndex] = entry;
            return entry;
        }

        // Queues an animation after the last one of the track; it starts delay seconds after the one
        // before it started (delay <= 0: that many seconds before that one's end).
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                return SetAnimation(trackIndex, animationName, loop);
            }
            while (last.Next != null)
            {
                last = last.Next;
            }
            TrackEntry entry = new TrackEntry(trackIndex, Find(animationName), loop);
            entry.Delay = delay > 0f ? delay : Math.Max(0f, last.Animation.Duration + delay);
            last.Next = entry;
            return entry;
        }

        private Animation Find(string animationName)
        {
            Animation animation = m_Data == null ? null : m_Data.FindAnimation(animationName);
            return animation ?? new Animation(animationName, 0f);
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < m_Tracks.Count ? m_Tracks[trackIndex] : null;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex >= 0 && trackIndex < m_Tracks.Count)
            {
                m_Tracks[trackIndex] = null;
            }
        }

        // Advances every track; a track that reaches the end of its animation reports Complete (each
        // loop for a looping one, once for an empty one), and a queued entry takes over when due.
        public void Update(float delta)
        {
            for (int i = 0; i < m_Tracks.Count; i++)
            {
                TrackEntry entry = m_Tracks[i];
                if (entry == null)
                {
                    continue;
                }
                float duration = entry.Animation.Duration;
                float before = entry.TrackTime;
                entry.TrackTime += delta;
                bool complete;
                if (duration <= 0f)
                {
                    complete = !entry.m_CompleteFired;
                }
                else if (entry.Loop)
                {
                    complete = (int)(entry.TrackTime / duration) > (int)(before / duration);
                }
                else
                {
                    complete = before < duration && entry.TrackTime >= duration;
                }
                if (complete)
                {
                    entry.m_CompleteFired = true;
                    if (Complete != null)
                    {
                        Complete(entry);
                    }
                }
                if (m_Tracks[i] == entry && entry.Next != null && entry.TrackTime >= entry.Next.Delay)
                {
                    m_Tracks[i] = entry.Next;
                }
            }
        }
    }
}
