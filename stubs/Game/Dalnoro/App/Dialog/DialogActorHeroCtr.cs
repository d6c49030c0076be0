// Stand-in for the client's DialogActorHeroCtr: the actors of a dialog step; it keeps the step shown, and its animations (not here) end at once.
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.App.Dialog
{
    public class DialogActorHeroCtr : MonoBehaviour
    {
        public DialogItemDefinition def;

        public void Hide()
        {
            def = null;
            isEnd = true;
        }
        public bool isEnd;
        public void Show(DialogItemDefinition def)
        {
            this.def = def;
            isEnd = true;
        }
        public void SpeedFinish()
        {
            isEnd = true;
        }
    }
}
