// Stand-in for the client's seven-day activity group: its scroll views are filled on Awake; nothing is drawn.
// Left empty: RefreshTaskItemList (draws the task items; RefreshInfo calls it once the list is sorted).
using Dalnoro.App.Activity;
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class SevenGroup : NoviceBaseGroup
    {
        private UIScrollView _daySv;
        private UIScrollView _taskSv;

        protected void Awake()
        {
            FillParts();
        }

        // As ViewParts.Fill does, for this class's parts whatever group derives from it.
        protected void FillParts()
        {
            _daySv = _daySv ?? Part("_daySv");
            _taskSv = _taskSv ?? Part("_taskSv");
        }

        protected UIScrollView Part(string name)
        {
            GameObject go = ViewParts.Child(transform, name);
            return go.GetComponent<UIScrollView>() ?? go.AddComponent<UIScrollView>();
        }

        public void RefreshTaskItemList()
        {
        }

        public void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            RefreshInfo();
        }

        // The client's own bodies the hot-fix falls back on (src's patches call them as ReplaceOldFunction):
        // OnGetActivityAwardEvent's, and the no-argument one shared by Awake and RefreshTaskItemList.
        public void ReplaceOldFunction(uint id, uint subId, string arg3)
        {
            RefreshInfo();
        }

        public void ReplaceOldFunction()
        {
            FillParts();
        }
    }
}
