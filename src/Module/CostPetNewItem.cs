/*
 * Shows one pet that can be picked as upgrade material in a looping list. Awake caches the child
 * widgets once. Init then takes an UpGradePetNewInfo from the "petInfo" entry of a
 * HotfixCurrencyLoopBaseInfo, and Refresh copies the pet's icon, level, selection flag, quality
 * text, name and rarity sprite onto them. The other lifecycle and list overrides do nothing.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.Utils;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.Module
{
    public class CostPetNewItem: IGameHotFixLoopItemInterface
    {

        CommonIcon _icon;
        GameObject _clickSprite;
        GameObject _selectSprite;
        UILabel _qualityLabel;
        public UpGradePetNewInfo info;
        UILabel _nameLabel;
        UISprite _rartify;

        public override void Awake()
        {
            _icon = App.Loader.AssetManager.AddUIComponent<CommonIcon>(gameObject.transform.Find("ItemIcon"));
            _clickSprite = gameObject.transform.Find("ClickSprite").gameObject;
            _selectSprite = gameObject.transform.Find("SelectSprite").gameObject;
            // The select sprite is hidden here, and nothing else in this class shows it again.
            _selectSprite.SetActive(false);

            _qualityLabel = gameObject.transform.Find("QualityLabel").GetComponent<UILabel>();
            // The quality label stays hidden, even though Refresh still writes its text.
            _qualityLabel.gameObject.SetActive(false);
            _nameLabel = gameObject.transform.Find("NameLabel").GetComponent<UILabel>();
            // The null-conditional lets a prefab with no "Rarity" node work, leaving _rartify
            // null.
            _rartify = gameObject.transform.Find("Rarity")?.GetComponent<UISprite>();
        }

        public override void Init(object obj)
        {

            // Any other argument type is ignored, so the previous info and display stay as they
            // were.
            if (obj is HotfixCurrencyLoopBaseInfo)
            {
                object cObj = null;
                // If the key is missing, info keeps its earlier value. If the stored value is not
                // an UpGradePetNewInfo, the as-cast sets info to null. Refresh runs in both cases.
                if ((obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict.TryGetValue("petInfo", out cObj))
                {
                    info = cObj as UpGradePetNewInfo;
                }
                Refresh();
            }
        }

        void Refresh()
        {
            HotCommonIcon.Init(_icon, info.petInfo, false);
            // The pet's level goes into the icon's number label and overwrites whatever
            // HotCommonIcon.Init set there.
            _icon.numLabel = info.petInfo.level.ToString();
            // The click sprite's visibility follows the data's isSelect flag, so selection state
            // lives in the shared info object, not in this view.
            _clickSprite.gameObject.SetActive(info.isSelect);
            _qualityLabel.text = HotNewPetQualityEnum.GetDesPetQuality(info.petInfo.definition.quality);
            _nameLabel.text = info.petInfo.definition.name;
            HotNewPetQualityEnum.SetQualitySprite(_rartify, info.petInfo.definition.quality, true);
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

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
        }

        public override void Start()
        {
        }
    }
}
