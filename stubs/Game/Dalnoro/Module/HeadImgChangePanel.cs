// Stand-in for the client's HeadImgChangePanel: the head image panel; its patched methods have plain bodies.
// A head or border put to use is sent as "user.setHead" (the stand-in's own name: src names none).
// Left empty: Awake, OnSelectIndexChanged (src's patch replaces them whole); RefreshUI (drawing: the head icon); SortList (the
// client's order is not shown in src: the list keeps the order it has).
using System;
using System.Collections.Generic;
using Dalnoro.App.Loader;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Qingame.Sproto;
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

        // Opens on the first tab, with nothing picked yet.
        public override void Init(object obj = null, bool isResume = false)
        {
            _selectDef = null;
            _tabBar.SelectIndex = 0;
        }

        public void RefreshUI()
        {
        }

        public void OnSelectIndexChanged(int index)
        {
        }

        // The picked head or border, once unlocked and not in use, is asked to be put to use.
        public void ToUse()
        {
            uint inUse = _selectDef.type == CustomizeShowType.HeadInfo ? UserManager.HeadImgId : UserManager.HeadBorderId;
            if (_selectDef.itemId == inUse)
            {
                return;
            }
            if (!UserManager.IsHeadOrBorderOrBackgroundUnLock(_selectDef))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("尚未解锁！"), 1f);
                return;
            }
            SocketConnection.SendAsync("user.setHead", new SpTable("Id", _selectDef.itemId, "Type", (byte)_selectDef.type));
        }

        private void SortList(List<CustomizeShowDefinition> list)
        {
        }

        private void OnUseBtnClick(GameObject go)
        {
            ToUse();
        }

        // A tab picked shows its list; the use button puts the pick to use.
        public void OnEnable()
        {
            _tabBar.OnSelectChanged += OnSelectIndexChanged;
            UIEventListener.Get(_useBtn).onClick += OnUseBtnClick;
        }

        public void OnDisable()
        {
            _tabBar.OnSelectChanged -= OnSelectIndexChanged;
            UIEventListener.Get(_useBtn).onClick -= OnUseBtnClick;
        }
    }
}
