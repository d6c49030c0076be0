// Stand-in for the client's FriendsPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (src's patch replaces it whole); OnEnable, OnDisable (Unity messages); OnSelectChanged (drawing of the tab's group).
using System.Collections.Generic;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FriendsPanel : BaseAdaptiveMaskPanel
    {
        private object[] _infoObjArray;
        private TabBar _tabBar;
        private Dictionary<string, GameObject> _childPanelList;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnSelectChanged(int index)
        {
        }
    }
}
