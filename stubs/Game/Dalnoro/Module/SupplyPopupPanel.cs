// Stand-in for the client's SupplyPopupPanel: the supply pop-up panel; its groups' list is made with it, for src to fill.
// Left empty: Awake, Init, OnEnable, OnDisable (src's patches replace them whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using UnityEngine;
using wxb;

namespace Dalnoro.Module
{
    public class SupplyPopupPanel : BasePanel
    {
        private List<ActivitySupplyDataItem> _dataList;
        private List<SupplyPopupGroup> _groupList = new List<SupplyPopupGroup>();
        private UIGrid _grid;
        private GameObject _itemPrefab;
        private bool _isTweening;

        public void Awake()
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }
    }
}
