// Stand-in for the client's UnitInteractionAnimation: plays a named animation of an interactive unit; OnFinish hears when one ends.
using System;
using UnityEngine;

namespace Dalnoro.Module
{
    public class UnitInteractionAnimation : MonoBehaviour
    {
        public Action<string> OnFinish;
        public string currentAnim;
        public bool loop;

        public void PlayAnim(string aniName, bool loop = false)
        {
            bool played;
            PlayAnim(out played, aniName, loop);
        }

        // A one-shot animation ends at once here (there is nothing to play), so OnFinish is told right away.
        public void PlayAnim(out bool playSuccess, string aniName, bool loop)
        {
            currentAnim = aniName;
            this.loop = loop;
            playSuccess = true;
            if (!loop && OnFinish != null)
            {
                OnFinish(aniName);
            }
        }
    }
}
