/*
 * Replaces several HeroListPanel methods with static versions that take the panel as their first
 * argument and reach its private fields and methods by name through ClassPrivateTool. Some of
 * these versions first invoke a stored wxb.Hotfix handle to run the replaced body and then adjust
 * the result; others rebuild the behavior entirely. OnEnable and OnDisable attach and detach three
 * button handlers and keep the static _panel pointing at the active panel, which those handlers
 * use. The hero list is ordered through GetHeroSort, which picks one of several key-building
 * sorts. The display list is filtered by camp, job and rank, ordered by DisplaySort, and then
 * DisplaySVInit chooses which entry to show first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using wxb;
using Dalnoro.App;
using Dalnoro.App.Award;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Module;
using Dalnoro.App.Utils;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 英雄列表面板
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(HeroListPanel))]
    class HotHeroListPanel
    {
        /// <summary>
        /// Set to the panel in OnEnable and cleared in OnDisable. The static click handlers read
        /// it, and OnFetterClick does nothing while it is null. Only one panel is tracked, so a
        /// second enabled panel would replace the first.
        /// </summary>
        static private HeroListPanel _panel;
        /// <summary>
        /// Handles invoked with the panel to run the replaced method bodies. None is null-checked
        /// before Invoke, so each one that is used must be assigned before its replacement runs, or
        /// the call throws a NullReferenceException.
        /// </summary>
        static wxb.Hotfix __Hotfix_Awake = null;
        static wxb.Hotfix __Hotfix_ToSort = null;
        static wxb.Hotfix __Hotfix_OpenMainPanel = null;
        static wxb.Hotfix __Hotfix_OnDisable = null;
        static wxb.Hotfix __Hotfix_OnEnable = null;
        static wxb.Hotfix __Hotfix_OnTabChange = null;
        static wxb.Hotfix __Hotfix_HeroListSVInit = null;
        [ReplaceFunction]
        static void Awake(HeroListPanel source)
        {
            // Runs the replaced Awake before any adjustment, so the tab and scroll view changes
            // below act on the state it leaves.
            __Hotfix_Awake.Invoke(source);
            TabBar tab = ClassPrivateTool.GetPrivateField(source, "_tabBar") as TabBar;
            // When IsCloseVip is set, tab 2 is forced visible and tab 3 hidden. Each tab target is
            // looked up twice and skipped if absent.
            if (IosArraignment.IsCloseVip)
            {
                //IOS审核关闭vip
                if (tab.GetTabTarget(2) != null)
                {
                    tab.GetTabTarget(2).SetActive(true);
                }
                if (tab.GetTabTarget(3) != null)
                {
                    tab.GetTabTarget(3).SetActive(false);
                }
            }
            // Tab 3 is also hidden under IsHideSkin, independently of the check above, so either
            // flag alone hides it.
            if (HotChannelManager.IsHideSkin)
            {
                //酒馆和英雄系统页签数量控制
                if (tab.GetTabTarget(3) != null)
                {
                    tab.GetTabTarget(3).SetActive(false);
                }
            }

            // Attaches red-point notices of types 10039 and 10088 to the RedPoint objects under
            // tabs item2 and item0. Find returns null for a missing path, and reading .gameObject
            // would then throw.
            AddNotify(10039, tab.transform.Find("item2/Notify/RedPoint").gameObject);
            AddNotify(10088, tab.transform.Find("item0/Notify/RedPoint").gameObject);
            DisplayHeroSV sv = ClassPrivateTool.GetPrivateField(source, "displayHeroSV") as DisplayHeroSV;
            // Re-configures the display scroll view with the HeroShowItem prefab from the
            // PrefabMount, a horizontal arrangement, 175 by 237 cells and a count of 6.
            sv.ConfigScrollView(source.transform.GetComponent<PrefabMount>().GetGameObject("HeroShowItem"), ArrangeDirection.Horizontal, 175f, 237f, 0f, 6, false);
            //由6变成3
            int viewCount = (int)ClassPrivateTool.GetPrivateField(sv, "_viewCount", sv.GetType().BaseType);
            ClassPrivateTool.SetPrivateField(sv, "_viewCount", viewCount / 2, sv.GetType().BaseType);
            // HeroHotGroup, when present, gets a HotfixItem initialized by type name. OnTabChange
            // later fetches this component and creates its panel if it is still missing.
            Transform trans = source.transform.Find("HeroHotGroup");
            if (trans != null)
            {
                trans.AddComponent<HotfixItem>().InitWithHotfixName(typeof(HeroHotGroup).Name);
            }
        }
        [ReplaceFunction]
        static void ToSort(HeroListPanel source, List<HeroInfo> list)
        {
            // _sortType is read as a boxed value, so Convert.ToInt32 turns it into the index
            // GetHeroSort switches on. The list is sorted in place.
            GetHeroSort(Convert.ToInt32(ClassPrivateTool.GetPrivateField(source, "_sortType")), list);
        }
        /// <summary>
        /// 英雄排序增加阵营和星级排序
        /// </summary>
        public static void GetHeroSort(int index, List<HeroInfo> list)
        {
            count++;
            // A null list is ignored; an empty one passes through the chosen sort unchanged.
            if (list == null)
            {
                return;
            }
            // Indices 0 to 3 choose the rank-first, level-first, power-first and favor-first
            // orders. Any other value falls back to SortHeroList_Active.
            switch (index)
            {
                case 0:
                    SortHeroList_Rank_Lv_Camp_Id_Uid(list);
                    break;
                case 1:
                    SortHeroList_Lv_Rank_Camp_Id_Uid(list);
                    break;
                case 2:
                    // Called before the power sort, which reads each hero's private _sortPower
                    // field.
                    HeroManager.SetHeroListSortFight();
                    SortHeroList_Fight_Rank_Lv_Camp_Id_Uid(list);
                    break;
                case 3:
                    SortHeroList_Favor_Rank_Lv_Camp_Id_Uid(list);
                    break;
                default:
                    SortHeroList_Active(list);
                    break;
            }
        }
        //添加通知
        static void AddNotify(int type, GameObject go, int offsetX = 20, int offsetY = 22)
        {
            NotifyInfo info = new NotifyInfo();
            info.attachObject = go;
            info.offsetX = offsetX;
            info.offsetY = offsetY;
            info.type = type;
            // The widget key joins a fixed prefix, the object's name and the notice type. For
            // example, an object named RedPoint with type 10039 gives
            // ToolActivityButtonsRedPoint10039, so two notices on same-named objects still differ
            // by type.
            UIManager.ShowWidget("NotifyRoundTip", "ToolActivityButtons" + go.name + info.type, info, "c", 0f, 0f);
        }
        static int count = 0;
        [ReplaceFunction]
        static void OpenMainPanel(HeroListPanel source, HeroListItem item)
        {
            // After the replaced handler runs, SetHeroTime is given the hero's info, and the list
            // item is then initialized again with its own Info.
            __Hotfix_OpenMainPanel.Invoke(source, item);
            HeroEquipNotifyHandler.SetHeroTime(item.Info);
            item.Init(item.Info);
        }
        [ReplaceFunction]
        static void RefreshPictureShowList(HeroListPanel source)
        {
            // All four fields are fetched by name and used without null checks, so a renamed field
            // leads to a NullReferenceException below.
            DisplayHeroGroup group = ClassPrivateTool.GetPrivateField(source, "group") as DisplayHeroGroup;
            List<DisplayHeroInfo> displaHeroInofList = ClassPrivateTool.GetPrivateField(source, "displaHeroInofList") as List<DisplayHeroInfo>;
            TabBar _campTabBar = ClassPrivateTool.GetPrivateField(source, "_campTabBar") as TabBar;
            HeroFilterInfo _filterInfo = ClassPrivateTool.GetPrivateField(source, "_filterInfo") as HeroFilterInfo;
            List<DisplayHeroInfo> heroes = group.GetAll();
            // The panel's own list is cleared and refilled in place, so DisplaySVInit, which reads
            // the same field, sees the new content.
            displaHeroInofList.Clear();
            // Camp tab 0 applies the rank filter to every hero. Any other index keeps only heroes
            // whose camp equals that index; for example, index 2 keeps camp 2.
            if (_campTabBar.SelectIndex == 0)
            {
                heroes = FilterRank(heroes, _filterInfo);

            }
            else
            {
                heroes = heroes.FindAll((p) =>
                {
                    return p.unitDef.camp == _campTabBar.SelectIndex;
                });
            }
            // Job and rank filters then apply to both branches. On camp tab 0 the rank filter runs
            // a second time, which leaves the list the same because FilterRank only keeps or drops
            // entries.
            heroes = group.FilterHeroInfoList(heroes, _filterInfo.selectJob);
            heroes = FilterRank(heroes, _filterInfo);
            displaHeroInofList.AddRange(heroes);
            // DisplaySort orders by rank, then quality, then id, each highest first.
            displaHeroInofList.Sort(new Comparison<DisplayHeroInfo>(DisplaySort));
            // Rebuilds the scroll view through the panel's DisplaySVInit method, looked up by
            // name.
            ClassPrivateTool.CallPrivateMethod(source, "DisplaySVInit");
        }
        static List<DisplayHeroInfo> FilterRank(List<DisplayHeroInfo> infoList, HeroFilterInfo filterInfo)
        {
            // Returns a new list and leaves infoList untouched.
            List<DisplayHeroInfo> filtered = new List<DisplayHeroInfo>();
            // Equal bounds of 0 mean no rank filter, and equal nonzero bounds keep one exact rank.
            // Different bounds keep the inclusive range: 2 and 4 keep ranks 2, 3 and 4, while a
            // minimum above the maximum keeps nothing.
            if (filterInfo.selectRankMin == filterInfo.selectRankMax)
            {
                if (filterInfo.selectRankMin != 0)
                {
                    filtered.AddRange(infoList.FindAll((p) =>
                    {
                        return p.unitDef.rank == filterInfo.selectRankMin;
                    }));
                }
                else
                {
                    filtered.AddRange(infoList);
                }
            }
            else
            {
                filtered.AddRange(infoList.FindAll((p) =>
                {
                    return p.unitDef.rank >= filterInfo.selectRankMin && p.unitDef.rank <= filterInfo.selectRankMax;
                }));
            }
            return filtered;
        }
        static int DisplaySort(DisplayHeroInfo x, DisplayHeroInfo y)
        {
            // A positive result places y before x, so higher values come first: x.rank 3 and
            // y.rank 5 return 1 and y leads. Ties fall through to quality and then unit id, and 0
            // is returned only when all three match.
            if (y.rank > x.rank)
            {
                return 1;
            }
            if (y.rank < x.rank)
            {
                return -1;
            }
            if (y.unitDef.quality > x.unitDef.quality)
            {
                return 1;
            }
            if (y.unitDef.quality < x.unitDef.quality)
            {
                return -1;
            }
            if (y.unitDef.id > x.unitDef.id)
            {
                return 1;
            }
            if (y.unitDef.id < x.unitDef.id)
            {
                return -1;
            }
            return 0;
        }

        [ReplaceFunction]
        static void DisplaySVInit(HeroListPanel source)
        {
            DisplayHeroSV displayHeroSV = ClassPrivateTool.GetPrivateField(source, "displayHeroSV") as DisplayHeroSV;
            List<DisplayHeroInfo> displaHeroInofList = ClassPrivateTool.GetPrivateField(source, "displaHeroInofList") as List<DisplayHeroInfo>;
            // Stays -1 for a null or empty list. Otherwise it becomes the index of the first hero
            // with a positive awardId that is not at its client limit and was ever active at its
            // rank, or 0 if none qualifies.
            var showIndex = -1;
            if (displaHeroInofList != null && displaHeroInofList.Count > 0)
            {
                for (int i = 0; i < displaHeroInofList.Count; i++)
                {
                    var info = displaHeroInofList[i];
                    if (info != null && info.unitDef != null && info.unitDef.awardId > 0 &&
                        !AwardManager.IsToLimitClient(info.unitDef.awardId) &&
                        HeroManager.IsEverActive(info.unitDef.id, info.unitDef.rank))
                    {
                        showIndex = i;
                        break;
                    }
                }
                if (showIndex < 0)
                {
                    showIndex = 0;
                }
            }
            // The scroll view is first initialized with no data and index -1, then with the real
            // list and the chosen index. The second call passes true for its last argument, where
            // the first passes false.
            displayHeroSV.Init(null, -1, false);
            displayHeroSV.Init(displaHeroInofList, showIndex, true);
        }
        [ReplaceFunction]
        static void OnDisable(HeroListPanel source)
        {
            // Runs the replaced OnDisable, then clears _panel so the handlers stop acting on this
            // panel.
            __Hotfix_OnDisable.Invoke(source);
            _panel = null;
            // Each handler is removed with -= using the same static method added in OnEnable.
            // Without this pairing, every re-enable would add another subscription and one click
            // would run the handler several times.
            Transform tempTransform = source.transform.Find("OnePutRankBtn");
            if (tempTransform != null)
            {
                UIEventListener.Get(tempTransform.gameObject).onClick -= OnRankClick;
            }
            tempTransform = source.transform.Find("OneGetBtn");
            if (tempTransform != null)
            {
                UIEventListener.Get(tempTransform.gameObject).onClick -= OnOneGetClick;
            }
            tempTransform = source.transform.Find("FetterButton");
            if (tempTransform != null)
            {
                UIEventListener.Get(tempTransform.gameObject).onClick -= OnFetterClick;
            }
        }
        [ReplaceFunction]
        static void OnEnable(HeroListPanel source)
        {
            __Hotfix_OnEnable.Invoke(source);
            // Set before subscribing, so a click after enabling finds the panel.
            _panel = source;
            Transform tempTransform = source.transform.Find("OnePutRankBtn");
            if (tempTransform != null)
            {
                UIEventListener.Get(tempTransform.gameObject).onClick += OnRankClick;
            }
            tempTransform = source.transform.Find("OneGetBtn");
            if (tempTransform != null)
            {
                UIEventListener.Get(tempTransform.gameObject).onClick += OnOneGetClick;
            }
            tempTransform = source.transform.Find("FetterButton");
            if (tempTransform != null)
            {
                UIEventListener.Get(tempTransform.gameObject).onClick += OnFetterClick;
                // The toggle is set from the stored fetter preference so that its state matches
                // the list on each enable.
                ToggleButton tg = tempTransform.GetComponent<ToggleButton>();
                if (tg != null)
                {
                    tg.selected = HotfixPlayerPrefsUtil.isHeroListShowFetter;
                }
            }
        }

        private static void OnFetterClick(GameObject go)
        {
            if (_panel == null)
            {
                return;
            }
            // Flips the stored preference, then refreshes the list by name; HeroListSVInit reads
            // the same flag to decide whether heroes with fetters are dropped. The toggle is
            // updated last to match.
            HotfixPlayerPrefsUtil.isHeroListShowFetter = !HotfixPlayerPrefsUtil.isHeroListShowFetter;
            ClassPrivateTool.CallPrivateMethod(_panel, "RefreshHeroList");
            Transform tempTransform = _panel.transform.Find("FetterButton");
            if (tempTransform != null)
            {
                ToggleButton tg = tempTransform.GetComponent<ToggleButton>();
                if (tg != null)
                {
                    tg.selected = HotfixPlayerPrefsUtil.isHeroListShowFetter;
                }
            }
        }

        private static void OnOneGetClick(GameObject go)
        {
            string nowStateMessage = null;
            // One variable takes all three out values, so only the returned bool decides the
            // branch. When it is true but GetSpObject returns null, nothing is requested and no
            // tip is shown.
            if (QuickButlerManager.IsCanOne(1, out nowStateMessage, out nowStateMessage, out nowStateMessage, false, true, true))
            {
                QuickButlerInfo info = QuickButlerManager.GetSpObject(1, true);
                if (info != null)
                {
                    QuickButlerManager.ReqQuickButler(new List<QuickButlerInfo>() { info }, null);
                }
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("暂无可领取奖励"));
            }
        }

        private static void OnRankClick(GameObject go)
        {
            // Init builds the handler's list. The quick rank module opens only when that list has
            // entries; otherwise a floating tip is shown.
            HeroSelectHandler handler = new HeroSelectHandler();
            handler.Init();
            if (handler.GetList != null && handler.GetList.Count > 0)
            {
                UIManager.ShowModule(HotfixUIModuleName.HeroQuickyRankPanel, handler);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("无满足升星条件的四星英雄"));
            }

        }
        [ReplaceFunction]
        static void OnTabChange(HeroListPanel panel, int index)
        {

            //切换tab前刷新筛选状态
            HeroFilterInfo _filterInfo = ClassPrivateTool.GetPrivateField(panel, "_filterInfo") as HeroFilterInfo;
            _filterInfo.RestSelect();
            // These fields are fetched by name. displayHeroSV, _heroListSV, _sort, _sortContainer,
            // _campTabBar, _limitLabel and _screeningButton are used without null checks, whereas
            // hotGroup, dragSprite and the button transforms are checked.
            HeroListSV _heroListSV = ClassPrivateTool.GetPrivateField(panel, "_heroListSV") as HeroListSV;
            DisplayHeroSV displayHeroSV = ClassPrivateTool.GetPrivateField(panel, "displayHeroSV") as DisplayHeroSV;
            GameObject _sort = ClassPrivateTool.GetPrivateField(panel, "_sort") as GameObject;
            GameObject _sortContainer = ClassPrivateTool.GetPrivateField(panel, "_sortContainer") as GameObject;
            TabBar _campTabBar = ClassPrivateTool.GetPrivateField(panel, "_campTabBar") as TabBar;
            UILabel _limitLabel = ClassPrivateTool.GetPrivateField(panel, "_limitLabel") as UILabel;
            GameObject _screeningButton = ClassPrivateTool.GetPrivateField(panel, "_screeningButton") as GameObject;
            Transform hotGroup = panel.transform.Find("HeroHotGroup");
            Transform dragSprite= panel.transform.Find("DragObject/Sprite (5)");

            // The HeroHot tab hides the list, display view, sort, filter and camp controls and all
            // three buttons, and shows only the hot group. The replaced OnTabChange is not invoked
            // on this path.
            if (index == HotfixHeroListFlag.HeroHot)
            {
                Transform tempTransform = panel.transform.Find("FetterButton");
                if (tempTransform != null)
                {
                    tempTransform.gameObject.SetActive(false);
                }
                _screeningButton.gameObject.SetActive(false);
                if (dragSprite!=null)
                {
                    dragSprite.gameObject.SetActive(false);
                }
                displayHeroSV.gameObject.SetActive(false);
                _sort.SetActive(false);
                _sortContainer.SetActive(false);
                _heroListSV.gameObject.SetActive(false);
                // The camp selection is set back to 0 before the camp bar is hidden.
                _campTabBar.SelectIndex = 0;
                _campTabBar.gameObject.SetActive(false);
                _limitLabel.gameObject.SetActive(false);

                //热点武将
                if (hotGroup != null)
                {
                    hotGroup.gameObject.SetActive(true);
                    // The HotfixItem comes from Awake. If its panel is not yet a HeroHotGroup, it
                    // is initialized by type name here, and Init(null) then runs on every visit to
                    // this tab.
                    HotfixItem hotfixItem = hotGroup.GetComponent<HotfixItem>();
                    HeroHotGroup hotPanel = hotfixItem.panel as HeroHotGroup;
                    if(hotPanel == null)
                    {
                        hotfixItem.InitWithHotfixName(typeof(HeroHotGroup).Name);
                        hotPanel = hotfixItem.panel as HeroHotGroup;
                    }
                    hotPanel.Init(null);
                }
                tempTransform = panel.transform.Find("OnePutRankBtn");
                if (tempTransform != null)
                {
                    tempTransform.gameObject.SetActive(false);
                }
                tempTransform = panel.transform.Find("OneGetBtn");
                if (tempTransform != null)
                {
                    tempTransform.gameObject.SetActive(false);
                }

            }
            else
            {
                // Other tabs restore the drag sprite, filter button and camp bar and hide the hot
                // group. They then set the buttons per tab before the replaced OnTabChange runs.
                if (dragSprite!=null)
                {
                    dragSprite.gameObject.SetActive(true);
                }
                _screeningButton.gameObject.SetActive(true);
                _campTabBar.gameObject.SetActive(true);

                if (hotGroup !=null)
                {
                    hotGroup.gameObject.SetActive(false);
                }

                // The List tab shows the fetter and one-put-rank buttons and hides one-get; any
                // other non-hot tab does the opposite.
                if(index == HeroListFlag.List)
                {
                    Transform tempTransform = panel.transform.Find("FetterButton");
                    if (tempTransform != null)
                    {
                        tempTransform.gameObject.SetActive(true);
                    }
                    tempTransform = panel.transform.Find("OnePutRankBtn");
                    if (tempTransform != null)
                    {
                        tempTransform.gameObject.SetActive(true);
                    }
                    tempTransform = panel.transform.Find("OneGetBtn");
                    if (tempTransform != null)
                    {
                        tempTransform.gameObject.SetActive(false);
                    }
                }
                else
                {
                    Transform tempTransform = panel.transform.Find("FetterButton");
                    if (tempTransform != null)
                    {
                        tempTransform.gameObject.SetActive(false);
                    }
                    tempTransform = panel.transform.Find("OnePutRankBtn");
                    if (tempTransform != null)
                    {
                        tempTransform.gameObject.SetActive(false);
                    }
                    tempTransform = panel.transform.Find("OneGetBtn");
                    if (tempTransform != null)
                    {
                        tempTransform.gameObject.SetActive(true);
                    }
                }
                __Hotfix_OnTabChange.Invoke(panel, index);
            }

           
        }
        [ReplaceFunction]
        static void OnFilterBtnClick(HeroListPanel source, GameObject go)
        {
            TabBar _tabBar = ClassPrivateTool.GetPrivateField(source, "_tabBar") as TabBar;
            HeroFilterInfo _filterInfo = ClassPrivateTool.GetPrivateField(source, "_filterInfo") as HeroFilterInfo;

            // The List tab offers job and rank filters with no preset rank list, and the Display
            // tab offers the same with ranks 1 to 5. Any other tab opens the filter panel with the
            // flags left as they were.
            if (_tabBar.SelectIndex == HeroListFlag.List)
            {
                _filterInfo.isShowCamp = false;
                _filterInfo.isShowJob = true;
                _filterInfo.isShowRank = true;
                _filterInfo.rankList = null;
            }
            else if (_tabBar.SelectIndex == HeroListFlag.Display)
            {
                _filterInfo.isShowCamp = false;
                _filterInfo.isShowJob = true;
                _filterInfo.isShowRank = true;
                _filterInfo.rankList = new List<byte>();
                // Adds ranks 1, 2, 3, 4 and 5 to the preset list.
                for (byte i = 1; i <= 5; i++)
                {
                    _filterInfo.rankList.Add(i);
                }
            }
            UIManager.ShowModule("HeroFilterPanel", _filterInfo);
        }
        [ReplaceFunction]
        static void HeroListSVInit(HeroListPanel source)
        {
            // With fetter display off, heroes with any fetter are removed from the panel's own
            // _heroStateList before the replaced method builds the view from it.
            if (!HotfixPlayerPrefsUtil.isHeroListShowFetter)
            {
                List<HeroInfo> _heroStateList = ClassPrivateTool.GetPrivateField(source, "_heroStateList") as List<HeroInfo>;
                _heroStateList.RemoveAll((p) =>
                {
                    return HotHeroInfo.GetHeroFetters(p) > 0;
                });
            }
            __Hotfix_HeroListSVInit.Invoke(source);
        }


        /// <summary>
        /// 英雄界面排序规则排序方法 等级、阶级、星级、阵营、HeroId
        /// </summary>
        public static void SortHeroList_Lv_Rank_Camp_Id_Uid(List<HeroInfo> list)
        {
            // Each hero is wrapped in a HotfixSortUtilInfo with five numeric keys.
            // HotfixSortUtil5(1) orders the wrappers, and the original list is cleared and
            // refilled in that order, so callers holding the list see the result.
            List<HotfixSortUtilInfo> sortList = new List<HotfixSortUtilInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                HotfixSortUtilInfo temp = new HotfixSortUtilInfo();
                HeroInfo info = list[i];
                temp.obj = info;
                // Keys are negated so that larger stats give smaller values. Level is weighted by
                // 10000 and rank subtracted: level 50 rank 3 gives -500003 and level 51 rank 1
                // gives -510001, so level dominates while rank stays below 10000.
                temp.parameter1 = -info.level * 10000;
                temp.parameter1 -= info.rank;
                // Heroes for which CheckInFetter is true start from 0, others from 100000, and
                // then quality is subtracted: quality 5 gives -5 in a fetter and 99995 outside
                // one.
                temp.parameter2 = (HotHeroManager.CheckInFetter(info) ? 0 : 1) * 100000;
                temp.parameter2 -= info.definition.quality;
                temp.parameter3 = -info.definition.camp;
                // Camp, unit id and uid follow as further negated keys, with the ids cast to long
                // before negation.
                temp.parameter4 = -(long)info.unitId;
                temp.parameter5 = -(long)info.uid;
                sortList.Add(temp);
            }
            sortList.HotfixSortUtil5(1);
            list.Clear();
            for (int i = 0; i < sortList.Count; i++)
            {
                list.Add(sortList[i].obj as HeroInfo);
            }
        }
        
        /// <summary>
        /// 英雄界面排序规则排序方法 阶级、等级、星级、阵营、HeroId
        /// </summary>
        public static void SortHeroList_Rank_Lv_Camp_Id_Uid(List<HeroInfo> list)
        {
            List<HotfixSortUtilInfo> sortList = new List<HotfixSortUtilInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                HotfixSortUtilInfo temp = new HotfixSortUtilInfo();
                HeroInfo info = list[i];
                temp.obj = info;
                // Same layout with the weights swapped: rank is weighted by 10000 and level
                // subtracted. For example, rank 4 level 60 gives -40060, so rank dominates while
                // level stays below 10000.
                temp.parameter1 = -info.level;
                temp.parameter1 -= info.rank * 10000;
                temp.parameter2 = (HotHeroManager.CheckInFetter(info) ? 0 : 1) * 100000;
                temp.parameter2 -= info.definition.quality;
                temp.parameter3 = -info.definition.camp;
                temp.parameter4 = -(long)info.unitId;
                temp.parameter5 = -(long)info.uid;
                sortList.Add(temp);
            }
            sortList.HotfixSortUtil5(1);
            list.Clear();
            for (int i = 0; i < sortList.Count; i++)
            {
                list.Add(sortList[i].obj as HeroInfo);
            }
        }
        
        public static void SortHeroList_Fight_Rank_Lv_Camp_Id_Uid(List<HeroInfo> list)
        {
            List<HotfixSortUtilInfo> sortList = new List<HotfixSortUtilInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                HotfixSortUtilInfo temp = new HotfixSortUtilInfo();
                HeroInfo info = list[i];
                temp.obj = info;
                // The first key is the private _sortPower read through the UnitInfo base type;
                // unlike the other keys, it is not negated.
                temp.parameter1 = (int)ClassPrivateTool.GetPrivateField(info, "_sortPower", typeof(UnitInfo));
                // Fetter flag, rank, level and quality share one key. In a fetter, rank 5, level
                // 80 and quality 4 give -500000 - 8000 - 4 = -508004; outside a fetter the same
                // hero gets 9491996.
                temp.parameter2 = (HotHeroManager.CheckInFetter(info) ? 0 : 1) * 10000000;
                temp.parameter2 -= info.rank * 100000;
                temp.parameter2 -= info.level * 100;
                temp.parameter2 -= info.definition.quality;
                temp.parameter3 = -info.definition.camp;
                temp.parameter4 = -(long)info.unitId;
                temp.parameter5 = -(long)info.uid;
                sortList.Add(temp);
            }
            sortList.HotfixSortUtil5(1);
            list.Clear();
            for (int i = 0; i < sortList.Count; i++)
            {
                list.Add(sortList[i].obj as HeroInfo);
            }
        }
        
        public static void SortHeroList_Favor_Rank_Lv_Camp_Id_Uid(List<HeroInfo> list)
        {
            List<HotfixSortUtilInfo> sortList = new List<HotfixSortUtilInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                HotfixSortUtilInfo temp = new HotfixSortUtilInfo();
                HeroInfo info = list[i];
                temp.obj = info;
                // The first key is the negated degreeExp; the second key is built as in the power
                // sort.
                temp.parameter1 = -info.degreeExp;
                temp.parameter2 = (HotHeroManager.CheckInFetter(info) ? 0 : 1) * 10000000;
                temp.parameter2 -= info.rank * 100000;
                temp.parameter2 -= info.level * 100;
                temp.parameter2 -= info.definition.quality;
                temp.parameter3 = -info.definition.camp;
                temp.parameter4 = -(long)info.unitId;
                temp.parameter5 = -(long)info.uid;
                sortList.Add(temp);
            }
            sortList.HotfixSortUtil5(1);
            list.Clear();
            for (int i = 0; i < sortList.Count; i++)
            {
                list.Add(sortList[i].obj as HeroInfo);
            }
        }
        public static void SortHeroList_Active(List<HeroInfo> list)
        {
            List<HotfixSortUtilInfo> sortList = new List<HotfixSortUtilInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                HotfixSortUtilInfo temp = new HotfixSortUtilInfo();
                HeroInfo info = list[i];
                temp.obj = info;
                // The first key is the negated level. parameter2 is lowered from its starting
                // value by advanced times 100000 plus rank.
                temp.parameter1 = -info.level;
                temp.parameter2-= info.advanced * 100000;
                temp.parameter2 -= info.rank;
                temp.parameter3 = (HotHeroManager.CheckInFetter(info) ? 0 : 1) * 10000000;
                temp.parameter3 = -info.definition.quality;
                temp.parameter4 = -(long)info.unitId;
                temp.parameter5 = -(long)info.uid;
                sortList.Add(temp);
            }
            sortList.HotfixSortUtil5(1);
            list.Clear();
            for (int i = 0; i < sortList.Count; i++)
            {
                list.Add(sortList[i].obj as HeroInfo);
            }
        }
        public static int HeroActiveSort(HeroInfo f, HeroInfo s)
        {
            // Chains comparisons in the order level, advanced, rank, fetters, rarity and unit id.
            // Each later one is consulted only while all earlier ones return 0.
            int temp = UnitSortUtil.SortLevelDown(f, s);
            if (temp == 0)
            {
                temp = UnitSortUtil.SortAdvancedDown(f, s);
            }
            if (temp == 0)
            {
                temp = UnitSortUtil.SortRankDown(f, s);
            }
            if (temp == 0)
            {
                temp = SortHeroFetter(f, s);
            }
            if (temp == 0)
            {
                temp = UnitSortUtil.SortRarityDown(f, s);
            }
            if (temp == 0)
            {
                temp = UnitSortUtil.SortUnitIdUp(f, s);
            }
            return temp;
        }
        public static int SortHeroFetter(HeroInfo f, HeroInfo s)
        {
            // Returns 1 when only f has fetters and -1 when only s has them, so a List.Sort using
            // this comparison places heroes without fetters first. It returns 0 when both or
            // neither have fetters.
            if (HotHeroInfo.GetHeroFetters(f) > 0 && HotHeroInfo.GetHeroFetters(s) <= 0)
            {
                return 1;
            }
            if (HotHeroInfo.GetHeroFetters(f) <= 0 && HotHeroInfo.GetHeroFetters(s) > 0)
            {
                return -1;
            }
            return 0;
        }
    }
}
