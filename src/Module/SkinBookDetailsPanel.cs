/*
 * Shows details for one clothes definition passed to Init: either its drawing or its 3D model,
 * plus name, description, stars, lock state, hero name and attribute rows. The drawing-or-model
 * choice is stored per clothes id through HotfixPlayerPrefsUtil and restored on the next Init.
 * Init must run after Awake. It calls ResetProp before RefreshUI, because RefreshUI and
 * RefreshAttr read the max level that ResetProp loads. The left and right buttons move the
 * selected level between 1 and that max, refilling attribute rows from ClothesAttrDefined on each
 * step.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App;

namespace Dalnoro.Module
{
    public class SkinBookDetailsPanel : IGameHotFixPanelInterface
    {
        private UILabel _nameLabel;
        private UILabel _desLabel;
        private CommonIconHeroStar _star;
        /// <summary>
        /// Set in Init. A null value, or one without skinDefinition, makes Init return early and
        /// leaves the previous display untouched.
        /// </summary>
        private ClothesDefinition _info;

        private List<SkinBookDetailsAttrItem> _items = new List<SkinBookDetailsAttrItem>();

        /// <summary>
        /// Highest exp definition for the clothes' star count; its level is the upper bound for
        /// _lvSelect.
        /// </summary>
        private ClothesExpDefinition _maxDef;
        private SkinBookDetailsAttrItem _levelLabel;
        private GameObject _lvLeftButton;
        private GameObject _lvRightButton;
        /// <summary>
        /// The level whose attributes are shown. The click handlers keep it between 1 and
        /// _maxDef.level.
        /// </summary>
        private uint _lvSelect;
        private ToggleButton _lockSprite;
        private UIModelView _model;
        private UILabel _heroNameLabel;
        private PreviewLoad _skinDrawLoad;
        private GameObject _switchPicBtn;
        /// <summary>
        /// True when the drawing is shown instead of the model. It is saved back to prefs whenever
        /// it is toggled on a skin that has a drawing.
        /// </summary>
        private bool _showDraw;

        public override void Awake()
        {
            //加载和初始化Model
            _model = transform.Find("ModelContainer").AddComponent<UIModelView>();
            _model.SetShowSkin(true);

            //从Panel中获取各个组件的引用和储存
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _star = transform.Find("Star").gameObject.AddComponent<CommonIconHeroStar>();


            _lockSprite = transform.Find("LockSprite").AddComponent<ToggleButton>();
            // Reuses the attribute item type for the level label; RefreshAttr passes an empty
            // attribute, so only its first label changes.
            _levelLabel = transform.Find("LevelLabel").AddComponent<HotfixItem>().InitWithHotfixName(typeof(SkinBookDetailsAttrItem).Name).panel as SkinBookDetailsAttrItem;
            _lvLeftButton = transform.Find("LeftButton").gameObject;
            _lvRightButton = transform.Find("RightButton").gameObject;

            _heroNameLabel = transform.Find("HeroNameLabel").GetComponent<UILabel>();

            Transform t = transform.Find("AttrGrid");


            _switchPicBtn = transform.Find("SwitchPicBtn").gameObject;
            _skinDrawLoad = transform.Find("DrawTexture").AddComponent<PreviewLoad>();
            // Rows are found by the names SkinBookDetailsAttrItem0 up to childCount-1, so
            // AttrGrid's children must use consecutive indices starting at 0.
            for (int i = 0; i < t.childCount; i++)
            {
                _items.Add(t.Find("SkinBookDetailsAttrItem" + i).AddComponent<HotfixItem>().InitWithHotfixName(typeof(SkinBookDetailsAttrItem).Name).panel as SkinBookDetailsAttrItem);
            }
        }

        /// <summary>
        /// 当界面被创建后，我们就进行相应的初始化
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            //获得其他界面穿过来的数据
            _info = obj as ClothesDefinition;
            if (_info == null || _info.skinDefinition == null)
            {
                return;
            }
            // The drawing is shown only when the skin has a non-zero drawId and the stored
            // preference for this id is set. The switch button appears whenever drawId is
            // non-zero.
            _showDraw = _info.skinDefinition != null && _info.skinDefinition.drawId != 0 && HotfixPlayerPrefsUtil.GetClothShowDraw(_info.id);
            _skinDrawLoad.gameObject.SetActive(_showDraw);
            _model.gameObject.SetActive(!_showDraw);
            _switchPicBtn.gameObject.SetActive(_info.skinDefinition != null && _info.skinDefinition.drawId != 0);
            if (_showDraw)
            {
                // When a harmonious draw id exists, an active skin shows its real drawId and an
                // inactive one shows the harmonious id. When it is zero, drawId is always used.
                uint harmoniousDrawId = SkinDefinitionExtend.GetHarmoniousDrawId(_info.skinDefinition);
                if (harmoniousDrawId != 0)
                {
                    if (NewSkinManager.IsActive(_info.id))
                    {
                        _skinDrawLoad.Init(HotfixAssetChildPath.PreviewUnitDraw, _info.skinDefinition.drawId);
                    }
                    else
                    {
                        _skinDrawLoad.Init(HotfixAssetChildPath.PreviewUnitDraw, harmoniousDrawId);
                    }
                }
                else
                {
                    _skinDrawLoad.Init(HotfixAssetChildPath.PreviewUnitDraw, _info.skinDefinition.drawId);
                }
            }
            else
            {
                // The model is loaded only when the drawing is not shown.
                _model.InitNew(_info.skinDefinition.chara, 0, 120, null, _info.skinDefinition);
            }

            ResetProp();
            RefreshUI();
        }

        void ResetProp()
        {
            byte star = _info.star;
            _maxDef = ClothesExpDefined.GetInstance().GetMaxDef(star);
        }

        void RefreshUI()
        {
            _nameLabel.text = _info.skinDefinition.name;
            _desLabel.text = _info.skinDefinition.des;

            byte star = _info.star;
            //展示卡牌的星级
            _star.Init(star);

            // Each open starts at the max level. For max 5, the left button is visible and the
            // right one hidden; for max 1, both are hidden.
            _lvSelect = _maxDef.level;
            _lvLeftButton.SetActive(_lvSelect > 1);
            _lvRightButton.SetActive(_lvSelect < _maxDef.level);

            RefreshAttr();

            // The lock toggle is selected while the skin is not active.
            _lockSprite.selected = !NewSkinManager.IsActive(_info.id);
            UnitDefinition unitDefinition = UnitDefined.GetInstance().GetUnitDefinition(_info.skinDefinition.chara);
            if (unitDefinition != null)
            {
                _heroNameLabel.text = unitDefinition.name;
            }
        }

        /// <summary>
        /// Row i is shown only when i is below attrId.Length. Its value comes from attrNum[i], read
        /// in parallel with attrId, and its second label gets the attribute's type name. With four
        /// rows and two attributes, rows 0 and 1 are shown and rows 2 and 3 are hidden.
        /// </summary>
        private void RefreshAttr()
        {
            ClothesAttrDefinion clothesAttrDefinion = ClothesAttrDefined.GetInstance().GetDefinition(_info.id, _lvSelect);
            _levelLabel.Refresh(_lvSelect.ToString(), string.Empty);
            for (int i = 0; i < _items.Count; i++)
            {
                SkinBookDetailsAttrItem skinBookDetailsAttrItem = _items[i];
                if (i < clothesAttrDefinion.attrId.Length)
                {
                    skinBookDetailsAttrItem.gameObject.SetActive(true);
                    string attrId = clothesAttrDefinion.attrId[i];
                    AttributeDefinition attributeDefinition = AttributeDefined.GetInstance().GetAttributeDefinition(attrId);
                    skinBookDetailsAttrItem.Refresh(AttributeDefined.GetInstance().GetShowValue(attributeDefinition, clothesAttrDefinion.attrNum[i]), attributeDefinition.typeName);
                }
                else
                {
                    skinBookDetailsAttrItem.gameObject.SetActive(false);
                }
            }
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// Removes exactly the handlers added in OnEnable, so enable/disable cycles do not
        /// accumulate clicks.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_switchPicBtn).onClick -= OnClickSwithDraw;
            UIEventListener.Get(_lvLeftButton).onClick -= OnLvLeftClick;
            UIEventListener.Get(_lvRightButton).onClick -= OnLvRightClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_switchPicBtn).onClick += OnClickSwithDraw;
            UIEventListener.Get(_lvLeftButton).onClick += OnLvLeftClick;
            UIEventListener.Get(_lvRightButton).onClick += OnLvRightClick;
        }

        /// <summary>
        /// Steps up by one until the max, then recomputes both buttons. Example: with max 3 at
        /// level 2, the level becomes 3 and the right button hides.
        /// </summary>
        private void OnLvRightClick(GameObject go)
        {
            if (_lvSelect < _maxDef.level)
            {
                _lvSelect++;
                _lvLeftButton.SetActive(_lvSelect > 1);
                _lvRightButton.SetActive(_lvSelect < _maxDef.level);
                RefreshAttr();
            }
        }

        /// <summary>
        /// Steps down by one, never below 1, and recomputes both buttons the same way.
        /// </summary>
        private void OnLvLeftClick(GameObject go)
        {
            if (_lvSelect > 1)
            {
                _lvSelect--;
                _lvLeftButton.SetActive(_lvSelect > 1);
                _lvRightButton.SetActive(_lvSelect < _maxDef.level);
                RefreshAttr();
            }
        }

        /// <summary>
        /// The flag flips even when the skin has no drawing, but visibility, loading and saving
        /// happen only when drawId is non-zero. The draw choice follows the same rules as Init.
        /// </summary>
        void OnClickSwithDraw(GameObject gameObject)
        {
            _showDraw = !_showDraw;
            if (_info.skinDefinition != null && _info.skinDefinition.drawId != 0)
            {
                _skinDrawLoad.gameObject.SetActive(_showDraw);
                _model.gameObject.SetActive(!_showDraw);
                if (_showDraw)
                {
                    uint harmoniousDrawId = SkinDefinitionExtend.GetHarmoniousDrawId(_info.skinDefinition);
                    if (harmoniousDrawId != 0)
                    {
                        if (NewSkinManager.IsActive(_info.id))
                        {
                            _skinDrawLoad.Init(HotfixAssetChildPath.PreviewUnitDraw, _info.skinDefinition.drawId);
                        }
                        else
                        {
                            _skinDrawLoad.Init(HotfixAssetChildPath.PreviewUnitDraw, harmoniousDrawId);
                        }
                    }
                    else
                    {
                        _skinDrawLoad.Init(HotfixAssetChildPath.PreviewUnitDraw, _info.skinDefinition.drawId);
                    }
                } else
                {
                    _model.InitNew(_info.skinDefinition.chara, 0, 120, null, _info.skinDefinition);
                }

                // Saved per clothes id, so the next Init for this skin restores the same view.
                HotfixPlayerPrefsUtil.SetClothShowDraw(_info.id, _showDraw);
            }

        }

        public override void Start()
        {

        }
    }
}
