/*
 * A loop-list cell for one clothes definition. Init pulls the definition from the "info" key of
 * the item's hotfixExtendedDict, then RefreshUI draws it. The cell shows the card texture (loaded
 * asynchronously), the name, the max level for its star count, a frame chosen by star, a camp
 * icon, and a SelectSprite overlay shown while the skin is inactive. Selecting the cell opens
 * SkinBookDetailsPanel with the same definition.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.Util;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App;
namespace Dalnoro.Module
{
    public class SkinBookItem : IGameHotFixLoopItemInterface
    {
        private ClothesDefinition _info;

        private UITexture _card;
        private GameObject _selectSprite;
        private UILabel _nameLabel;
        private UILabel _levelLabel;
        private UISprite _cardKuang;
        private UISprite _camps;
        public override void Awake()
        {
            _card = gameObject.transform.Find("Card").GetComponent<UITexture>();
            _selectSprite = gameObject.transform.Find("SelectSprite").gameObject;
            _nameLabel = gameObject.transform.Find("NameLabel").GetComponent<UILabel>();
            _levelLabel = gameObject.transform.Find("LevelLabel").GetComponent<UILabel>();
            _cardKuang = gameObject.transform.Find("CardKuang").GetComponent<UISprite>();
            _camps = gameObject.transform.Find("Camps").GetComponent<UISprite>();
            
        }

        public override void Init(object obj)
        {
            // The argument must be a HotfixCurrencyLoopBaseInfo whose extended dictionary has an
            // "info" key; otherwise the cast or the lookup throws.
            _info = ((Dictionary<string, object>)(obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict)["info"] as ClothesDefinition;
            RefreshUI();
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

        public override void Start()
        {

        }

        public override void RefreshUI()
        {
            // The texture is assigned in the load callback, so the previous texture stays visible
            // until loading completes.
            AssetManager.iconLoader.Load("Icon/UnitCard", _info.skinDefinition.card, (UnityEngine.Texture2D tex) =>
            {
                _card.mainTexture = tex;
            });
            ClothesExpDefinition maxDef = ClothesExpDefined.GetInstance().GetMaxDef(_info.star);
            if (NewSkinManager.IsActive(_info.id))
            {
                _selectSprite.SetActive(false);
            }
            else
            {
                _selectSprite.SetActive(true);
            }
            _nameLabel.text = _info.skinDefinition.name;
            // Shows the max level for the star count, not a current level.
            _levelLabel.text = maxDef.level.ToString();
            _cardKuang.spriteName = UIUtil.GetHeroCardBg1(_info.star);
            _camps.spriteName = UIUtil.GetCommonIconCamp(_info.camp);

        }

        /// <summary>
        /// Only selection (flag true) opens the detail panel; deselection does nothing.
        /// </summary>
        public override void OnItemSelected(bool flag)
        {
            if (flag)
            {
                UIManager.ShowModule(HotfixUIModuleName.SkinBookDetailsPanel, _info);
            }
        }
        public override void PlayStartTween(float delay, float time)
        {
        }
    }
}
