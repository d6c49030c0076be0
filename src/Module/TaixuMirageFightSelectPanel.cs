/*
 * Builds the fight selection tabs and numbers them. Awake wraps every child of the "Tab" node in a
 * HotfixItem bound to TaixuMirageFightSelectItem and keeps the items in child order. Init then
 * gives each item the id index + 1, so the first child shows fight 1, the second fight 2, and so
 * on. Adding or reordering children under "Tab" changes which fight each tab opens.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Enums;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Scene;
using Dalnoro.Module;
using Dalnoro.Utils;
using Dalnoro.Defined;
using Dalnoro.App.Property;
using Dalnoro.App.TaixuMirage;

namespace Dalnoro.Module
{
    public class TaixuMirageFightSelectPanel : IGameHotFixPanelInterface
    {
        private List<TaixuMirageFightSelectItem> _itemList = new List<TaixuMirageFightSelectItem>();
        
        public override void Awake()
        {
            maskClickClose = false;

            Transform tab = base.transform.Find("Tab");
            for (int i = 0; i < tab.childCount; i++)
            {
                HotfixItem hi = tab.GetChild(i).AddComponent<HotfixItem>();
                hi.InitWithHotfixName(typeof(TaixuMirageFightSelectItem).Name);
                TaixuMirageFightSelectItem item = hi.panel as TaixuMirageFightSelectItem;
                _itemList.Add(item);
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            for (int i = 0; i < _itemList.Count; i++)
            {   
                _itemList[i].Init(i + 1);
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
