// Stand-in for the client's AudioEvent: a UI part that keeps what it is given; drawing does nothing.
using System;
using UnityEngine;

namespace Dalnoro.App.Sound
{
    public class AudioEvent : MonoBehaviour
    {
        public Action<AudioEvent> OnPlayEndEvent;
    }
}
