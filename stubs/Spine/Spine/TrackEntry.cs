// Stand-in for Spine.TrackEntry: one animation playing on a track of an AnimationState.
namespace Spine
{
    /// <summary>
    /// Keeps one track's animation, loop flag and time; it is complete once time reaches duration.
    /// </summary>
    public class TrackEntry
    {
        internal bool m_CompleteFired;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }

        public int TrackIndex { get; private set; }

        public Animation Animation { get; private set; }

        public bool Loop { get; set; }

        public float TrackTime { get; internal set; }

        internal float Delay { get; set; }

        internal TrackEntry Next { get; set; }

        public bool IsComplete
        {
            get { return TrackTime >= Animation.Duration; }
        }
    }
}
