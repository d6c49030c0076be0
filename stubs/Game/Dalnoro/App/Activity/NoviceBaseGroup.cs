// Stand-in for the client's novice reward group: the rewards it lists; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class NoviceBaseGroup : MonoBehaviour
    {
        // The client reaches the same list under both names.
        private List<NoviceInfo> _currentList = new List<NoviceInfo>();
        private List<NoviceInfo> currentList;

        public ActivityInfo info;
        public int index;

        public virtual void Init(ActivityInfo info, int index)
        {
            this.info = info;
            this.index = index;
        }

        public void SetList(List<NoviceInfo> list)
        {
            _currentList = list ?? new List<NoviceInfo>();
            RefreshInfo();
        }

        public void RefreshInfo()
        {
            currentList = _currentList;
        }

        // Draws the task items of the list; each group kind has its own (drawing, left empty here).
        private void RefreshTaskItemList()
        {
        }
    }
}
