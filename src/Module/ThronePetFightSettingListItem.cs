/*
 * One row of the pet formation list. Init reads the pet and the shared formation setting from the
 * "info" and "setting" entries that ThronePetFightSettingListSubPanel.Init puts in each
 * HotfixCurrencyLoopBaseInfo, and RefreshUI draws name, level, quality, icon and the selected flag
 * from them. Selection is not stored in the row but read each time from the setting's slots.
 */
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ThronePetFightSettingListItem : IGameHotFixLoopItemInterface
    {
        private UILabel _levelLabel;
        private UILabel _nameLabel;
        private UISprite _rarity;
        private UnityEngine.GameObject _flag;
        private CommonIcon _icon;
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private FormationsSettingOpenParm _setting;

        public PetNewInfo Info;

        public bool isSelect
        {
            get
            {
                // Selected means the pet's uid is the first entry of some slot in the setting's
                // dataSource.
                return ThronePetFightSettingPanel.GetPetIndex(Info, _setting) != -1;
            }
        }
            
        public override void Awake()
        {
            UnityEngine.Transform trans = gameObject.transform;
            _levelLabel = trans.Find("Info/LevelLabel").GetComponent<UILabel>();
            _nameLabel = trans.Find("Info/NameLabel").GetComponent<UILabel>();
            // The rarity sprite is optional; when it is missing, null is handed to
            // SetQualitySprite.
            _rarity = trans.Find("RarityGroup/Rarity")?.GetComponent<UISprite>();
            _flag = trans.Find("Flag").gameObject;
        }

        public override void Init(object obj)
        {
            // The icon component is added on the first Init only, so later Init calls on the same
            // row reuse it.
            if (_icon == null)
            {
                UnityEngine.Transform trans = gameObject.transform;
                _icon = AssetManager.AddUIComponent<CommonIcon>(trans.Find("Icon").gameObject);
            }

            // obj must be a HotfixCurrencyLoopBaseInfo holding both keys, otherwise these lines
            // throw.
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            Info = _baseInfo.hotfixExtendedDict["info"] as PetNewInfo;
            _setting = _baseInfo.hotfixExtendedDict["setting"] as FormationsSettingOpenParm;
        }

        public override void OnEnable()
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

            // Pet dependency details are added only for rows that have a PetDependShow child.
            var extendParent = gameObject.transform.Find("PetDependShow");
            if (extendParent != null)
            {
                HotfixUIUtil.AddPetDependExpend(extendParent, Info, UIWidget.Pivot.Right);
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
