/*
 * Shows one owned skin with its attributes and level, and spends the skin-exp item to level it up.
 * Init takes either a ClothesInfo or an object array of that info plus a list to browse. InitInfo
 * then chooses the draw picture or the 3D model. ResetProp must run before RefreshUI, because it
 * sets the maximum level definition, the item count for the next level and the counter limits that
 * RefreshUI's preview reads. Level-up requests go to NewSkinManager, and its OnNewSkinLevelUp
 * event brings the panel back through ResetProp and RefreshUI.
 */
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class SkinDetailsPanel : IGameHotFixPanelInterface
    {
        private UILabel _rankLabel;
        private UILabel _nameLabel;
        private UILabel _desLabel;
        /// <summary>
        /// One row per child of AttrGrid, filled in Awake.
        /// </summary>
        private List<SkinDetailsAttrItem> _items = new List<SkinDetailsAttrItem>();
        private CommonIconHeroStar _star;
        private BatchCounter _batchCounter;
        private CommonIcon _itemIcon;
        private CommonIcon _itemIcon2;
        private UILabel _expLabel;
        private UISlider _expBar;
        private ClothesInfo _info;
        /// <summary>
        /// List browsed by the previous and next buttons; null when Init was given a single
        /// ClothesInfo.
        /// </summary>
        private List<ClothesInfo> _source;
        /// <summary>
        /// Highest level definition for the skin's star, set by ResetProp and compared against in
        /// RefreshUI.
        /// </summary>
        private ClothesExpDefinition _maxDef;
        private int _needExp;
        private bool _isFull;
        /// <summary>
        /// Whether the draw picture is shown instead of the model; saved per clothes definition id.
        /// </summary>
        private bool _showDraw = false;
        private SkinDetailsAttrItem _levelLabel;
        private GameObject _okButton;
        private UISprite _oneUpButton;
        private UILabel _countLabel;
        private PreviewLoad _skinDrawLoad;


        protected ToggleButton _lockButton;
        private UIModelView _model;
        private UILabel _lvLabel;
        private UILabel _heroNameLabel;
        private UILabel _itemLabel;
        private GameObject _completeSprite;
        private GameObject _preButton;
        private GameObject _nextButton;
        private GameObject _switchPicBtn;
        /// <summary>
        /// Items needed to reach the next level, from ResetProp; used for the item label and the
        /// one-up request.
        /// </summary>
        int _needCount;

        public override void Awake()
        {
            _model = transform.Find("ModelContainer").AddComponent<UIModelView>();
            HotUIModelView.SetShowSkin(_model, true);

            _rankLabel = transform.Find("RankLabel").GetComponent<UILabel>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _countLabel = transform.Find("CountLabel").GetComponent<UILabel>();
            _star = transform.Find("Star").gameObject.AddComponent<CommonIconHeroStar>();
            _batchCounter = transform.Find("BatchCounter").AddComponent<BatchCounter>();
            // A count of 0 is allowed; GetNewExp then adds no preview exp.
            _batchCounter.minCount = 0;

            _expBar = transform.Find("ExpBar").GetComponent<UISlider>();
            _expLabel = _expBar.transform.Find("ExpLabel").GetComponent<UILabel>();

            _itemIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("CountLabel/ItemIcon").gameObject);
            _itemIcon2 = AssetManager.AddUIComponent<CommonIcon>(transform.Find("ItemLabel/ItemIcon2").gameObject);

            // The level row reuses the attribute row class, wrapped in a HotfixItem bound by type
            // name.
            _levelLabel =
                transform.Find("LevelLabel").AddComponent<HotfixItem>().InitWithHotfixName(typeof(SkinDetailsAttrItem)
                    .Name).panel as SkinDetailsAttrItem;
            _okButton = transform.Find("OkButton").gameObject;
            _oneUpButton = transform.Find("OneUpButton").GetComponent<UISprite>();
            Transform grid = transform.Find("AttrGrid");
            // Expects the grid's children to be named SkinDetailsAttrItem0 up to
            // SkinDetailsAttrItem(childCount - 1).
            for (int i = 0; i < grid.childCount; i++)
            {
                _items.Add(grid.Find("SkinDetailsAttrItem" + i).AddComponent<HotfixItem>()
                    .InitWithHotfixName(typeof(SkinDetailsAttrItem).Name).panel as SkinDetailsAttrItem);
            }

            _lockButton = gameObject.transform.Find("LockButton").AddComponent<ToggleButton>();


            _levelLabel.gameObject.SetActive(false);
            _expBar.gameObject.SetActive(false);
            _batchCounter.gameObject.SetActive(true);


            _lvLabel = transform.Find("LvLabel/LevelLabel").GetComponent<UILabel>();
            _heroNameLabel = transform.Find("HeroNameLabel").GetComponent<UILabel>();
            _itemLabel = transform.Find("ItemLabel").GetComponent<UILabel>();
            _completeSprite = transform.Find("CompleteSprite").gameObject;

            _preButton = transform.Find("PreButton").gameObject;
            _nextButton = transform.Find("NextButton").gameObject;

            _switchPicBtn = transform.Find("SwitchPicBtn").gameObject;

            _skinDrawLoad = transform.Find("DrawTexture").AddComponent<PreviewLoad>();
            // Leaves the counter hidden; its CurrentValue is still set by ResetProp and read by
            // GetNewExp and the click handlers.
            _batchCounter.gameObject.SetActive(false);
        }


        /// <summary>
        /// Works out the counter limits and the one-step level-up count from the definitions for
        /// the skin's star. The threshold for reaching level L is the totalExp of the definition at
        /// L - 1. Example: at level 3 with max 10, def(3).totalExp 300, current total 250 and 20
        /// exp per item give needExp 50 and _needCount 3. With def(9).totalExp 1000 the cap is
        /// ceil(750 / 20) = 38 items, cut to the 10 items owned.
        /// </summary>
        private void ResetProp()
        {
            byte star = _info.GetStar();
            _maxDef = ClothesExpDefined.GetInstance().GetMaxDef(star);

            byte nextLevel = (byte)(_info.level + 1);
            ClothesExpDefinition nextlevelDef = null;
            // A next level at or past the cap is taken as the max definition.
            if (nextLevel >= _maxDef.level)
            {
                nextlevelDef = _maxDef;
            }
            else
            {
                nextlevelDef = ClothesExpDefined.GetInstance().GetRobotExpDefByLevel(_info.GetStar(), nextLevel);
            }

            int lastLevelExp = ClothesExpDefined.GetInstance().GetRobotExpDefByLevel(star, nextlevelDef.level - 1)
                .totalExp;
            int needExp = lastLevelExp - _info.GetTotalExp();

            _needExp = _maxDef.totalExp - _info.GetTotalExp();
            _isFull = false;

            int maxExp = ClothesExpDefined.GetInstance().GetRobotExpDefByLevel(star, _maxDef.level - 1).totalExp;

            int maxLvNeedExp = maxExp - _info.GetTotalExp();
            int maxItemCount = 0;
            // With no exp per item, maxItemCount stays 0, so the counter maximum becomes 0.
            if (GetItemExp() != 0)
                maxItemCount = Mathf.CeilToInt((maxLvNeedExp / (float)GetItemExp()));

            long itemHas = ItemManager.GetItemCount(HotfixItemFixedId.SkinExp);

            // The cap is the smaller of the items needed for the top level and the items owned.
            _batchCounter.maxCount = System.Math.Min(maxItemCount, (int)itemHas);
            _needCount = Mathf.CeilToInt(needExp / (float)GetItemExp());
            // Starts the counter at the one-step amount, so the first preview adds enough exp for
            // the next level.
            _batchCounter.CurrentValue = _needCount;
            // Grayed when fewer items are owned than that amount; OnOneUpClick checks the same
            // condition.
            _oneUpButton.SetGray(itemHas < _needCount);
        }

        /// <summary>
        /// Previews the skin as if the counter's items were spent: level, attribute rows and exp
        /// bar, then the level-up controls.
        /// </summary>
        private void RefreshUI()
        {
            _isFull = false;
            _lockButton.selected = _info.isLock;
            _nameLabel.text = _info.definition.skinDefinition.name;
            _desLabel.text = _info.definition.skinDefinition.des;
            byte star = _info.GetStar();
            _star.Init(star);
            _itemIcon.Init((byte)ItemType.ItemTypeMaterial, HotfixItemFixedId.SkinExp);
            _itemIcon.SetSize(50, 50);
            _itemIcon2.Init((byte)ItemType.ItemTypeMaterial, HotfixItemFixedId.SkinExp);
            _itemIcon2.SetSize(50, 50);
            // Preview exp is the current total plus counter × per-item exp from GetNewExp.
            int totalExp = GetNewExp() + _info.GetTotalExp();
            _countLabel.text = ItemManager.GetItemCount(HotfixItemFixedId.SkinExp).ToString();

            ClothesExpDefinition expDef = ClothesExpDefined.GetInstance().GetSkinExpDefByExp(star, totalExp);
            // newDef and lastDef come from the level found by exp, before that level is capped
            // below.
            ClothesExpDefinition newDef = ClothesExpDefined.GetInstance().GetRobotExpDefByLevel(star, expDef.level + 1);
            ClothesExpDefinition lastDef = ClothesExpDefined.GetInstance().GetRobotExpDefByLevel(star, expDef.level - 1);
            // Past the maximum, the preview is clamped to the max definition.
            if (expDef.level >= _maxDef.level)
            {
                _isFull = true;
                expDef = _maxDef;
            }

            // When the preview level is above the current level, rows show old and new values.
            // Attributes the current level lacks show 0 as the old value, and rows beyond the new
            // attribute count are hidden.
            if (expDef.level > _info.level)
            {
                _levelLabel.Refresh(_info.level.ToString(), expDef.level.ToString());
                ClothesAttrDefinion attr = ClothesAttrDefined.GetInstance().GetDefinition(_info.id, expDef.level);
                for (int i = 0; i < _items.Count; i++)
                {
                    SkinDetailsAttrItem item = _items[i];
                    if (i < attr.attrId.Length)
                    {
                        item.gameObject.SetActive(true);
                        string id = attr.attrId[i];
                        AttributeDefinition def = AttributeDefined.GetInstance().GetAttributeDefinition(id);
                        if (i < _info.attrDef.attrId.Length)
                        {
                            item.Refresh(AttributeDefined.GetInstance()
                                    .GetShowValue(def, _info.attrDef.attrNum[i]),
                                AttributeDefined.GetInstance().GetShowValue(def, attr.attrNum[i]), def.typeName);
                        }
                        else
                        {
                            item.Refresh(AttributeDefined.GetInstance().GetShowValue(def, 0),
                                AttributeDefined.GetInstance().GetShowValue(def, attr.attrNum[i]), def.typeName);
                        }
                    }
                    else
                    {
                        item.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Otherwise only current values show; the empty second string hides each row's
                // arrow.
                _levelLabel.Refresh(_info.level.ToString(), string.Empty);
                for (int i = 0; i < _items.Count; i++)
                {
                    SkinDetailsAttrItem item = _items[i];
                    if (i < _info.attrDef.attrId.Length)
                    {
                        item.gameObject.SetActive(true);
                        string id = _info.attrDef.attrId[i];
                        AttributeDefinition def = AttributeDefined.GetInstance().GetAttributeDefinition(id);
                        item.Refresh(AttributeDefined.GetInstance().GetShowValue(def, _info.attrDef.attrNum[i]),
                            string.Empty, def.typeName);
                    }
                    else
                    {
                        item.gameObject.SetActive(false);
                    }
                }
            }

            int maxExp = 0, currentExp = 0;
            // At the top level, with no next definition, the bar is full: lastDef.exp over itself.
            if (newDef == null)
            {
                maxExp = lastDef.exp;
                currentExp = maxExp;
            }
            else if (lastDef == null)
            {
                // At the lowest level, with no previous definition, progress runs from 0 to
                // expDef.totalExp.
                maxExp = expDef.totalExp;
                currentExp = totalExp;
            }
            else
            {
                // Otherwise progress is measured inside the band since the previous level, e.g.
                // lastDef.totalExp 300, expDef.totalExp 500 and total 380 give 80/200 and a bar of
                // 0.4.
                maxExp = expDef.totalExp - lastDef.totalExp;
                currentExp = totalExp - lastDef.totalExp;
            }

            // Clamps overflow so the bar and label never exceed a full band.
            if (currentExp >= maxExp)
            {
                currentExp = maxExp;
            }

            _expBar.value = currentExp / (float)maxExp;
            _expLabel.text = currentExp.ToString() + "/" + maxExp.ToString();
            UnitDefinition unitDef = UnitDefined.GetInstance().GetUnitDefinition(_info.skinDefinition.chara);
            // Without a unit definition the hero name keeps its previous text.
            if (unitDef != null)
            {
                _heroNameLabel.text = unitDef.name;
            }

            _lvLabel.text = _info.level.ToString();
            _itemLabel.text = _needCount.ToString();
            // At the maximum level the complete mark replaces the level-up controls; the OK button
            // stays hidden in both branches.
            if (_info.level >= _maxDef.level)
            {
                _completeSprite.SetActive(true);
                _okButton.SetActive(false);
                _oneUpButton.gameObject.SetActive(false);
                _itemLabel.gameObject.SetActive(false);
            }
            else
            {
                _completeSprite.SetActive(false);
                _okButton.SetActive(false);
                _oneUpButton.gameObject.SetActive(true);
                _itemLabel.gameObject.SetActive(true);
            }

            if (_source == null)
            {
                _preButton.SetActive(false);
                _nextButton.SetActive(false);
                return;
            }

            _preButton.SetActive(false);
            _nextButton.SetActive(false);
        }

        /// <summary>
        /// Returns counter × per-item exp, e.g. 3 × 20 = 60; a negative counter counts as 0.
        /// </summary>
        private int GetNewExp()
        {
            if (_batchCounter.CurrentValue < 0)
            {
                return 0;
            }

            return _batchCounter.CurrentValue * GetItemExp();
        }

        /// <summary>
        /// Per-item exp is effectNum1 of the skin-exp item, but only when its effect type is Cloth;
        /// otherwise, or with no definition, it is 0.
        /// </summary>
        private int GetItemExp()
        {
            ItemDefinition def = ItemDefined.GetInstance().GetItemDefinition(HotfixItemFixedId.SkinExp);
            if (def != null && def.effectType == (byte)ItemEffectType.Cloth)
            {
                return (int)def.effectNum1;
            }

            return 0;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // An object array carries the info at index 0 and the browse list at index 1; elements
            // of another type become null through as.
            if (obj is object[])
            {
                object[] objs = obj as object[];
                _info = objs[0] as ClothesInfo;
                _source = objs[1] as List<ClothesInfo>;
            }
            else
            {
                _info = obj as ClothesInfo;
                _source = null;
            }

            InitInfo();
        }

        private void InitInfo()
        {
            // The draw picture is used only when the skin has a non-zero drawId and the saved
            // preference for this definition id is on.
            _showDraw = _info.skinDefinition != null && _info.skinDefinition.drawId != 0 &&
                        HotfixPlayerPrefsUtil.GetClothShowDraw(_info.definition.id);
            _skinDrawLoad.gameObject.SetActive(_showDraw);
            _model.gameObject.SetActive(!_showDraw);
            // The switch button appears whenever a drawId exists, regardless of the saved
            // preference.
            _switchPicBtn.gameObject.SetActive(_info.skinDefinition != null && _info.skinDefinition.drawId != 0);

            if (_showDraw)
            {
                _skinDrawLoad.Init(HotfixAssetChildPath.PreviewUnitDraw, _info.skinDefinition.drawId);
            }
            else
            {
                _model.InitNew(_info.skinDefinition.chara, 0, 120, null, _info.skinDefinition, "idle");
            }

            // Order matters: RefreshUI reads _maxDef and _needCount set here.
            ResetProp();
            RefreshUI();
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            _batchCounter.onChangeBack -= OnChangeBack;
            UIEventListener.Get(_okButton).onClick -= OnOkButtonClick;
            UIEventListener.Get(_oneUpButton.gameObject).onClick -= OnOneUpClick;

            // Removing this handler stops a disabled panel from reacting to level-ups.
            NewSkinManager.OnNewSkinLevelUp -= OnLevelUp;
            UIEventListener.Get(_lockButton).onClick -= OnLockButtonClick;

            UIEventListener.Get(_preButton).onClick -= OnPreButtonClick;
            UIEventListener.Get(_nextButton).onClick -= OnNextButtonClick;
            UIEventListener.Get(_switchPicBtn).onClick -= OnClickSwithDraw;
        }

        public override void OnEnable()
        {
            _batchCounter.onChangeBack += OnChangeBack;
            UIEventListener.Get(_okButton).onClick += OnOkButtonClick;
            UIEventListener.Get(_oneUpButton.gameObject).onClick += OnOneUpClick;

            NewSkinManager.OnNewSkinLevelUp += OnLevelUp;
            UIEventListener.Get(_lockButton).onClick += OnLockButtonClick;

            UIEventListener.Get(_preButton).onClick += OnPreButtonClick;
            UIEventListener.Get(_nextButton).onClick += OnNextButtonClick;
            UIEventListener.Get(_switchPicBtn).onClick += OnClickSwithDraw;
        }

        private void OnNextButtonClick(GameObject go)
        {
            // Wraps from the last entry to the first, e.g. index 4 of 5 goes to 0; does nothing
            // when the shown info is not in the list.
            int index = _source.IndexOf(_info);
            if (index != -1)
            {
                if (index == _source.Count - 1)
                {
                    index = 0;
                }
                else
                {
                    index++;
                }

                _info = _source[index];
                InitInfo();
            }
        }

        private void OnPreButtonClick(GameObject go)
        {
            // Wraps from the first entry to the last, e.g. index 0 of 5 goes to 4.
            int index = _source.IndexOf(_info);
            if (index != -1)
            {
                if (index == 0)
                {
                    index = _source.Count - 1;
                }
                else
                {
                    index--;
                }

                _info = _source[index];
                InitInfo();
            }
        }

        private void OnLockButtonClick(GameObject go)
        {
            // A skin listed in NewSkinManager.disposeSelect cannot be locked, and the tip asks to
            // cancel that selection first. Otherwise the toggle flips locally and the new state is
            // sent with the request.
            if (NewSkinManager.disposeSelect.IndexOf(_info.uid) == -1)
            {
                _lockButton.selected = !_lockButton.selected;
                NewSkinManager.ReqClothesLock(_info.uid, _lockButton.selected);
            }
            else
            {
                UIManager.ShowFloatTips("需要先取消选择，才能锁定装束");
            }
        }


        /// <summary>
        /// Ignores the argument. Clearing the counter is then overwritten by ResetProp, which sets
        /// it to the new one-step count.
        /// </summary>
        private void OnLevelUp(uint obj)
        {
            UIManager.ShowFloatTips("升级成功");
            _batchCounter.CurrentValue = 0;
            ResetProp();
            RefreshUI();
        }

        private void OnOneUpClick(GameObject go)
        {
            // Checks owned items against the one-step count before the counter, and sends
            // _needCount rather than the counter value, e.g. needing 3 with 10 owned sends 3.
            if (ItemManager.GetItemCount(HotfixItemFixedId.SkinExp) < _needCount)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("需要{0}{1},才能升级"), _needCount,
                    ItemDefined.GetInstance().GetItemName(HotfixItemFixedId.SkinExp)));
                return;
            }

            if (_batchCounter.CurrentValue <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("资源不足,无法升级"));
                return;
            }

            List<Qingame.Sproto.SpObject> materials = new List<Qingame.Sproto.SpObject>();
            Qingame.Sproto.SpObject material = new Qingame.Sproto.SpObject();
            material.Insert("ItemId", HotfixItemFixedId.SkinExp);
            material.Insert("Count", _needCount);

            materials.Add(material);
            NewSkinManager.ReqNewLevelUp(_info.uid, materials);
        }

        private void OnOkButtonClick(GameObject go)
        {
            if (_batchCounter.CurrentValue <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("资源不足,无法升级"));
                return;
            }

            List<Qingame.Sproto.SpObject> materials = new List<Qingame.Sproto.SpObject>();
            Qingame.Sproto.SpObject material = new Qingame.Sproto.SpObject();
            material.Insert("ItemId", HotfixItemFixedId.SkinExp);
            // Spends whatever amount the counter currently holds.
            material.Insert("Count", _batchCounter.CurrentValue);

            materials.Add(material);
            NewSkinManager.ReqNewLevelUp(_info.uid, materials);
        }

        /// <summary>
        /// Counter changes only redraw the preview; the limits from ResetProp stay as they were.
        /// </summary>
        private void OnChangeBack()
        {
            RefreshUI();
        }

        private void OnClickSwithDraw(GameObject gameObject)
        {
            // The flag flips even with no drawId, but the display and saved preference change only
            // when a drawId exists.
            _showDraw = !_showDraw;
            if (_info.skinDefinition != null && _info.skinDefinition.drawId != 0)
            {
                _skinDrawLoad.gameObject.SetActive(_showDraw);
                _model.gameObject.SetActive(!_showDraw);
                if (_showDraw)
                {
                    _skinDrawLoad.Init(HotfixAssetChildPath.PreviewUnitDraw, _info.skinDefinition.drawId);
                }
                else
                {
                    _model.InitNew(_info.skinDefinition.chara, 0, 120, null, _info.skinDefinition, "idle");
                }

                HotfixPlayerPrefsUtil.SetClothShowDraw(_info.definition.id, _showDraw);
            }
        }

        public override void Start()
        {
        }
    }
}
