// Stand-in for the client's ArenaSelectPanel: a UI panel; its parts are filled on Awake; Init gives each entry of its list its
// type, in list order from 1 (ArenaSelectFlag).
// Left empty: OnEnable, OnDisable (Unity messages); BaseAwake (no src job reaches it: src calls BasePanel's BaseAwake).
using System.Collections.Generic;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ArenaSelectPanel : BasePanel
    {
        private List<ArenaSelectItem> _itemList = new List<ArenaSelectItem>();
        private GameObject _resBar;
        private GameObject _helpButton;
        private GameObject _shopButton;
        private Dalnoro.App.Loader.UIDynamicLoader _loader;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].Init(i + 1);
            }
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }

        private void BaseAwake()
        {
        }
    }
}
