// Stand-in for the client's DialogActorHeroCtr: holds the fields the hot-fix reads.
using Dalnoro.Defined;

namespace Dalnoro.App.Dialog
{
    public class DialogActorHeroCtr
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
