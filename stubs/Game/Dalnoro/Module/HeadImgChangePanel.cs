// Stand-in for the client's HeadImgChangePanel: the head image panel; its patched methods have plain bodies.
using System;
using System.Collections.Generic;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using UnityEngine;
using wxb;

namespace Dalnoro.Module
{
    public class HeadImgChangePanel : BaseAdaptiveMaskPanel
    {
        private HeadImgChangeList _list;
        private TabBar _tabBar;
        private CustomizeShowDefinition _selectDef;
        private PlayerHeadIcon _icon;
        private GameObject _useBtn;
        private GameObject _inUse;
        private UILabel _nameLabel;
        private PrefabMount _prefabMount;

        public static uint selectId;

        public void Awake()
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void RefreshUI()
        {
        }

        public void OnSelectIndexChanged(int index)
        {
        }

        public void ToUse()
        {
        }

        // The client's order is not shown in src: the list keeps the order it is given.
        private void SortList(List<CustomizeShowDefinition> list)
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
