/*
 * Renders one equipment slot: a CommonIcon for the item and, when the prefab has a Gemstone child,
 * a gemstone group for the same part. The owning equip group sets part and calls Init with the
 * matched equipment. Clicking the slot while it is enabled opens EquipSwitchPanel with the hero
 * and that equipment.
 */
using UnityEngine;
using Dalnoro.App.FairArena;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class FairArenaHeroEquipItem : IGameHotFixItemInterface
    {

        public byte part;
        CommonIcon _icon;
        EquipInfo _info;
        HeroInfo _heroInfo;
        FairArenaHeroGemstoneGroup _stoneGroup;

        public override void Awake()
        {
            var stone = transform.Find("Gemstone");
            if (stone != null)
            {
                _stoneGroup = HotfixUIUtil.GetOrAddHotfixItemComponent<FairArenaHeroGemstoneGroup>(stone);
            }
        }

        public void Init(HeroInfo heroInfo, EquipInfo info)
        {
            _info = info;
            _heroInfo = heroInfo;
            // The icon component is added only on the first Init and reused after that.
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(gameObject);
            }
            _icon.Init(_info);
            if (_stoneGroup != null)
            {
                // The gem group is keyed by the equipment definition's part, not by this item's
                // part field.
                _stoneGroup.Init(_heroInfo, info.definition.part);
            }
        }

        void OnItemClick(GameObject go)
        {
            UIManager.ShowModule("EquipSwitchPanel", new object[] { null, _heroInfo, _info });
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnItemClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnItemClick;
        }

        public override void Start()
        {

        }
    }
}
