// Stand-in for the client's DialogActorHeroCtr: holds the fields the hot-fix reads.
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.App.Dialog
{
    public class DialogActorHeroCtr : MonoBehaviour
    {
        public void Hide()
        { }
        public bool isEnd;
        public void Show(DialogItemDefinition p0)
        { }
        public void SpeedFinish()
        { }
    }
}
