// Stand-in for the client's HeroMagicUpPanel: a UI panel; its parts are filled on Awake, Init keeps the hero, and its patched methods have plain bodies.
// Its save and up buttons (_saveButton, and _upButton: the stand-in's own name) are wired on Awake. An upgrade goes through
// EquipManager.ReqMagicUp to the magic's next grade; a conversion is sent as "hero.magicUp" (the stand-in's own name: src names none).
// Left empty: OnSaveClick, RefreshUI (src's patch replaces them whole).
using System.Collections.Generic;
using Dalnoro;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Qingame.Sproto;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroMagicUpPanel : BasePanel
    {
        private HeroInfo _heroInfo;
        private GameObject _saveButton;
        private GameObject _upButton;
        private List<HeroMagicUpItem> _needList;
        private bool _isUp;
        private MagicInfo _magicInfo;
        private CommonIcon _icon;
        private CommonIcon _nextIcon;
        private GameObject _nextEquip;
        private bool _isLock;
        private bool _isSave;
        private UIGrid _grid;
        private EquipAttrGroup _attrGroup;
        private UILabel _nameLabel;
        private UILabel _upLabel;
        private GameObject _lockButton;
        private UILabel _nextNameLabel;
        private EquipAttrGroup _nextAttrGroup;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_saveButton).onClick += OnSaveClick;
            UIEventListener.Get(_upButton).onClick += OnUpClick;
        }

        // Opened with { whether from the bag, the hero } (HotEquipSwitchPanel) or the hero alone.
        public override void Init(object obj = null, bool isResume = false)
        {
            object[] args = obj as object[];
            _heroInfo = (args != null && args.Length > 1 ? args[1] : obj) as HeroInfo;
        }

        public void OnSaveClick(GameObject go)
        {
        }

        // Asks to upgrade (or convert) the hero's magic, keeping its attribute when locked.
        public void OnUpClick(GameObject go)
        {
            if (_isUp)
            {
                EquipManager.ReqMagicUp(_heroInfo, _magicInfo.equipId, _magicInfo.definition.artifactGrowId, _isLock);
                return;
            }
            SocketConnection.SendAsync("hero.magicUp", new SpTable("Uid", _heroInfo.uid, "Id", _magicInfo.equipId, "IsUp", _isUp, "IsLock", _isLock));
        }

        public void RefreshUI()
        {
        }

        // The upgrade's cost: one needed item per cost of the magic's definition.
        private void ShowCost()
        {
            EquipDefinition def = _magicInfo.definition;
            int count = def.magicGrowCostId != null ? def.magicGrowCostId.Length : 0;
            SetNeeds(count);
            for (int i = 0; i < count; i++)
            {
                _needList[i].Init(def.magicGrowCostId[i], (uint)def.magicGrowCostNum[i]);
            }
        }

        // The conversion's cost: the one item given.
        private void ShowResources(int costId, int costNum)
        {
            SetNeeds(1);
            _needList[0].Init((uint)costId, (uint)costNum);
        }

        // Exactly count needed items under the grid.
        private void SetNeeds(int count)
        {
            while (_needList.Count < count)
            {
                GameObject go = new GameObject("NeedItem" + _needList.Count);
                go.transform.SetParent(_grid.transform, false);
                _needList.Add(go.AddComponent<HeroMagicUpItem>());
            }
            if (_needList.Count > count)
            {
                _needList.RemoveRange(count, _needList.Count - count);
            }
        }
    }
}
