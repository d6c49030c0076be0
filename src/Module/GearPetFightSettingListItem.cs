/*
 * Drives one row of the pet list in the gear fight-setting screen. The panel registers this class
 * by name on the row prefab. The list then calls Init with a HotfixCurrencyLoopBaseInfo whose
 * extended dictionary carries the pet under "info". RefreshUI paints the name, level, rarity, icon
 * and selected flag from that pet. Selection is not stored on the row but read from GearManager on
 * every refresh.
 */
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.App;
using Dalnoro.App.UI;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.Enums;
using Dalnoro.App.Gear;
using Dalnoro.App.Util;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class GearPetFightSettingListItem : IGameHotFixLoopItemInterface
    {
        UILabel _levelLabel;
        UILabel _nameLabel;
        UISprite _rarity;
        GameObject _flag;

        CommonIcon _icon;
        HotfixCurrencyLoopBaseInfo _baseInfo;

        public App.PetNewInfo Info;

        /// <summary>
        /// Recomputed on every read from GearManager's current selection, so the flag on screen
        /// only changes when RefreshUI runs again.
        /// </summary>
        public bool isSelect
        {
            get { return GearManager.IsSelectPet(Info); }
        }

        public override void Awake ()
        {
            Transform transform = gameObject.transform;
            _levelLabel = transform.Find("Info/LevelLabel").GetComponent<UILabel>();
            _nameLabel = transform.Find("Info/NameLabel").GetComponent<UILabel>();
            // Null-conditional lookup: prefabs without a RarityGroup/Rarity child leave _rarity
            // null here instead of throwing.
            _rarity = transform.Find("RarityGroup/Rarity")?.GetComponent<UISprite>();
            _flag = transform.Find("Flag").gameObject;
        }

        public override void Init(object obj)
        {
            // The icon component is attached only once, so repeated Init calls on the same row
            // reuse one CommonIcon.
            if (_icon == null)
            {
                Transform transform = gameObject.transform;
                _icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon").gameObject);
            }
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // The "info" key must be present; the as-cast yields null if the stored value is not a
            // PetNewInfo.
            Info = _baseInfo.hotfixExtendedDict["info"] as App.PetNewInfo;

        }

        public override void OnEnable ()
        {
        }

        public override void OnDisable()
        {
        }

        public override void RefreshUI()
        {
            _nameLabel.text = LangDefined.GetText(Info.definition.name);
            _levelLabel.text = Info.level.ToString();
            HotNewPetQualityEnum.SetQualitySprite(_rarity, Info.definition.quality);
            _flag.SetActive(isSelect);
            HotCommonIcon.Init(_icon, Info);
            _icon.SetSize(100, 100);
            Transform transform = gameObject.transform;
            // Optional child; rows whose prefab lacks PetDependShow skip the dependency display.
            var petDependShow = transform.Find("PetDependShow");
            if (petDependShow != null)
            {
                HotfixUIUtil.AddPetDependExpend(petDependShow, Info, UIWidget.Pivot.Right);
            }
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
