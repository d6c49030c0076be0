/*
 * Replaces MainScenePanel's Awake, OnEnable, OnDisable and Init with static versions that invoke
 * the stored wxb.Hotfix hooks and then adjust the panel's function items and background objects.
 * OnEnable records the panel in _source and subscribes handlers to the arena, snow/sand,
 * other-world, deadly-train and hero-path manager events. OnDisable clears _source and removes
 * those handlers again. Every handler reads the panel's private _itemList by reflection and does
 * nothing once _source is null. RefreshFair and RefreshSnow are the shared steps that show or hide
 * items and background objects, used by both Init and the event handlers.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using wxb;
using Dalnoro.App;
using Dalnoro.App.FairArena;
using Dalnoro.App.Fight;
using Dalnoro.App.Friends;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.SnowZone;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(MainScenePanel))]
    [AutoInitAndRelease]
    class HotMainScenePanel
    {
        /// <summary>
        /// Panel that is currently enabled. OnEnable sets it and OnDisable clears it, so manager
        /// events that arrive while the panel is disabled are ignored.
        /// </summary>
        private static MainScenePanel _source;
        /// <summary>
        /// Time.time of the last deadly-train info request. It starts at 0, so the first request
        /// can only go out once more than 10 seconds of play time have passed.
        /// </summary>
        private static float timeDeadlyTrain;
        /// <summary>
        /// Time.time of the last hero-path request. Both branches in OnEnable share it, so a
        /// request from either branch delays the other.
        /// </summary>
        private static float timeHeroPath;
        private static float timeHFairAren;
        /// <summary>
        /// Hooks that the matching replacement methods invoke with the same arguments.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_Init;
        #region override

        [ReplaceFunction]
        protected static void Awake(MainScenePanel panel)
        {
            // All children of the three containers are deactivated before the hook runs. The Cat
            // child of forward is reactivated below only when both the Mao background and the Cat
            // object exist.
            NGUITools.SetActiveChildren(panel.transform.Find("Container/forward").gameObject, false);
            NGUITools.SetActiveChildren(panel.transform.Find("Container/center").gameObject, false);
            NGUITools.SetActiveChildren(panel.transform.Find("Container/back").gameObject, false);
            __Hotfix_Awake.Invoke(panel);
            // The cat item is set up only when Bg/forward/Mao exists, and that transform is handed
            // to MainSceneCat.SetAnim.
            Transform eid = panel.transform.Find("Bg/forward/Mao");
            if (eid != null)
            {
                Transform father = panel.transform.Find("Container/forward/Cat");
                if (father != null)
                {
                    father.gameObject.SetActive(true);
                    // The HotfixItem must be initialised with the MainSceneCat type name before
                    // item.panel can be cast to MainSceneCat.
                    var item = father.AddComponent<HotfixItem>();
                    item.InitWithHotfixName(typeof(MainSceneCat).Name);
                    (item.panel as MainSceneCat).SetAnim(eid);
                }
            }
        }

        [ReplaceFunction]
        static void OnEnable(MainScenePanel source)
        {
            // The hook runs first, then the handlers are subscribed. OnInitSnowInfoBack serves the
            // snow init, the sand init and the snow/sand mode switch.
            __Hotfix_OnEnable.Invoke(source);
           
            FairArenaManager.OnInitInfoBack += OnInitInfoBack;
            SnowZoneManager.OnInitBack += OnInitSnowInfoBack;
            SandGreenManager.OnInitBack += OnInitSnowInfoBack;
            SnowZoneManager.OnChangeSnowOrSand += OnInitSnowInfoBack;
            OtherWorldManager.OnInitBack += OnInitBack;
            OtherWorldManager.OnRefresh += OnOtherWorldRefresh;
            // _source is set before any request is sent, so handlers fired by these requests can
            // find the panel.
            _source = source;
            // Any exception from the request checks is swallowed so that OnEnable completes; the
            // subscriptions above are already in place by then.
            try
            {
                // Deadly-train info is requested only when the function is open, no start time is
                // known yet (still DateTime.MinValue) and more than 10 seconds have passed since
                // the last request. For example, after a request at 12, enabling at Time.time 25
                // sends again, but enabling at 20 does not.
                if (LevelOpenVerify.IsOpen(FuncFixedId.DeadlyTrain, false) && Dalnoro.App.DeadlyTrain.DeadlyTrainManager.startTime == DateTime.MinValue && UnityEngine.Time.time - timeDeadlyTrain > 10)
                {
                    timeDeadlyTrain = UnityEngine.Time.time;
                    // The handler is attached only when a request is sent, while OnDisable always
                    // detaches it.
                    Dalnoro.App.DeadlyTrain.DeadlyTrainManager.OnGetDeadlyTrainInfoEvent += OnGetDeadlyTrainInfoEvent;
                    Dalnoro.App.DeadlyTrain.DeadlyTrainManager.ReqDeadlyTrainInfo();
                    Debug.Log("DeadlyTrainManager.ReqDeadlyTrainInfo()--------");
                }
                // Without the PVE config, the HeroPathManager flow is used. Its info event is
                // subscribed on every enable, and a request needs formation 14 to exist and
                // startTime to be 0.
                if (!App.HeroPathPVE.HeroPathPVEManager.HeroPathPVEConfigOpen())
                {
                    HeroPathManager.OnRequestInfo += OnRequestInfo;
                    if (LevelOpenVerify.IsOpen(FuncFixedId.HeroEscapePath, false) && FightManager.formationHandler.HasFormation(14) && HeroPathManager.startTime == 0 && UnityEngine.Time.time - timeHeroPath > 10)
                    {
                        timeHeroPath = UnityEngine.Time.time;
                        HeroPathManager.RequestInfo();
                        Debug.Log("HeroPathManager.RequestInfo()--------");
                    }
                }
                else
                {
                    // With the PVE config, HeroPathPVEManager.OnInit drives the same refresh
                    // handler, and re-initialisation is throttled to once per 100 seconds instead
                    // of 10.
                    App.HeroPathPVE.HeroPathPVEManager.OnInit += OnRequestInfo;
                    if (LevelOpenVerify.IsOpen(FuncFixedId.NewHeroEscapePath, false) && App.HeroPathPVE.HeroPathPVEManager._startTime == DateTime.MinValue && UnityEngine.Time.time - timeHeroPath > 100)
                    {
                        timeHeroPath = UnityEngine.Time.time;
                        App.HeroPathPVE.HeroPathPVEManager.Init();
                        Debug.Log("HeroPathPVEManager.RequestInfo()--------");
                    }
                }
            }
            catch
            {
            }
           
        }

        /// <summary>
        /// Handles OtherWorldManager.OnInitBack by running RefreshFair again on every function
        /// item.
        /// </summary>
        static void OnInitBack()
        {
            if (_source != null)
            {
                List<MainSceneFuncItem> _itemList = _source.GetPrivateField("_itemList") as List<MainSceneFuncItem>;
                for (int ixb = 0; ixb < _itemList.Count; ixb++)
                {
                    MainSceneFuncItem item = _itemList[ixb];
                    RefreshFair(_source, item);
                }
            }
        }

        /// <summary>
        /// Refreshes the timer of the item whose id is TableIDConsts.TableID_3 by calling its
        /// private SetTime with that id. Both hero-path events use this handler, and its errors are
        /// swallowed.
        /// </summary>
        static void OnRequestInfo()
        {
            try
            {
                if (_source != null)
                {
                    List<MainSceneFuncItem> _itemList = _source.GetPrivateField("_itemList") as List<MainSceneFuncItem>;
                    for (int ixb = 0; ixb < _itemList.Count; ixb++)
                    {
                        if (_itemList[ixb].id == TableIDConsts.TableID_3)
                        {
                            _itemList[ixb].CallPrivateMethod("SetTime", _itemList[ixb].id);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Works like OnRequestInfo, but for the item whose id is TableIDConsts.TableID_4, once
        /// deadly-train info arrives.
        /// </summary>
        static void OnGetDeadlyTrainInfoEvent()
        {
            try
            {
                if (_source != null)
                {
                    List<MainSceneFuncItem> _itemList = _source.GetPrivateField("_itemList") as List<MainSceneFuncItem>;
                    for (int ixb = 0; ixb < _itemList.Count; ixb++)
                    {
                        if (_itemList[ixb].id == TableIDConsts.TableID_4)
                        {
                            _itemList[ixb].CallPrivateMethod("SetTime", _itemList[ixb].id);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        [ReplaceFunction]
        static void OnDisable(MainScenePanel source)
        {
            // _source is cleared before the hook runs, so handlers fired during disable skip the
            // panel.
            _source = null;
            __Hotfix_OnDisable.Invoke(source);
            // Every handler that OnEnable may have added is unsubscribed here. Removing a delegate
            // that was never added leaves a C# event unchanged.
            Dalnoro.App.DeadlyTrain.DeadlyTrainManager.OnGetDeadlyTrainInfoEvent -= OnGetDeadlyTrainInfoEvent;
            HeroPathManager.OnRequestInfo -= OnRequestInfo;
            App.HeroPathPVE.HeroPathPVEManager.OnInit -= OnRequestInfo;
            FairArenaManager.OnInitInfoBack -= OnInitInfoBack;
            SnowZoneManager.OnInitBack -= OnInitSnowInfoBack;
            SnowZoneManager.OnChangeSnowOrSand -= OnInitSnowInfoBack;
            SandGreenManager.OnInitBack -= OnInitSnowInfoBack;
            OtherWorldManager.OnInitBack -= OnInitBack;
            OtherWorldManager.OnRefresh -= OnOtherWorldRefresh;
        }

        /// <summary>
        /// Handles OtherWorldManager.OnRefresh in the same way as OnInitBack.
        /// </summary>
        static void OnOtherWorldRefresh()
        {
            if (_source != null)
            {
                List<MainSceneFuncItem> _itemList = _source.GetPrivateField("_itemList") as List<MainSceneFuncItem>;
                for (int ixb = 0; ixb < _itemList.Count; ixb++)
                {
                    MainSceneFuncItem item = _itemList[ixb];
                    RefreshFair(_source, item);
                }
            }
        }

        /// <summary>
        /// Handles FairArenaManager.OnInitInfoBack by running RefreshFair again on each item.
        /// </summary>
        static void OnInitInfoBack()
        {
            if (_source != null)
            {
                List<MainSceneFuncItem> _itemList = _source.GetPrivateField("_itemList") as List<MainSceneFuncItem>;
                for (int ixb = 0; ixb < _itemList.Count; ixb++)
                {
                    MainSceneFuncItem item = _itemList[ixb];
                    RefreshFair(_source, item);
                }
            }
        }

        /// <summary>
        /// Each item first updates its own snow/sand display, then the background is switched
        /// between the snow and sand objects.
        /// </summary>
        static void OnInitSnowInfoBack()
        {
            if (_source != null)
            {
                List<MainSceneFuncItem> _itemList = (List<MainSceneFuncItem>)_source.GetPrivateField("_itemList");
                for (int i = 0; i < _itemList.Count; i++)
                {
                    HotMainSceneFuncItem.RefreshSnowShow(_itemList[i]);
                }
                RefreshSnow(_source);
            }
        }

        /// <summary>
        /// Child 1 of the SnowZone background is shown when the mode byte equals ModeType_Snow, and
        /// child 2 when it equals ModeType_Sand. Any other value hides both, and a missing child is
        /// skipped.
        /// </summary>
        private static void RefreshSnow(MainScenePanel source)
        {
            byte value = SnowZoneManager.GetSnowOrSand();
            Transform tfm = source.transform.Find("Bg/back/GameObject/SnowZone/1");
            if (tfm != null)
                tfm.gameObject.SetActive(value == SnowZonePanel.ModeType_Snow);

            tfm = source.transform.Find("Bg/back/GameObject/SnowZone/2");
            if (tfm != null)
                tfm.gameObject.SetActive(value == SnowZonePanel.ModeType_Sand);
        }

        [ReplaceFunction]
        public static void Init(MainScenePanel source, object obj = null, bool isResume = false)
        {
            // After the hook, each item is re-initialised with its own private _def. Then the
            // visibility of the fair-arena and other-world items is applied and the snow/sand
            // background is set.
            __Hotfix_Init.Invoke(source, obj, isResume);
            List<MainSceneFuncItem> _itemList = (List<MainSceneFuncItem>)source.GetPrivateField("_itemList");
            for (int j = 0; j < _itemList.Count; j++)
            {
                var item = _itemList[j];
                item.Init(item.GetPrivateField("_def") as TrialPanelDefinition);
                RefreshFair(source, item);
                RefreshHeroLegend(source, item);
            }

            RefreshSnow(source);
        }

        /// <summary>
        /// Only items with ids TableID_31 and TableID_36 are changed. Each of them, together with
        /// its matching background object if found, is shown when its manager reports it open and
        /// hidden otherwise.
        /// </summary>
        private static void RefreshFair(MainScenePanel source, MainSceneFuncItem item)
        {
            if (item.id == TableIDConsts.TableID_31)
            {
                Transform go = source.transform.Find("Bg/back/GameObject/FairArena");
                if (FairArenaManager.IsOpenTime(false))
                {
                    item.gameObject.SetActive(true);
                    if (go != null)
                        go.gameObject.SetActive(true);
                }
                else
                {
                    item.gameObject.SetActive(false);
                    if (go != null)
                        go.gameObject.SetActive(false);
                }
            }
            else if (item.id == TableIDConsts.TableID_36)
            {
                Transform go = source.transform.Find("Bg/back/GameObject/OtherWorld");
                if (OtherWorldManager.IsOpen(false))
                {
                    // activeSelf is read before activating, so HotInit runs only when the item
                    // goes from hidden to shown and not on every refresh.
                    bool isOpen = item.gameObject.activeSelf;
                    item.gameObject.SetActive(true);
                    if (go != null)
                        go.gameObject.SetActive(true);
                    if (!isOpen)
                    {
                        HotMainSceneFuncItem.HotInit(item);//防止未开启时已初始化系统,功能开启情况
                    }
                }
                else
                {
                    item.gameObject.SetActive(false);
                    if (go != null)
                        go.gameObject.SetActive(false);
                }
            }
        }

        private static void RefreshHeroLegend(MainScenePanel source, MainSceneFuncItem item)
        {
        }
        #endregion
    }
}
