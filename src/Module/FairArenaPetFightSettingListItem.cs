/*
 * Renders one pet entry in the fair-arena pet selection list. Awake caches the child widgets by
 * path, and Init pulls a PetNewInfo out of the loop item's data under the "info" key. RefreshUI
 * then writes the name, level, quality sprite, icon and a selected flag. Selection is not stored
 * here; it is asked of FairArenaPetFightSettingPanel on each refresh, so the flag follows the
 * panel's current formation.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
    public class FairArenaPetFightSettingListItem : IGameHotFixLoopItemInterface
    {
        private UILabel _levelLabel;
        private UILabel _nameLabel;
        private UISprite _rarity;
        private GameObject _flag;
        private CommonIcon _icon;

        private HotfixCurrencyLoopBaseInfo _baseInfo;
        public PetNewInfo Info;
        /// <summary>
        /// True when the panel's GetPetIndex finds this pet, meaning it returns anything but -1. It
        /// is recomputed on every read.
        /// </summary>
        public bool isSelect
        {
            get
            {
                return FairArenaPetFightSettingPanel.GetPetIndex(Info) != -1;
            }
        }

        public override void Awake()
        {
            Transform item = this.gameObject.transform;
            this._levelLabel = item.Find("Info/LevelLabel").GetComponent<UILabel>();
            this._nameLabel = item.Find("Info/NameLabel").GetComponent<UILabel>();
            // With the null-conditional, a prefab without RarityGroup/Rarity still loads, and
            // _rarity then stays null.
            _rarity = item.Find("RarityGroup/Rarity")?.GetComponent<UISprite>();
            _flag = item.Find("Flag").gameObject;
        }

        public override void Init(object obj)
        {
            // The icon component is added only once and reused when this pooled item is
            // initialised again with other data.
            if (_icon == null)
            {
                var transform = this.gameObject.transform;
                _icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon").gameObject);
            }
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // Expects the "info" entry that the list sub panel builds. A missing key makes the
            // dictionary indexer throw, and a value of another type leaves Info null.
            Info = _baseInfo.hotfixExtendedDict["info"] as PetNewInfo;
        }

        public override void OnEnable(){}
        public override void OnDisable(){}
        public override void RefreshUI()
        {
            _nameLabel.text = LangDefined.GetText(Info.definition.name);
            _levelLabel.text = Info.level.ToString();
            HotNewPetQualityEnum.SetQualitySprite(_rarity, Info.definition.quality);

            _flag.SetActive(isSelect);
            HotCommonIcon.Init(_icon, Info,false);
            _icon.SetSize(100, 100,false);
        }
        public override void OnItemSelected(bool flag){}
        public override void PlayStartTween(float delay, float time){}
        public override void Start(){}

        public override void OnDestory()
        {
        }
    }
}
