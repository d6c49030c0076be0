// Stand-in for UnityEngine.AnimationState: the play state of one clip of an Animation.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal AnimationState(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }

        public float time { get; set; }

        // No clip data is here, so a clip lasts no time.
        public float length { get; internal set; }
    }
}
