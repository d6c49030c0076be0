// Stand-in for the client's seven-day activity group: nothing is drawn.
using Dalnoro.App.Activity;

namespace Dalnoro.App.UI
{
    public class SevenGroup : NoviceBaseGroup
    {
        protected void Awake()
        {
        }

        public void RefreshTaskItemList()
        {
            RefreshInfo();
        }

        public void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            RefreshTaskItemList();
        }

        // The client's own bodies the hot-fix falls back on (see the wxb note in the slice-3 report):
        // OnGetActivityAwardEvent's, and the no-argument one shared by Awake (empty) and RefreshTaskItemList.
        public void ReplaceOldFunction(uint id, uint subId, string arg3)
        {
            RefreshTaskItemList();
        }

        public void ReplaceOldFunction()
        {
            RefreshInfo();
        }
    }
}
