// Stand-in for the client's FriendsPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Its tab bar's tabs (item0, item1) show its child panels MyFriendsPanel (the friends) and AddFriendsPanel (the players to
// add and the friend requests), opened each time their tab is chosen (the shown tab clicked again stays): the tabs' names and
// order are the stand-in's own.
// Left empty: Init (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FriendsPanel : BaseAdaptiveMaskPanel
    {
        private static readonly Type[] ChildPanels = { typeof(MyFriendsPanel), typeof(AddFriendsPanel) };
        private object[] _infoObjArray;
        private TabBar _tabBar;
        private Dictionary<string, GameObject> _childPanelList;

        private void Awake()
        {
            ViewParts.Fill(this);
            for (int i = 0; i < ChildPanels.Length; i++)
            {
                Type type = ChildPanels[i];
                _tabBar.transform.Find("item" + i);
                GameObject child = transform.Find(type.Name).gameObject;
                child.SetActive(false);
                if (child.GetComponent(type) == null)
                {
                    child.AddComponent(type);
                }
                _childPanelList[type.Name] = child;
            }
            _tabBar.allowCancel = false;
            _tabBar.Initialize("item", -1);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void OnDisable()
        {
            _tabBar.OnSelectChanged -= OnSelectChanged;
        }

        public void OnEnable()
        {
            _tabBar.OnSelectChanged += OnSelectChanged;
        }

        // The chosen tab's child panel shows and opens.
        public void OnSelectChanged(int index)
        {
            GameObject child = _childPanelList[ChildPanels[index].Name];
            child.SetActive(true);
            child.GetComponent<BasePanel>().Init();
        }
    }
}
