/*
 * Runs a picker panel with four tabs (titles, honors, skin models and faeries), each backed by its
 * own looping scroll view. Awake caches the child objects, and SetSv gives the four lists their
 * templates and layout once. Each Refresh*List call shows only its own list and drag area, builds
 * the entries and picks a selection, writes that id to HeadImgChangePanel.selectId, and returns
 * the selected definition. The caller can pass that definition to RefreshSelectTitle,
 * RefreshSelectModel or RefreshSelectFaeries to preview it. Tapping an entry forwards its
 * definition through OnItemEvent, and skin and faeries entries are wrapped in two shared static
 * CustomizeShowDefinition objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Misc;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.User;
using Dalnoro.App.Faeries;
using Dalnoro.App.ThroneNew;

namespace Dalnoro.Module
{
    /// <summary>
    /// Hotfix-side extension of the head image change panel; the engine drives it through the
    /// Awake/OnEnable/OnDisable overrides.
    /// </summary>
    public class HeadImgChangePanelExtend : IGameHotFixItemInterface
    {
        /// <summary>
        /// Raised with the tapped entry's def object by all four list handlers; it is not raised
        /// while no listener is attached.
        /// </summary>
        public Action<object> OnItemEvent;

        /// <summary>
        /// Guards SetSv so the scroll views are configured only once per instance.
        /// </summary>
        private bool _svInit;
        private GameObject _titleDrag;
        private GameObject _honorDrag;
        private GameObject _modelDrag;
        private GameObject _faeriesDrag;
        /// <summary>
        /// The four lists map to the children TitleScrollView, HonorScrollView, ModelScrollView and
        /// FaeriesScrollView; only one of them is active after any Refresh*List call.
        /// </summary>
        private HotfixCurrencyLoopScrollView _svList;
        private HotfixCurrencyLoopScrollView _svList2;
        private HotfixCurrencyLoopScrollView _svList3;
        private HotfixCurrencyLoopScrollView _svList4;
        private UIGrid _titleGroup;
        private UILabel _titleFightLabel;
        private UILabel _timesLabel;
        private UISmallDynamicLoader _loader;
        private UIUnitResView _unitRes;
        private UIUnitResView _faeriesRes;
        private UIPanel _panel;
        /// <summary>
        /// Parallel lists: index i holds the AttrLabelI name label and its ValueLabel child, filled
        /// in Awake.
        /// </summary>
        private List<UILabel> _nameLabels = new List<UILabel>();
        private List<UILabel> _valueLabels = new List<UILabel>();
        /// <summary>
        /// Static, so every panel instance shares and mutates the same two wrapper objects; a
        /// definition returned earlier changes when GetSkinDef or GetFaeriesDef runs again.
        /// </summary>
        private static CustomizeShowDefinition _skinDef;
        private static CustomizeShowDefinition _faeriesDef;

        public override void Awake()
        {
            // AddComponent attaches a new scroll view to each found child here, so Awake must run
            // only once per object to avoid stacking components.
            _svList = transform.Find("TitleScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _svList2 = transform.Find("HonorScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _svList3 = transform.Find("ModelScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _svList4 = transform.Find("FaeriesScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _svInit = false;

            _titleDrag = transform.Find("TitleDrag").gameObject;
            _honorDrag = transform.Find("HonorDrag").gameObject;
            _modelDrag = transform.Find("ModelDrag").gameObject;
            _faeriesDrag = transform.Find("FaeriesDrag").gameObject;

            _titleGroup = transform.Find("TitleGroup").GetComponent<UIGrid>();
            // Probes AttrLabel0 up to AttrLabel(childCount-1); a missing index is skipped, so the
            // label lists can be shorter than the child count and later entries move down an
            // index.
            for (int i = 0; i < _titleGroup.transform.childCount; i++)
            {
                Transform group = _titleGroup.transform.Find("AttrLabel" + i);
                if (group != null)
                {
                    _nameLabels.Add(group.GetComponent<UILabel>());
                    _valueLabels.Add(group.Find("ValueLabel").GetComponent<UILabel>());
                }
            }
            _loader = transform.Find("TitleIcon").AddComponent<UISmallDynamicLoader>();
            // Passed to the loader as-is; its effect lies inside UISmallDynamicLoader.
            _loader.offsetOrder = 1;
            // The parent UIPanel is handed to the loader on every RefreshSelectTitle call.
            _panel = transform.GetComponentInParent<UIPanel>();
            _titleFightLabel = transform.Find("TitleFightLabel").GetComponent<UILabel>();
            _timesLabel = transform.Find("TimesLabel").GetComponent<UILabel>();

            _unitRes = transform.Find("Model").AddComponent<UIUnitResView>();
            _faeriesRes = transform.Find("FaeriesModel").AddComponent<UIUnitResView>();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Mirrors OnEnable exactly, so the handlers are attached only while the object is
            // enabled and never attached twice.
            _svList.OnItemSelectEvent -= OnItemSelectEvent;
            _svList2.OnItemSelectEvent -= OnItemSelectEvent2;
            _svList3.OnItemSelectEvent -= OnItemSelectEvent3;
            _svList4.OnItemSelectEvent -= OnItemSelectEvent4;
        }

        public override void OnEnable()
        {
            _svList.OnItemSelectEvent += OnItemSelectEvent;
            _svList2.OnItemSelectEvent += OnItemSelectEvent2;
            _svList3.OnItemSelectEvent += OnItemSelectEvent3;
            _svList4.OnItemSelectEvent += OnItemSelectEvent4;
        }

        /// <summary>
        /// Faeries tab handler; the tapped object's item panel must be a HeadImgChangeFaeriesItem,
        /// otherwise the tap is ignored. The bool argument is unused.
        /// </summary>
        private void OnItemSelectEvent4(GameObject go, bool arg2)
        {
            HotfixCurrencyLoopBaseItem item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (item != null && item.panel is HeadImgChangeFaeriesItem)
            {
                HeadImgChangeFaeriesItem bag = item.panel as HeadImgChangeFaeriesItem;
                if (bag != null && OnItemEvent != null)
                {
                    OnItemEvent(bag.def);
                }
            }
        }

        /// <summary>
        /// Model tab handler; same pattern as the faeries handler, but it accepts only
        /// HeadImgChangeModelItem panels.
        /// </summary>
        private void OnItemSelectEvent3(GameObject go, bool arg2)
        {
            HotfixCurrencyLoopBaseItem item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (item != null && item.panel is HeadImgChangeModelItem)
            {
                HeadImgChangeModelItem bag = item.panel as HeadImgChangeModelItem;
                if (bag != null && OnItemEvent != null)
                {
                    OnItemEvent(bag.def);
                }
            }
        }

        /// <summary>
        /// Honor tab handler; it accepts only HeadImgChangeHonorItem panels.
        /// </summary>
        private void OnItemSelectEvent2(GameObject go, bool arg2)
        {
            HotfixCurrencyLoopBaseItem item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (item != null && item.panel is HeadImgChangeHonorItem)
            {
                HeadImgChangeHonorItem bag = item.panel as HeadImgChangeHonorItem;
                if (bag != null && OnItemEvent != null)
                {
                    OnItemEvent(bag.def);
                }
            }
        }

        /// <summary>
        /// Title tab handler; it accepts only HeadImgChangeTitleItem panels.
        /// </summary>
        private void OnItemSelectEvent(GameObject go, bool arg2)
        {
            HotfixCurrencyLoopBaseItem item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (item != null && item.panel is HeadImgChangeTitleItem)
            {
                HeadImgChangeTitleItem bag = item.panel as HeadImgChangeTitleItem;
                if (bag != null && OnItemEvent != null)
                {
                    OnItemEvent(bag.def);
                }
            }
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Configures each list with its item template and its own layout numbers, all arranged
        /// horizontally. Calls after the first are ignored, so templates passed later have no
        /// effect.
        /// </summary>
        public void SetSv(GameObject item, GameObject item2, GameObject item3, GameObject item4)
        {
            if (!_svInit)
            {
                _svList.ConfigScrollView(item, ArrangeDirection.Horizontal, 180f, 118f, 0f, 3, false);
                _svList2.ConfigScrollView(item2, ArrangeDirection.Horizontal, 107f, 97f, 0f, 5, false);
                _svList3.ConfigScrollView(item3, ArrangeDirection.Horizontal, 180f, 220f, 0f, 3, false);
                _svList4.ConfigScrollView(item4, ArrangeDirection.Horizontal, 110f, 110f, 0f, 3, false);
                _svInit = true;
            }
        }

        /// <summary>
        /// Shows the title tab and fills it from list, skipping hidden definitions. Returns the
        /// selected title, or null when list is null or every entry is hidden.
        /// </summary>
        public CustomizeShowDefinition RefreshTitleList(List<CustomizeShowDefinition> list)
        {
            _svList.gameObject.SetActive(true);
            _svList2.gameObject.SetActive(false);
            _svList3.gameObject.SetActive(false);
            _svList4.gameObject.SetActive(false);

            _titleDrag.SetActive(true);
            _honorDrag.SetActive(false);
            _modelDrag.SetActive(false);
            _faeriesDrag.SetActive(false);
            // The fixed localized text shown under the attributes for titles; RefreshSelectTitle
            // decides whether the label is visible.
            _titleFightLabel.text = LangDefined.GetText("属性增益仅在武道联赛、武道大会、武道试炼、武道巅峰、三清王座、六界王座、仙阵斗法、好友切磋生效");
            CustomizeShowDefinition selectDef = null;
            if (list != null)
            {
                int selectIndex = -1;
                List<HotfixCurrencyLoopBaseInfo> showList = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < list.Count; i++)
                {
                    CustomizeShowDefinition def = list[i];
                    if (!def.isHide)
                    {
                        HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                        info.hotfixExtendedDict = new Dictionary<string, object>();
                        info.hotfixExtendedDict["def"] = def;
                        // Selects the first visible entry, then moves the selection to any entry
                        // whose itemId matches the current title. Example: visible itemIds 5, 7, 9
                        // with titleId 7 select index 0 and then index 1, so 7 is returned. With
                        // no match, the selection stays on 5.
                        if (selectIndex == -1 || def.itemId == HotfixUserManager.titleId)
                        {
                            selectIndex = showList.Count;
                            // Written at each match, so HeadImgChangePanel.selectId ends up
                            // holding the same id as the returned selectDef.
                            HeadImgChangePanel.selectId = def.itemId;
                            selectDef = def;
                        }
                        showList.Add(info);
                    }
                }
                _svList.Init(showList, selectIndex, false);
            }
            else
            {
                // A null list still resets the scroll view to empty, with no selection.
                _svList.Init(null, -1, false);
            }
            return selectDef;
        }

        /// <summary>
        /// Honor tab counterpart of RefreshTitleList; it filters the same way but matches
        /// HotfixUserManager.honorId and shows a different localized note.
        /// </summary>
        public CustomizeShowDefinition RefreshHonorIdList(List<CustomizeShowDefinition> list)
        {
            _svList.gameObject.SetActive(false);
            _svList3.gameObject.SetActive(false);
            _svList4.gameObject.SetActive(false);
            _svList2.gameObject.SetActive(true);

            _titleDrag.SetActive(false);
            _honorDrag.SetActive(true);
            _modelDrag.SetActive(false);
            _faeriesDrag.SetActive(false);
            _titleFightLabel.text = LangDefined.GetText("属性增益仅在虚空之境、元气封印、开天辟地、洪荒天道生效");
            CustomizeShowDefinition selectDef = null;
            if (list != null)
            {
                int selectIndex = -1;
                List<HotfixCurrencyLoopBaseInfo> showList = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < list.Count; i++)
                {
                    CustomizeShowDefinition def = list[i];
                    if (!def.isHide)
                    {
                        HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                        info.hotfixExtendedDict = new Dictionary<string, object>();
                        info.hotfixExtendedDict["def"] = def;
                        if (selectIndex == -1 || def.itemId == HotfixUserManager.honorId)
                        {
                            selectIndex = showList.Count;
                            HeadImgChangePanel.selectId = def.itemId;
                            selectDef = def;
                        }
                        showList.Add(info);
                    }
                }
                _svList2.Init(showList, selectIndex, false);
            }
            else
            {
                _svList2.Init(null, -1, false);
            }
            return selectDef;
        }

        /// <summary>
        /// Shows the skin model tab. Skins that IsHideSiknModel rejects are dropped, and usable
        /// skins are sorted ahead of the rest. The shared skin wrapper is returned for the chosen
        /// skin, or null when nothing was selectable.
        /// </summary>
        public CustomizeShowDefinition RefreshModelList(List<SkinDefinition> list)
        {
            // Resets the shared wrapper's id and itemId to 0 first, so a stale skin from an
            // earlier call is not returned when no entry is visible.
            GetSkinDef(null);
            _svList.gameObject.SetActive(false);
            _svList2.gameObject.SetActive(false);
            _svList4.gameObject.SetActive(false);
            _svList3.gameObject.SetActive(true);

            _titleDrag.SetActive(false);
            _honorDrag.SetActive(false);
            _modelDrag.SetActive(true);
            _faeriesDrag.SetActive(false);
            _titleFightLabel.text = string.Empty;
            if (list != null)
            {
                int selectIndex = -1;
                List<HotfixCurrencyLoopBaseInfo> showList = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < list.Count; i++)
                {
                    SkinDefinition def = list[i];
                    if (!IsHideSiknModel(def))
                    {
                        HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                        info.hotfixExtendedDict = new Dictionary<string, object>();
                        info.hotfixExtendedDict["def"] = def;

                        // Same first-or-current selection rule as the title list, matched on
                        // def.id against HotfixUserManager.modelId; the wrapper is refilled at
                        // each match.
                        if (selectIndex == -1 || def.id == HotfixUserManager.modelId)
                        {
                            selectIndex = showList.Count;
                            HeadImgChangePanel.selectId = def.id;
                            _skinDef = GetSkinDef(def);
                        }
                        info.uid = def.id;
                        if (UserUtil.IsCanUseSkin(def))
                        {
                            // Type 1 marks a skin the user can use; SkinModelSort moves these to
                            // the front.
                            info.type = 1;
                        }
                        showList.Add(info);
                    }
                }
                showList.Sort(SkinModelSort);
                // Sorting reorders the entries, so the selected index is found again by uid. It is
                // -1 if nothing was selected.
                selectIndex = showList.FindIndex(p => HeadImgChangePanel.selectId == p.uid);
                _svList3.Init(showList, selectIndex, false);
            }
            else
            {
                _svList3.Init(null, -1, false);
            }
            // itemId is still 0 only when the earlier reset ran and no entry was selected, for
            // example when list is null or all skins are hidden.
            if (_skinDef.itemId == 0)
            {
                return null;
            }
            return _skinDef;
        }

        /// <summary>
        /// Faeries tab counterpart of RefreshModelList. Nothing is filtered out here; type 1 marks
        /// faeries with an illustration according to FaeriesManager, and the selection matches
        /// HotfixUserManager.faeriesId.
        /// </summary>
        public CustomizeShowDefinition RefreshFaeriesList(List<FaeriesDefinition> list)
        {
            GetFaeriesDef(null);
            _svList.gameObject.SetActive(false);
            _svList2.gameObject.SetActive(false);
            _svList3.gameObject.SetActive(false);
            _svList4.gameObject.SetActive(true);

            _titleDrag.SetActive(false);
            _honorDrag.SetActive(false);
            _modelDrag.SetActive(false);
            _faeriesDrag.SetActive(true);
            _titleFightLabel.text = string.Empty;
            if (list != null)
            {
                int selectIndex = -1;
                List<HotfixCurrencyLoopBaseInfo> showList = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < list.Count; i++)
                {
                    FaeriesDefinition def = list[i];
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["def"] = def;

                    if (selectIndex == -1 || (def as BasePropertyDefinition).id == HotfixUserManager.faeriesId)
                    {
                        selectIndex = showList.Count;
                        HeadImgChangePanel.selectId = def.id;
                        _faeriesDef = GetFaeriesDef(def);
                    }
                    info.uid = def.id;
                    if (FaeriesManager.HasFaeriesIllustrated(def.id))
                    {
                        info.type = 1;
                    }
                    showList.Add(info);
                }
                showList.Sort(SkinModelSort);
                selectIndex = showList.FindIndex(p => HeadImgChangePanel.selectId == p.uid);
                _svList4.Init(showList, selectIndex, false);
            }
            else
            {
                _svList4.Init(null, -1, false);
            }
            // Returns null when no faeries were listed, because the reset at the top left itemId
            // at 0.
            if (_faeriesDef.itemId == 0)
            {
                return null;
            }
            return _faeriesDef;
        }

        /// <summary>
        /// Only skin types 3 and 4 can be shown. Type 3 is hidden when its chara has no unit
        /// definition or that unit is hidden. Type 4 is hidden when no clothes definition exists
        /// for the skin id or it is hidden. Every other type is always hidden.
        /// </summary>
        private static bool IsHideSiknModel(SkinDefinition def)
        {
            if (def.type == 3)
            {
                UnitDefinition unitDef = UnitDefined.GetInstance().GetUnitDefinition(def.chara);
                if (unitDef == null || unitDef.isHide)
                {
                    return true;
                }
            }
            else if (def.type == 4)
            {
                ClothesDefinition clothesDef = ClothesDefined.GetInstance().GetDefinition(def.id);
                if (clothesDef == null || clothesDef.isHide)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Orders entries by type from high to low, then by uid from low to high. Example: (uid 20,
        /// type 0), (uid 10, type 1), (uid 5, type 0) sort to 10, 5, 20.
        /// </summary>
        private int SkinModelSort(HotfixCurrencyLoopBaseInfo x, HotfixCurrencyLoopBaseInfo y)
        {
            if (x.type < y.type)
            {
                return 1;
            }
            else if (x.type > y.type)
            {
                return -1;
            }

            if (x.uid > y.uid)
            {
                return 1;
            }
            else if (x.uid < y.uid)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Hides every list, drag area and the fight label. A later Refresh*List turns its own list
        /// back on, but the fight label stays hidden until RefreshSelectTitle re-enables it.
        /// </summary>
        public void HideTitleList()
        {
            _titleDrag.SetActive(false);
            _honorDrag.SetActive(false);
            _modelDrag.SetActive(false);
            _faeriesDrag.gameObject.SetActive(false);
            _svList.gameObject.SetActive(false);
            _svList2.gameObject.SetActive(false);
            _svList3.gameObject.SetActive(false);
            _svList4.gameObject.SetActive(false);
            _titleFightLabel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Previews a title or honor: it hides both model views, loads def.resId from
        /// Dynamic/HeadBorder, and fills the attribute rows. A null def only hides the model views
        /// and leaves the title widgets as they were.
        /// </summary>
        public void RefreshSelectTitle(CustomizeShowDefinition def)
        {
            _unitRes.gameObject.SetActive(false);
            _faeriesRes.gameObject.SetActive(false);
            if (def == null)
            {
                return;
            }
            _loader.gameObject.SetActive(true);
            _titleGroup.gameObject.SetActive(true);
            _loader.lang = LangManager.systemLang;
            _timesLabel.gameObject.SetActive(false);
            // Costume entries are drawn at 0.75 scale and everything else at full size.
            if (def.type == CustomizeShowType.Costume)
            {
                _loader.scalingRatio = 0.75f;
            }
            else
            {
                _loader.scalingRatio = 1;
            }
            _loader.Init(_loader.gameObject, _panel, "Dynamic/HeadBorder", def.resId, false);

            int show = 0;
            string attrTypes;
            string attrValues;
            // The attributes come from two comma-separated strings in passHotData that must split
            // to equal lengths. Example: types "a,b" with values "10,20" fill two rows and set
            // show to 2. A missing key or a length mismatch leaves show at 0.
            if (def.passHotData.TryGetValue("attrTypes", out attrTypes) && def.passHotData.TryGetValue("attrValues", out attrValues))
            {
                string[] attrTypeList = attrTypes.ToStringArray(',');
                double[] attrValueList = attrValues.ToDoubleArray(',');
                if (attrTypeList != null && attrValueList != null && attrTypeList.Length == attrValueList.Length)
                {
                    for (; show < attrTypeList.Length; show++)
                    {
                        UILabel label = _nameLabels[show];
                        label.gameObject.SetActive(true);
                        AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(attrTypeList[show]);
                        // An unknown attribute type keeps its row visible but leaves the row's
                        // earlier text unchanged.
                        if (attrDef != null)
                        {
                            label.text = attrDef.typeName;
                            _valueLabels[show].text = AttributeDefined.GetInstance().GetShowValue(attrDef, attrValueList[show]);
                        }
                    }
                }
            }

            string groupTypeStr;
            // Only a groupType of Arena, or one from QinLongYin to Zhangbao inclusive, shows the
            // champion count label. Arena reads the user's top champion count, and the other range
            // asks SixThroneManager for its count.
            if (def.passHotData.TryGetValue("groupType", out groupTypeStr))
            {
                byte groupType = groupTypeStr.ToByte();
                if (groupType == (byte)ThroneGroupType.Arena)
                {
                    _timesLabel.gameObject.SetActive(true);
                    _timesLabel.text = string.Format(LangDefined.GetText("获得冠军次数:{0}"), HotfixUserManager.topChampionTimes);
                }
                else if (groupType >= (byte)ThroneGroupType.QinLongYin && groupType <= (byte)ThroneGroupType.Zhangbao)
                {
                    _timesLabel.gameObject.SetActive(true);
                    _timesLabel.text = string.Format(LangDefined.GetText("获得冠军次数:{0}"), ThroneNewManager.SixThroneManager.GetRankTimeByGroupType(groupType));
                }
            }

            // Rows past the last filled attribute are hidden, and the fight label shows only when
            // at least one row was filled. Reposition then relays the grid around the hidden rows.
            for (int i = show; i < _nameLabels.Count; i++)
            {
                _nameLabels[i].gameObject.SetActive(false);
            }
            _titleFightLabel.gameObject.SetActive(show > 0);
            _titleGroup.Reposition();
        }

        /// <summary>
        /// Previews a skin model: it hides the title widgets and the faeries view, then resolves
        /// the model id from the skin definition with the same id as def.
        /// </summary>
        public void RefreshSelectModel(CustomizeShowDefinition def)
        {
            _loader.gameObject.SetActive(false);
            _titleGroup.gameObject.SetActive(false);
            _timesLabel.gameObject.SetActive(false);
            _faeriesRes.gameObject.SetActive(false);
            if (def == null)
            {
                return;
            }
            _unitRes.gameObject.SetActive(true);
            SkinDefinition skinDefinition = SkinDefined.GetInstance().GetDefinition(def.id);
            if (skinDefinition != null)
            {
                uint modelId;
                uint ohp = skinDefinition.GetHarmoniousModelId();
                // A non-zero id from GetHarmoniousModelId replaces the normal model only for a
                // Unit skin whose chara was never active or a Costume skin that is not active; all
                // other cases use modelId.
                if (ohp == 0)
                {
                    modelId = skinDefinition.modelId;
                }
                else 
                {
                    if (skinDefinition.type == (byte)SkinType.Unit)
                    {
                        if (HeroManager.IsEverActive(skinDefinition.chara))
                        {
                            modelId = skinDefinition.modelId;
                        }
                        else 
                        {
                            modelId = ohp;
                        }
                    }
                    else if (skinDefinition.type == (byte)SkinType.Costume)
                    {
                        if (NewSkinManager.IsActive(skinDefinition.id))
                        {
                            modelId = skinDefinition.modelId;
                        }
                        else 
                        {
                            modelId = ohp;
                        }
                    }
                    else 
                    {
                        modelId = skinDefinition.modelId;
                    }                    
                }

                _unitRes.Init(modelId, 70);
            }
            else
            {
                // No skin definition for def.id empties the model view but leaves it visible.
                _unitRes.Clear();
            }
        }

        /// <summary>
        /// Previews a faeries entry the same way as RefreshSelectModel, loading faeriesDef.model
        /// into its own view with 140 as the second argument rather than the 70 used for skins.
        /// </summary>
        public void RefreshSelectFaeries(CustomizeShowDefinition def)
        {
            _loader.gameObject.SetActive(false);
            _titleGroup.gameObject.SetActive(false);
            _timesLabel.gameObject.SetActive(false);
            _unitRes.gameObject.SetActive(false);
            if (def == null)
            {
                return;
            }
            _faeriesRes.gameObject.SetActive(true);

            FaeriesDefinition faeriesDef = FaeriesDefined.GetInstance().GetFaeriesDef(def.id);
            if (faeriesDef != null)
            {
                _faeriesRes.Init(faeriesDef.model, 140);
            }
            else
            {
                _faeriesRes.Clear();
            }
        }

        /// <summary>
        /// Hides the title widgets and both model views but leaves the lists and the times label
        /// untouched.
        /// </summary>
        public void HideTitle()
        {
            _titleGroup.gameObject.SetActive(false);
            _loader.gameObject.SetActive(false);
            _unitRes.gameObject.SetActive(false);
            _faeriesRes.gameObject.SetActive(false);
        }

        /// <summary>
        /// Fills the shared skin wrapper and returns it, creating it on first use with a fixed type
        /// value. A null def clears only id and itemId, so name and spDes keep their last values.
        /// </summary>
        public static CustomizeShowDefinition GetSkinDef(SkinDefinition def)
        {
            if (_skinDef == null)
            {
                _skinDef = new CustomizeShowDefinition();
                _skinDef.type = (CustomizeShowType)100;
            }
            if (def == null)
            {
                _skinDef.id = 0;
                _skinDef.itemId = 0;
            }
            else
            {
                _skinDef.id = def.id;
                _skinDef.itemId = def.id;
                _skinDef.name = def.name;
                // spDes is set only for Unit and Costume skins; other types keep the previous
                // text.
                if (def.type == (byte)SkinType.Unit)
                {
                    _skinDef.spDes = string.Format(LangDefined.GetText("获得{0}星英雄{1}"), def.parm,UnitDefined.GetInstance().GetUnitName(def.chara));
                }
                else if (def.type == (byte)SkinType.Costume)
                {
                    _skinDef.spDes = string.Format(LangDefined.GetText("获得装扮{0}"), def.name);
                }
            }
            return _skinDef;
        }

        /// <summary>
        /// Faeries counterpart of GetSkinDef, using its own shared wrapper and type value; spDes is
        /// always rebuilt from the faeries name when a def is given.
        /// </summary>
        public static CustomizeShowDefinition GetFaeriesDef(FaeriesDefinition def)
        {
            if (_faeriesDef == null)
            {
                _faeriesDef = new CustomizeShowDefinition();
                _faeriesDef.type = (CustomizeShowType)101;
            }
            if (def == null)
            {
                _faeriesDef.id = 0;
                _faeriesDef.itemId = 0;
            }
            else
            {
                _faeriesDef.id = def.id;
                _faeriesDef.itemId = def.id;
                _faeriesDef.name = def.name;
                _faeriesDef.spDes = string.Format(LangDefined.GetText("拥有仙灵{0}"), def.name);
            }
            return _faeriesDef;
        }
    }
}
