/*
 * Shows every formation whose feature is unlocked as a vertical list, with a tab strip that both
 * follows and drives the list's scroll position, and defines the per-mode handlers that supply
 * that list's data. Init asks each handler in LockFormationUtil.LockFormationHandler whether it is
 * open and gives the open ones consecutive indices, which pair each FormationShowInfo with its
 * tab. While the panel is enabled, Update runs every frame: it spends a pending scroll distance,
 * autoMove, and marks the tab of the topmost visible group label. A tab click only adds to
 * autoMove, so the scrolling is spread over later frames. Each handler reads heroes, pet and power
 * for its mode's formation ids, opens that mode's edit panel in save mode, and through LockTeam
 * reports which of its formations holds a given hero, or 0.
 */
using System;
using System.Collections.Generic;
using Qingame;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// Holds the formation list view, the tab view and the pending scroll distance that its
    /// per-frame Update consumes.
    /// </summary>
    class FormationManagePanel : Dalnoro.Hotfix.IGameHotFixPanelInterface
    {


        #region 控件自动生成

        PrefabMount _perfabMount;

        GameObject _fightWayTabItemItem;

        GameObject _formationShowItem;

        /// <summary>
        /// Finds prefab references and child components by fixed names and paths; it must run
        /// before the rest of Awake, which reads the two grids' cell sizes.
        /// </summary>
        private void GenAwake()
        {
            _perfabMount = transform.GetComponent<PrefabMount>();

            _fightWayTabItemItem = _perfabMount.GetGameObject("FightWayTabItemItem");

            _formationShowItem = _perfabMount.GetGameObject("FormationShowItem");

            _ScrollViewSv = transform.Find("_Scroll View").GetComponent<UIScrollView>();

            _ScrollViewGrid = transform.Find("_Scroll View/Grid").GetComponent<UIGrid>();

            _TabSv = transform.Find("_TabSv").GetComponent<UIScrollView>();

            _TabSvGrid = transform.Find("_TabSv/Grid").GetComponent<UIGrid>();
        }


        private UIScrollView _ScrollViewSv;

        private UIGrid _ScrollViewGrid;

        private UIScrollView _TabSv;

        private UIGrid _TabSvGrid;

        #endregion



        /* 变量定义区 */
        private FormationShowSv _formationSv;

        /// <summary>
        /// Generic loop view whose items are bound by type name to FightWayTabItemItem, which is
        /// why UpdateTab can cast each tab's panel to that type.
        /// </summary>
        private Dalnoro.App.UI.HotfixCurrencyLoopScrollView _tabSv;
        
        /// <summary>
        /// Rebuilt on every Init, with one entry per open handler in list order; OnClickTab walks
        /// it to sum the heights of the groups between two tabs.
        /// </summary>
        private List<FormationShowInfo> infos;

        /// <summary>
        /// Signed y distance still to be scrolled. OnClickTab adds to it and Update drains it at no
        /// more than 1000 units per second.
        /// </summary>
        public float autoMove = 0f;

        #region 分割线：-----------------Awake分割线-----------------

        public override void Awake()
        {
            maskClickClose = false;

            GenAwake();


            // The formation list is a vertical, single-column view sized from the grid's cell
            // width and height; Update and OnClickTab later use its scrollView and itemsList.
            _formationSv = _ScrollViewSv.transform.AddHotfixItemComponent<FormationShowSv>();
            _formationSv.ConfigScrollView(_formationShowItem, ArrangeDirection.VERTICAL, _ScrollViewGrid.cellWidth, _ScrollViewGrid.cellHeight, 0f, 1, true);


            _tabSv = _TabSv.transform.AddComponent<HotfixCurrencyLoopScrollView>();
            // The tab template gets a generic loop item, told by type name to host
            // FightWayTabItemItem, before the view is configured with that template.
            _fightWayTabItemItem.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(FightWayTabItemItem).Name;
            _tabSv.ConfigScrollView(_fightWayTabItemItem, ArrangeDirection.VERTICAL, _TabSvGrid.cellWidth, _TabSvGrid.cellHeight, 0f, 1, true);
        }

        #endregion
        #region 分割线：-----------------Init分割线-----------------

        /// <summary>
        /// Builds the info lists from the open handlers, closes the panel with a tip if none are
        /// open, fills both views and, when obj is an int fight way type, queues a scroll to the
        /// first open handler that claims it.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            // Cleared on each Init; OnDisable later calls LockFormationUtil.DispatchBack.
            LockFormationUtil.isOnBack = false;
            var list = LockFormationUtil.LockFormationHandler;
            // index counts only open handlers, so with handlers A (closed), B and C, B gets 0 and
            // C gets 1, and each tab's uid equals the index of its info.
            uint index = 0;
            var tabItemInfos = new List<HotfixCurrencyLoopBaseInfo>();
            infos = new List<FormationShowInfo>();

            for (int i = 0; i < list.Count; i++)
            {
                // Closed handlers get neither a list entry nor a tab, and they do not use up an
                // index.
                if (list[i].VerifyFuncOpen())
                {
                    var info = new FormationShowInfo(index);
                    info.formationInfoHandler = list[i];
                    info.OnClickTab = OnClickTab;

                    infos.Add(info);

                    var tabItemInfo = new HotfixCurrencyLoopBaseInfo();
                    tabItemInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    // The FormationShowInfo reaches its tab through this dictionary under the key
                    // "info", and the matching uid keeps tab and list entry paired.
                    tabItemInfo.hotfixExtendedDict["info"] = info;
                    tabItemInfo.uid = index;

                    tabItemInfos.Add(tabItemInfo);

                    index += 1;
                }
            }

            // With nothing to show, the panel shows a tip and hides itself, and neither view is
            // filled.
            if(infos.Count == 0)
            {
                UIManager.ShowFloatTips("当前没有可以管理的阵容");
                UIManager.HideModule(HotfixUIModuleName.FormationManagePanel);
                return;
            }

            _formationSv.Init(infos);
            _tabSv.Init(tabItemInfos);

            // Marks the first tab right away, without waiting for the first Update tick.
            UpdateTab();

            // The second loop repeats the first loop's counting, so index lands on the same value
            // that handler was given above. If no open handler claims the type, nothing is
            // clicked.
            if (obj is int)
            {
                index = 0;
                // obj is unboxed through Convert.ToInt32 and then cast to uint for
                // IsHandleThisWay.
                var description = Convert.ToInt32(obj);
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].VerifyFuncOpen())
                    {
                        if(list[i].IsHandleThisWay((uint)description))
                        {
                            // OnClickTab only queues the distance; the view moves during later
                            // Update ticks.
                            OnClickTab(index);
                            break;
                        }
                        index += 1;
                    }
                }
            }
        }



        public override void OnClose(GameObject button = null)
        {

        }

        #endregion

        #region 分割线：-----------------OnDestroy分割线-----------------

        public override void OnDestory()
        {
            // Removes the same per-frame callback that OnEnable registered.
            Tick.RemoveFrameInvoke(Update);
        }

        #endregion

        #region 分割线：-----------------OnDisable分割线-----------------

        /// <summary>
        /// Pairs with OnEnable. Every disable also calls LockFormationUtil.DispatchBack, after the
        /// per-frame Update is removed.
        /// </summary>
        public override void OnDisable()
        {
            Tick.RemoveFrameInvoke(Update);
            LockFormationUtil.DispatchBack();
        }

        #endregion
        #region 分割线：-----------------OnEnable分割线-----------------


        public override void OnEnable()
        {
            // The registration lasts until OnDisable or OnDestory removes it, so Update runs only
            // while the panel is enabled.
            Tick.AddFrameInvoke(Update);
        }

        #endregion

        #region 分割线：-----------------Start分割线-----------------

        public override void Start()
        {

        }

        private void Update()
        {
            if(autoMove != 0)
            {
                // The step takes autoMove's sign and at most 1000 * deltaTime in size. With
                // autoMove 300 and deltaTime 0.1 the step is 100, leaving 200. Once |autoMove|
                // fits within one step, the step equals autoMove exactly and autoMove reaches 0.
                var updateValue = Mathf.Sign(autoMove) * Mathf.Min(Mathf.Abs(autoMove), 1000f * Time.deltaTime);
                _formationSv.scrollView.MoveRelative(new Vector3(0, updateValue, 0));
                // Clamps the view back inside its bounds after each step. autoMove is still
                // reduced by the full step, so a queued move past the end of the list runs out
                // instead of pushing forever.
                _formationSv.scrollView.RestrictWithinBounds(true, false, true);

                autoMove -= updateValue;
            }
           
            // Runs every tick, whether or not autoMove changed anything, so dragging the list by
            // hand also moves the selected tab.
            UpdateTab();
        }

        /// <summary>
        /// Selects the tab whose dataIndex equals the smallest dataIndex among list rows with a
        /// visible fightWayLabel, which is the first group label on screen. Each row is read from
        /// column 0 of itemsList.
        /// </summary>
        public void UpdateTab()
        {
            // Guards calls made before Awake has created the list view.
            if(_formationSv == null)
            {
                Debug.LogError("tabItemList 为空");
                return;
            }
            var list = _formationSv.itemsList;
            if(list == null)
            {
                return;
            }

            // Stays int.MaxValue when no row shows a visible label.
            var index = int.MaxValue;
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i][0];

                // Rows with a missing item or label are logged with their position and skipped, so
                // one bad row does not stop the tab update.
                if(item == null)
                {
                    Debug.LogError("item 为空" + i);
                    continue;
                }

                if(item.fightWayLabel == null)
                {
                    Debug.LogError("item.fightWayLabel 为空" + i);
                    continue;
                }

                if (item.fightWayLabel.isVisible && item.dataIndex < index)
                {
                    index = item.dataIndex;
                }
            }

            var tabItemList = _tabSv.itemsList;
            if (tabItemList == null)
            {
                Debug.LogError("tabItemList 为空");
                return;
            }
            // Every tab is set on each pass, so the tab selected before is cleared in the same
            // loop.
            for (int i = 0; i < tabItemList.Count; i++)
            {
                (tabItemList[i][0].panel as FightWayTabItemItem).SetSelect(tabItemList[i][0].dataIndex == index);
            }
        }

        /// <summary>
        /// Works out the y distance from the topmost visible group to the clicked group by summing
        /// group heights, and queues it in autoMove.
        /// </summary>
        public void OnClickTab(uint dataIndex)
        {
            var needMove = 0;
            var curIndex = int.MaxValue;

            var list = _formationSv.itemsList;
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i][0];

                // Finds the reference group the same way UpdateTab does: the smallest dataIndex
                // among rows whose label is visible.
                if (item.fightWayLabel.isVisible && item.dataIndex < curIndex)
                {
                    curIndex = item.dataIndex;
                }
            }

            // With no visible label there is no reference group, so nothing is queued.
            if (curIndex == int.MaxValue)
            {
                return;
            }

            // A target below the current group sums groups in [curIndex, dataIndex). For example,
            // curIndex 1 and dataIndex 3, with group 1 having formationNumber 3 and group 2 having
            // 1, gives height2 + height1. A target above sums [dataIndex, curIndex) as a negative
            // value, and clicking the current group gives an empty range and 0.
            if(dataIndex > curIndex)
            {
                for (int i = 0; i < infos.Count; i++)
                {
                    if(infos[i].DataId() < dataIndex && infos[i].DataId() >= curIndex)
                    {
                        // Groups with formationNumber 3 use height2 and every other group uses
                        // height1.
                        needMove += infos[i].formationInfoHandler.formationNumber == 3 ? FormationShowItem.height2 : FormationShowItem.height1;
                    }
                }
            }
            else
            {
                for (int i = 0; i < infos.Count; i++)
                {
                    if (infos[i].DataId() >= dataIndex && infos[i].DataId() < curIndex)
                    {
                        needMove -= infos[i].formationInfoHandler.formationNumber == 3 ? FormationShowItem.height2 : FormationShowItem.height1;
                    }
                }
            }

            // The distance is added, not assigned, so a click during an ongoing scroll combines
            // with the distance not yet travelled.
            autoMove += needMove;
        }

        #endregion
    }
}


#region 分割线-----------------自定义扩展方法-----------------
namespace Dalnoro.Module
{
    /// <summary>
    /// Per-mode source of formation data for FormationManagePanel. Each subclass maps its
    /// fightWayType, and for some modes the index argument, onto formation ids. The panel also
    /// treats formationNumber 3 as the tall row height.
    /// </summary>
    public abstract class FormationManagePanelHandler
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string name;

        /// <summary>
        /// 阵容人数
        /// </summary>
        public int formationNumber;

        /// <summary>
        /// 玩法类型
        /// </summary>
        public int fightWayType;

        /// <summary>
        /// 获取所有上阵伙伴
        /// </summary>
        /// <returns></returns>
        public abstract List<App.Property.HeroInfo> GetHeros(int index = 0);

        /// <summary>
        /// 获取上阵精灵
        /// </summary>
        /// <returns></returns>
        public abstract App.PetNewInfo GetPet(int index = 0);

        /// <summary>
        /// 点击了保存
        /// </summary>
        /// <param name="callback"></param>
        public abstract void OnClickSave(Action<global::Dalnoro.App.Fight.FightParam> callback);

        /// <summary>
        /// 功能是否开启
        /// </summary>
        /// <returns></returns>
        public abstract bool VerifyFuncOpen();

        /// <summary>
        /// 聚灵阵战力
        /// </summary>
        /// <returns></returns>
        public abstract int GetFightPower(int index = 0);

        /// <summary>
        /// Returns the formation id, among those in team and owned by this handler, whose hero list
        /// contains uid. It returns 0 when none matches or the feature is not open.
        /// </summary>
        public abstract int LockTeam(uint uid, List<int> team);

        /// <summary>
        /// Tells whether a fight way type belongs to this handler; FormationManagePanel.Init uses
        /// it to choose the tab for an int argument.
        /// </summary>
        public abstract bool IsHandleThisWay(uint fightWayType);

    }


    /// <summary>
    /// 冠军竞技场
    /// </summary>
    public class ChampionArenaFormationManagePanelHandler : FormationManagePanelHandler
    {
        public App.Fight.FightParam fightParam;
        /// <summary>
        /// Cast from the constructor's uint argument. VerifyFuncOpen passes it to
        /// LevelOpenVerify.IsOpen.
        /// </summary>
        public FuncFixedId funcFixedId;

        public ChampionArenaFormationManagePanelHandler(string name, int formationNumber, int fightWayType, uint funcFixedId)
        {
            this.name = name;
            this.formationNumber = formationNumber;
            this.fightWayType = fightWayType;
            this.funcFixedId = (FuncFixedId)funcFixedId;
        }

        /// <summary>
        /// Claims any id listed in championHandler.formationIds, regardless of the fightWayType
        /// passed to the constructor.
        /// </summary>
        public override bool IsHandleThisWay(uint fightWayType)
        {
            for (int i = 0; i < global::Dalnoro.App.Arena.ArenaManager.championHandler.formationIds.Length; i++)
            {
                if(global::Dalnoro.App.Arena.ArenaManager.championHandler.formationIds[i] == fightWayType)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Tries formations 23, 24 and 25 in that order and returns the first one that team
        /// includes and that holds uid. For example, team [24, 25] with uid in both returns 24.
        /// </summary>
        public override int LockTeam(uint uid, List<int> team)
        {
            if(!VerifyFuncOpen())
            {
                return 0;
            }

            if (team.IndexOf(23) != -1)
            {
                var info = App.Fight.FightManager.formationHandler.GetFormation(23);
                if (info != null)
                {
                    if (info.list != null)
                    {
                        if (info.list.Find((p) => p.uid == uid) != null) { return 23; }
                    }
                }
            }
            if (team.IndexOf(24) != -1)
            {
                var info = App.Fight.FightManager.formationHandler.GetFormation(24);
                if (info != null)
                {
                    if (info.list != null)
                    {
                        if (info.list.Find((p) => p.uid == uid) != null) { return 24; }
                    }
                }
            }
            if (team.IndexOf(25) != -1)
            {
                var info = App.Fight.FightManager.formationHandler.GetFormation(25);
                if (info != null)
                {
                    if (info.list != null)
                    {
                        if (info.list.Find((p) => p.uid == uid) != null) { return 25; }
                    }
                }
            }
            return 0;
        }

        public override int GetFightPower(int index = 0)
        {
            // index selects an entry of championHandler.formationIds, and an index past its length
            // throws.
            return App.Fight.FightManager.formationHandler.GetFightPower(App.Arena.ArenaManager.championHandler.formationIds[index]);
        }

        public override List<App.Property.HeroInfo> GetHeros(int index = 0)
        {
            // Resolves each formation entry to a HeroInfo by uid, skipping uids the HeroManager
            // does not return. It writes the entry's cellIndex onto the returned HeroInfo so
            // callers can read slot positions.
            var info = App.Fight.FightManager.formationHandler.GetFormation(App.Arena.ArenaManager.championHandler.formationIds[index]);
            List<App.Property.HeroInfo> list = new List<App.Property.HeroInfo>();
            if (info != null)
            {
                if (info.list != null)
                {
                    for (int i = 0; i < info.list.Count; i++)
                    {
                        var fi = info.list[i];
                        var hero = App.Property.HeroManager.GetInfoByUid(fi.uid);
                        if (hero != null)
                        {
                            hero.cellIndex = fi.cellIndex;
                            list.Add(hero);
                        }
                    }
                }
            }
            return list;
        }

        public override global::Dalnoro.App.PetNewInfo GetPet(int index = 0)
        {
            var info = App.Fight.FightManager.formationHandler.GetFormation(App.Arena.ArenaManager.championHandler.formationIds[index]);
            if (info != null)
            {
                if (info.petList != null && info.petList.Count > 0)
                {
                    // Only the formation's first pet is looked up, and the method returns null
                    // when the formation or its pet list is empty.
                    return App.PetNewManager.GetPetInfoByUid(info.petList[0].uid);
                }
            }
            return null;
        }

        public override void OnClickSave(Action<global::Dalnoro.App.Fight.FightParam> callback)
        {
            // Opens the champion formation panel in save mode, with callback handed over as
            // goCallBack.
            UIManager.ShowModule(UIModuleName.ChampionArenaFormationPanel, new App.Fight.FightParam(fightWayType) { goCallBack = callback, isSaveMode = true });
        }

        public override bool VerifyFuncOpen()
        {
            return App.User.LevelOpenVerify.IsOpen(funcFixedId);
        }
    }


    /// <summary>
    /// 群英会试炼
    /// </summary>
    public class ArenaFormationManagePanelHandler : FormationManagePanelHandler
    {
        public App.Fight.FightParam fightParam;
        public FuncFixedId funcFixedId;
        /// <summary>
        /// Loaded from the server in GetHeros and only read in GetFightPower, so the power reflects
        /// the formation from the last GetHeros call.
        /// </summary>
        public App.Fight.FightSettingHandler settingHandler = new global::Dalnoro.App.Fight.FightSettingHandler();
        /// <summary>
        /// Reloaded from the server on every GetPet call.
        /// </summary>
        public App.Fight.PetFightSettingHandler petHandler = new App.Fight.PetFightSettingHandler();

        public ArenaFormationManagePanelHandler(string name, int formationNumber, int fightWayType, uint funcFixedId)
        {
            this.name = name;
            this.formationNumber = formationNumber;
            this.fightWayType = fightWayType;
            this.funcFixedId = (FuncFixedId)funcFixedId;
        }

        public override bool IsHandleThisWay(uint fightWayType)
        {
            // Claims only the exact fightWayType this handler was built with.
            return fightWayType == this.fightWayType;
        }

        public override int LockTeam(uint uid, List<int> team)
        {
            if (!VerifyFuncOpen())
            {
                return 0;
            }
            // Only this handler's own fightWayType is checked, and it is returned when its
            // formation holds uid.
            if (team.IndexOf(fightWayType) != -1)
            {
                var info = App.Fight.FightManager.formationHandler.GetFormation(fightWayType);
                if (info != null)
                {
                    if (info.list != null)
                    {
                        if (info.list.Find((p) => p.uid == uid) != null) { return fightWayType; }
                    }
                }
            }
            return 0;
        }

        public override List<App.Property.HeroInfo> GetHeros(int index = 0)
        {
            // index is ignored because this mode has a single formation; each call reloads the
            // formation before returning the hero list.
            settingHandler.LoadFromServer(new App.Fight.FightParam(fightWayType));
            return settingHandler.heroList;
        }

        /// <summary>
        /// 聚灵阵战力
        /// </summary>
        /// <returns></returns>
        public override int GetFightPower(int index = 0)
        {
            // Reads settingHandler without loading it, between CalPetPower and ResetPower for this
            // fightWayType; the two calls must stay paired in this order around GetAllFightPower.
            Dalnoro.App.Util.NewPetCalculateUtil.CalPetPower(fightWayType);
            var fightPower = settingHandler.GetAllFightPower();
            Dalnoro.App.Util.NewPetCalculateUtil.ResetPower(fightWayType);
            return fightPower;
        }

        /// <summary>
        /// 获取精灵
        /// </summary>
        /// <returns></returns>
        public override global::Dalnoro.App.PetNewInfo GetPet(int index = 0)
        {
            // Reloads pet settings for this fightWayType and returns the first pet, or null when
            // there is none.
            petHandler.LoadFromServer(new global::Dalnoro.App.Fight.FightParam(fightWayType));
            if (petHandler.petList != null && petHandler.petList.Count > 0)
            {
                return global::Dalnoro.App.PetNewManager.GetPetInfoByUid(petHandler.petList[0].uid);
            }
            return null;
        }

        public override void OnClickSave(Action<global::Dalnoro.App.Fight.FightParam> callback)
        {
            // Opens the generic setting panel by its string name in save mode.
            UIManager.ShowModule("FightSettingPanel2", new App.Fight.FightParam(fightWayType) { goCallBack = callback, isSaveMode = true });
        }

        public override bool VerifyFuncOpen()
        {
            return App.User.LevelOpenVerify.IsOpen(funcFixedId);
        }
    }


    /// <summary>
    /// Follows the same data flow as ArenaFormationManagePanelHandler, with one extra call before
    /// GetHeros loads its formation.
    /// </summary>
    public class NewTeamArenaFormationManagerPanelHandler : FormationManagePanelHandler
    {
        public App.Fight.FightParam fightParam;
        public FuncFixedId funcFixedId;

        public override bool IsHandleThisWay(uint fightWayType)
        {
            // Claims only the exact fightWayType this handler was built with.
            return fightWayType == this.fightWayType;
        }

        public override int LockTeam(uint uid, List<int> team)
        {
            if (!VerifyFuncOpen())
            {
                return 0;
            }
            // Only this handler's own fightWayType is checked.
            if (team.IndexOf(fightWayType) != -1)
            {
                var info = App.Fight.FightManager.formationHandler.GetFormation(fightWayType);
                if (info != null)
                {
                    if (info.list != null)
                    {
                        if (info.list.Find((p) => p.uid == uid) != null) { return fightWayType; }
                    }
                }
            }
            return 0;
        }

        public App.Fight.FightSettingHandler settingHandler = new global::Dalnoro.App.Fight.FightSettingHandler();

        public App.Fight.PetFightSettingHandler petHandler = new App.Fight.PetFightSettingHandler();

        public NewTeamArenaFormationManagerPanelHandler(string name, int formationNumber, int fightWayType, uint funcFixedId)
        {
            this.name = name;
            this.formationNumber = formationNumber;
            this.fightWayType = fightWayType;
            this.funcFixedId = (FuncFixedId)funcFixedId;
        }

        public override List<App.Property.HeroInfo> GetHeros(int index = 0)
        {
            // Runs before settingHandler loads the formation for this fightWayType.
            global::Dalnoro.App.Arena.HotfixArenaManager.newTeamArenaHandler.GetFormation();
            settingHandler.LoadFromServer(new App.Fight.FightParam(fightWayType));
            return settingHandler.heroList;
        }

        /// <summary>
        /// 聚灵阵战力
        /// </summary>
        /// <returns></returns>
        public override int GetFightPower(int index = 0)
        {
            // Reads settingHandler as last loaded by GetHeros, with the same paired CalPetPower
            // and ResetPower around it as in the arena handler.
            Dalnoro.App.Util.NewPetCalculateUtil.CalPetPower(fightWayType);
            var fightPower = settingHandler.GetAllFightPower();
            Dalnoro.App.Util.NewPetCalculateUtil.ResetPower(fightWayType);
            return fightPower;
        }

        /// <summary>
        /// 获取精灵
        /// </summary>
        /// <returns></returns>
        public override global::Dalnoro.App.PetNewInfo GetPet(int index = 0)
        {
            // Reloads pet settings on every call and returns the first pet, or null.
            petHandler.LoadFromServer(new global::Dalnoro.App.Fight.FightParam(fightWayType));
            if (petHandler.petList != null && petHandler.petList.Count > 0)
            {
                return global::Dalnoro.App.PetNewManager.GetPetInfoByUid(petHandler.petList[0].uid);
            }
            return null;
        }

        public override void OnClickSave(Action<global::Dalnoro.App.Fight.FightParam> callback)
        {
            UIManager.ShowModule("FightSettingPanel2", new App.Fight.FightParam(fightWayType) { goCallBack = callback, isSaveMode = true });
        }

        public override bool VerifyFuncOpen()
        {
            return App.User.LevelOpenVerify.IsOpen(funcFixedId);
        }
    }

    /// <summary>
    /// 冠军赛
    /// </summary>
    public class TopArena3FormationManagerPanelHandler : FormationManagePanelHandler
    {
        public App.Fight.FightParam fightParam;

        public FuncFixedId funcFixedId;

        public TopArena3FormationManagerPanelHandler(string name, int formationNumber, int fightWayType, uint funcFixedId)
        {
            this.name = name;
            this.formationNumber = formationNumber;
            this.fightWayType = fightWayType;
            this.funcFixedId = (FuncFixedId)funcFixedId;
        }

        public override bool IsHandleThisWay(uint fightWayType)
        {
            // Claims 37, 38 and 39, whatever fightWayType the handler was built with.
            var ids = new int[] { 37, 38, 39 };
            for (int i = 0; i < ids.Length; i++)
            {
                if(ids[i] == fightWayType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tries ids 37 to 39 in order, among those that team includes. A hero is reported only
        /// while topArenaHandler.IsLockFormation() is true, and the first formation holding uid
        /// wins.
        /// </summary>
        public override int LockTeam(uint uid, List<int> team)
        {
            if (!VerifyFuncOpen())
            {
                return 0;
            }
            var ids = new int[] { 37, 38, 39 };
            for (int i = 0; i < ids.Length; i++)
            {
                if(team.IndexOf(ids[i]) != -1)
                {
                    if (App.Arena.HotfixArenaManager.topArenaHandler.IsLockFormation())
                    {
                        var info = App.Fight.FightManager.formationHandler.GetFormation(ids[i]);
                        if (info != null)
                        {
                            if (info.list != null)
                            {
                                if (info.list.Find((p) => p.uid == uid) != null) { return ids[i]; }
                            }
                        }
                    }
                }
            }

            return 0;
        }

        public override List<App.Property.HeroInfo> GetHeros(int index = 0)
        {
            // The formation id is fightWayType + index, for example 37 + 2 = 39 for a handler
            // built with 37.
            var info = App.Fight.FightManager.formationHandler.GetFormation(fightWayType + index);
            List<App.Property.HeroInfo> list = new List<App.Property.HeroInfo>();
            if (info != null)
            {
                if (info.list != null)
                {
                    for (int i = 0; i < info.list.Count; i++)
                    {
                        var fi = info.list[i];
                        var hero = App.Property.HeroManager.GetInfoByUid(fi.uid);
                        if (hero != null)
                        {
                            hero.cellIndex = fi.cellIndex;
                            list.Add(hero);
                        }
                    }
                }
            }
            return list;
        }

        public override int GetFightPower(int index = 0)
        {
            // Uses the same fightWayType + index id as GetHeros, so both read the same formation.
            return App.Fight.FightManager.formationHandler.GetFightPower(fightWayType + index);
        }

        public override global::Dalnoro.App.PetNewInfo GetPet(int index = 0)
        {
            // Returns the first pet of formation fightWayType + index, or null.
            var info = App.Fight.FightManager.formationHandler.GetFormation(fightWayType + index);
            if (info != null)
            {
                if (info.petList != null && info.petList.Count > 0)
                {
                    return App.PetNewManager.GetPetInfoByUid(info.petList[0].uid);
                }
            }
            return null;
        }

        public override void OnClickSave(Action<global::Dalnoro.App.Fight.FightParam> callback)
        {
            // Opens the top arena formation panel in save mode, with callback handed over as
            // goCallBack.
            UIManager.ShowModule(HotfixUIModuleName.TopArenaFormationPanel, new App.Fight.FightParam(fightWayType) { goCallBack = callback, isSaveMode = true });
        }

        public override bool VerifyFuncOpen()
        {
            return App.User.LevelOpenVerify.IsOpen(funcFixedId);
        }
    }


    /// <summary>
    /// 神界试炼
    /// </summary>
    public class FairFormationManagerPanelHandler : FormationManagePanelHandler
    {
        public App.Fight.FightParam fightParam;

        public FuncFixedId funcFixedId;
        public App.Fight.FightSettingHandler settingHandler = new global::Dalnoro.App.Fight.FightSettingHandler();
        public App.Fight.PetFightSettingHandler petHandler = new App.Fight.PetFightSettingHandler();

        public FairFormationManagerPanelHandler(string name, int formationNumber, int fightWayType, uint funcFixedId)
        {
            this.name = name;
            this.formationNumber = formationNumber;
            this.fightWayType = fightWayType;
            this.funcFixedId = (FuncFixedId)funcFixedId;
        }

        /// <summary>
        /// Reads formation and heroes from FairArenaManager rather than FightManager and
        /// HeroManager. Entries with uid 0 are skipped, and each found hero gets the entry's
        /// cellIndex.
        /// </summary>
        public override List<App.Property.HeroInfo> GetHeros(int index = 0)
        {
            List<App.Property.HeroInfo> list = new List<App.Property.HeroInfo>();
            var info = App.FairArena.FairArenaManager.GetFormation(fightWayType + index);
            if (info != null)
            {
                if (info != null)
                {
                    if (info.list != null)
                    {
                        for (int i = 0; i < info.list.Count; i++)
                        {
                            var p = info.list[i];
                            var pid = p.uid;
                            if (pid != 0)
                            {
                                var hero = App.FairArena.FairArenaManager.GetHeroInfoByUid(pid);
                                if (hero != null)
                                {
                                    list.Add(hero);
                                    hero.cellIndex = p.cellIndex;
                                }
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 聚灵阵战力
        /// </summary>
        /// <returns></returns>
        public override int GetFightPower(int index = 0)
        {
            List<App.Property.HeroInfo> list;
            // The manager's result is cast to int, and the hero list it returns through out is not
            // used.
            return (int)App.FairArena.FairArenaManager.GetFightPower(App.FairArena.FairArenaManager.GetFormation(fightWayType + index), out list);
        }

        /// <summary>
        /// 获取精灵
        /// </summary>
        /// <returns></returns>
        public override App.PetNewInfo GetPet(int index = 0)
        {
            // Loads pets for fightWayType + index, but resolves the first one through
            // FairArenaManager rather than PetNewManager.
            petHandler.LoadFromServer(new App.Fight.FightParam(fightWayType + index));
            if (petHandler.petList != null && petHandler.petList.Count > 0)
            {
                return App.FairArena.FairArenaManager.GetPetInfoByUid(petHandler.petList[0].uid);
            }
            return null;
        }

        public override void OnClickSave(Action<global::Dalnoro.App.Fight.FightParam> callback)
        {
            UIManager.ShowModule("FightSettingPanel2", new App.Fight.FightParam(fightWayType) { goCallBack = callback, isSaveMode = true });
        }

        public override bool VerifyFuncOpen()
        {
            // Open only when both the level unlock and FairArenaManager.IsOpen(false) pass;
            // otherwise Init gives this handler no tab.
            return App.User.LevelOpenVerify.IsOpen(funcFixedId) && App.FairArena.FairArenaManager.IsOpen(false);
        }

        public override int LockTeam(uint uid, List<int> team)
        {
            // Always 0, so this handler never reports a hero as locked.
            return 0;
        }

        public override bool IsHandleThisWay(uint fightWayType)
        {
            // Claims only the exact fightWayType this handler was built with.
            return fightWayType == this.fightWayType;
        }
    }



    /// <summary>
    /// 神界试炼3支队伍
    /// </summary>
    public class FairFormation3ManagerPanelHandler : FormationManagePanelHandler
    {
        public App.Fight.FightParam fightParam;

        public FuncFixedId funcFixedId;

        public FairFormation3ManagerPanelHandler(string name, int formationNumber, int fightWayType, uint funcFixedId)
        {
            this.name = name;
            this.formationNumber = formationNumber;
            this.fightWayType = fightWayType;
            this.funcFixedId = (FuncFixedId)funcFixedId;
        }

        public override List<App.Property.HeroInfo> GetHeros(int index = 0)
        {
            List<App.Property.HeroInfo> list = new List<App.Property.HeroInfo>();
            // Heroes come from formation fightWayType + index, with uid 0 entries skipped and
            // cellIndex copied onto each found hero.
            var info = App.FairArena.FairArenaManager.GetFormation(fightWayType + index);
            if (info != null)
            {
                if (info != null)
                {
                    if (info.list != null)
                    {
                        for (int i = 0; i < info.list.Count; i++)
                        {
                            var p = info.list[i];
                            var pid = p.uid;
                            if (pid != 0)
                            {
                                var hero = App.FairArena.FairArenaManager.GetHeroInfoByUid(pid);
                                if (hero != null)
                                {
                                    list.Add(hero);
                                    hero.cellIndex = p.cellIndex;
                                }
                            }
                        }
                    }
                }
            }
            return list;
        }

        public override int GetFightPower(int index = 0)
        {
            List<App.Property.HeroInfo> list;
            // The result is cast to int for formation fightWayType + index, and the out hero list
            // is not used.
            return (int)App.FairArena.FairArenaManager.GetFightPower(App.FairArena.FairArenaManager.GetFormation(fightWayType + index), out list);
        }

        public override App.PetNewInfo GetPet(int index = 0)
        {
            // Returns the first pet entry with a non-zero uid in formation fightWayType + index,
            // looked up through FairArenaManager.
            var info = App.FairArena.FairArenaManager.GetFormation(fightWayType + index);
            if (info != null)
            {
                for (int i = 0; i < info.petList.Count; i++)
                {
                    var p = info.petList[i];
                    var pid = p.uid;
                    if (pid != 0)
                    {
                        return App.FairArena.FairArenaManager.GetPetInfoByUid(pid);
                    }
                }
            }
            return null;
        }

        public override void OnClickSave(Action<global::Dalnoro.App.Fight.FightParam> callback)
        {
            // Also passes FairArenaManager.sceneDef to the formation panel, along with save mode
            // and the callback.
            UIManager.ShowModule(HotfixUIModuleName.FairArenaFormationPanel, new App.Fight.FightParam(fightWayType) { sceneDef = App.FairArena.FairArenaManager.sceneDef, isSaveMode = true, goCallBack = callback });
        }

        public override bool VerifyFuncOpen()
        {
            // Requires both the level unlock and FairArenaManager.IsOpen(false).
            return App.User.LevelOpenVerify.IsOpen(funcFixedId) && App.FairArena.FairArenaManager.IsOpen(false);
        }

        public override int LockTeam(uint uid, List<int> team)
        {
            // Always 0, so this handler never reports a hero as locked.
            return 0;
        }

        /// <summary>
        /// Accepts formationNumber consecutive ids starting at fightWayType. For example,
        /// fightWayType 10 with formationNumber 3 accepts 10, 11 and 12, and formationNumber 0
        /// accepts none.
        /// </summary>
        public override bool IsHandleThisWay(uint fightWayType)
        {
            for (int i = 0; i < formationNumber; i++)
            {
                if(fightWayType == this.fightWayType + i)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
#endregion 分割线
