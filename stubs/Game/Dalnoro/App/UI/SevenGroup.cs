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
    }
}
