// Stand-in for the client's HeroMagicUpPanel: a UI panel; its parts are filled on Awake, Init keeps the hero, and its patched methods have plain bodies.
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroMagicUpPanel : BasePanel
    {
        private HeroInfo _heroInfo;
        private GameObject _saveButton;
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

        public void OnUpClick(GameObject go)
        {
        }

        public void RefreshUI()
        {
        }

        private void ShowCost()
        {
        }

        private void ShowResources()
        {
        }
    }
}
