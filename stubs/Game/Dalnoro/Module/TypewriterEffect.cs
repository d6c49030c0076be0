// Stand-in for the client's TypewriterEffect: reveals a label's text a few characters at a time.
using UnityEngine;

namespace Dalnoro.Module
{
    public class TypewriterEffect : MonoBehaviour
    {
        public int charsPerSecond = 20;
        public float fadeInTime;
        public float delayOnNewLine;
        public float delayOnPeriod;
        private bool _playing;

        public bool isActive
        {
            get { return _playing; }
        }

        public void Play()
        {
            _playing = true;
        }

        public void Finish()
        {
            _playing = false;
        }
    }
}
