// Stand-in for the client's novice reward group: the rewards it lists; nothing is drawn.
// Left empty: RefreshTaskItemList (drawing: each group kind draws its task items; RefreshInfo, which src replaces, calls it).
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class NoviceBaseGroup : MonoBehaviour
    {
        // The client reaches the same list under both names.
        private List<NoviceInfo> _currentList = new List<NoviceInfo>();
        private List<NoviceInfo> currentList;

        public NoviceBaseGroup()
        {
            currentList = _currentList;
        }

        public ActivityInfo info;
        public int index;

        public virtual void Init(ActivityInfo info, int index)
        {
            this.info = info;
            this.index = index;
            SetList(new List<NoviceInfo>(ActivityManager.activityNoviceHandler.GetListByDay(info)));
        }

        public void SetList(List<NoviceInfo> list)
        {
            _currentList = list ?? new List<NoviceInfo>();
            currentList = _currentList;
            RefreshInfo();
        }

        public void RefreshInfo()
        {
            currentList = _currentList;
        }

        private void RefreshTaskItemList()
        {
        }
    }
}
