/*
 * Takes over methods of FightSettingPanel2, the pre-fight formation panel, to give certain fight
 * types their own hero lists, ordering, fight-power sums and button states. Awake and OnEnable
 * keep the live panel in the static _panel. Awake also attaches the FightSettingPanel2Ex extension
 * kept in _extend, which GetFightHeroList, HeroSort and Init read, so Awake must run before them.
 * While the panel is enabled it listens to formation, immortal-array and pet save events and
 * recomputes fight power on each one. OnDisable removes those handlers and raises
 * OnFightSettingPanel2Close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Faeries;
using Dalnoro.App.Fight;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Mount;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightSettingPanel2))]
    class HotFightSettingPanel2
    {
        /// <summary>
        /// Raised at the end of every OnDisable of the panel. Subscribers stay attached after it
        /// fires.
        /// </summary>
        public static Action OnFightSettingPanel2Close;

        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_Init;
        /// <summary>
        /// Live panel used by the event callbacks. It is set in Awake and OnEnable and cleared in
        /// OnDisable, so events arriving later do nothing.
        /// </summary>
        private static FightSettingPanel2 _panel;
        /// <summary>
        /// Extension component whose _listTabBar chooses which hero-legend list is shown. It stays
        /// null until Awake runs.
        /// </summary>
        public static FightSettingPanel2Ex _extend;
        private static wxb.Hotfix __Hotfix_HeroSet;
        private static wxb.Hotfix __Hotfix_HeroSort;
        private static wxb.Hotfix __Hotfix_UpdateFightPower;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_OnSaveButtonClick;
        private static wxb.Hotfix __Hotfix_SetAutoFightBtnState;
        private static wxb.Hotfix __Hotfix_HeroSubPanel_OnDragModelOut;

        [wxb.ReplaceFunction]
        public static void Awake(FightSettingPanel2 source)
        {
            _panel = source;
            __Hotfix_Awake.Invoke(source);
            var _campTabBar = ClassPrivateTool.GetPrivateField(source, "_campTabBar") as TabBar;
            // The tab bar's TabBarAnimation is destroyed and the first camp tab is selected, so
            // the panel always opens on tab 0.
            UnityEngine.Object.Destroy(_campTabBar.GetComponent<Dalnoro.App.UI.TabBarAnimation>());
            _campTabBar.SelectIndex = 0;

            //初始化速度扩展
            _extend = HotfixUIUtil.GetOrAddHotfixItemComponent<FightSettingPanel2Ex>(source.transform.Find("Extend"));
            // Points the extension back at this panel so it can reach the panel later.
            _extend.sourcePanel = source;
        }

        [wxb.ReplaceFunction]
        static List<App.Property.HeroInfo> GetFightHeroList(FightSettingPanel2 source, FightParam p)
        {
            // No replaced method is called here. Each fight type picks its own list source, and
            // any type not matched falls through to the general can-fight list.
            if (p.fightWayType == FightConst.SNOW_ZONE_LUOSHA)
            {
                return App.SnowZone.SnowZoneManager.GetFightList();
            }
            else if (p.fightWayType == FightConst.HERO_POWTAL_LUOSHA)
            {
                return App.SnowZone.SandGreenManager.GetFightList();
            }
            else if(p.fightWayType == FightConst.FairArena_Week || p.fightWayType == FightConst.FairArena)
            {
                return App.FairArena.FairArenaManager.heroList;
            }
            else if (p.fightWayType == FightConst.ActivityTimeLimitBoss)
            {
                var actInfo = p.extraInfo as ActivityInfo;
                App.PetNewInfo petinfo;
                return App.Activity.HotfixActivityManager.activityTimeLimitBossHandler.GetHeroList(actInfo.id, out petinfo);
            }
            else if (p.fightWayType == FightConst.HERO_PATH_PVE)
            {
                // Hero path PVE still returns the general list. Before that, the uid of each dead
                // path hero that has info is added to source.deathList.
                var pvePath = App.HeroPathManager.GetMyHeroList();
                foreach (var hpHero in pvePath)
                {
                    if (hpHero.isDie && hpHero.info != null)
                        source.deathList.Add(hpHero.info.uid);
                }
                return App.HotfixHeroManager.GetCanFightHeroList();
            }
            else if (p.fightWayType == FightConst.HeroPath_PVE_Act)
            {
                var tem = new List<HeroInfo>();
                var canFightHeroes = App.HotfixHeroManager.GetCanFightHeroList();
                for (int i = 0; i < canFightHeroes.Count; i++)
                {
                    // Keeps only heroes at or above the configured hero-path level limit that are
                    // not dead there. The extra alive heroes from HeroPathPVEManager are then
                    // appended.
                    if (canFightHeroes[i].level >= Defined.ProjectDefined.GetInstance().heroPathHeroLevelLimit && !App.HeroPathPVE.HeroPathPVEManager.IsHeroDie(canFightHeroes[i].uid))
                    {
                        tem.Add(canFightHeroes[i]);
                    }      
                }
                tem.AddRange(HeroPathPVEManager.GetAddAliveHeros());
                return tem;
            }
            else if (p.fightWayType == FightConst.NewMystery_APPEND)
            {
                return App.NewMysteryAppendManager.GetCanFightHeroList();
            }
            else if (p.fightWayType == FightConst.HeroLegendSelfPlayType)
            {
                // Tab 0 lists the heroes allowed for the legend node stored under "HeroLegend" in
                // p.emptyHotObject. Any other tab lists the added heroes.
                if (_extend._listTabBar.SelectIndex == 0)
                {
                    return App.HeroLegendManager.GetAllCanFightHero((Defined.HeroLegendLevelNodeDefintion)((System.Collections.Generic.Dictionary<string, object>)p.emptyHotObject)["HeroLegend"]);
                }
                else
                {
                    return App.HeroLegendManager.GetAllAddHero();
                }
            }
            else
            {
                return App.HotfixHeroManager.GetCanFightHeroList();
            }
 
        }

        [wxb.ReplaceFunction]
        static void HeroSet(FightSettingPanel2 source, List<App.Property.HeroInfo> list, FightParam p)
        {
            // The base setup runs first. For the time-limited boss, each recommended hero then
            // gets 100 added to sort, so a hero at sort 5 ends at 105, while unrecommended heroes
            // keep their value.
            __Hotfix_HeroSet.Invoke(source, list, p);
            if (p.fightWayType == Dalnoro.App.Fight.FightConst.ActivityTimeLimitBoss)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var temp = list[i];
                    if (HotHeroInfo.GetRecommend(temp))
                    {
                        temp.sort += 100L;
                    }
                }
            }

        }

        [wxb.ReplaceFunction]
        static void HeroSort(FightSettingPanel2 source, List<App.Property.HeroInfo> list, FightParam p)
        {
            // Fair arena types are ordered only by FairArenaManager.HeroSort, and the replaced
            // sort is skipped.
            if (p.fightWayType == FightConst.FairArena_Week || p.fightWayType == FightConst.FairArena)
            {
                list.Sort(App.FairArena.FairArenaManager.HeroSort);
            }
            else if (p.fightWayType == FightConst.HeroLegendSelfPlayType && _extend._listTabBar.SelectIndex == 1)
            {
                __Hotfix_HeroSort.Invoke(source, list,p);
                // On the hero-legend added-heroes tab, the base sort runs first. The list is then
                // split in two, keeping the order within each part, and heroes whose legend role
                // id is in usedFirend go last. Example: [A used, B, C used] becomes [B, A, C]. A
                // role id of 0 counts as unused.
                List<HeroInfo> not = new List<HeroInfo>();
                List<HeroInfo> has = new List<HeroInfo>();
                for (int i = 0; i < list.Count; i++)
                {
                    var roleId = HotHeroInfo.GetHeroLegendRoleId(list[i]);
                    if (roleId != 0 && App.HeroLegendManager.helpHeroData.usedFirend.Contains(roleId))
                    {
                        has.Add(list[i]);
                    }
                    else
                    {
                        not.Add(list[i]);
                    }
                }
                list.Clear();
                list.AddRange(not);
                list.AddRange(has);
            }
            else
            {
                __Hotfix_HeroSort.Invoke(source, list, p);
            }
        }

        [wxb.ReplaceFunction]
        public static void Init(FightSettingPanel2 source, object obj = null, bool isResume = false)
        {
            // The base Init runs first, so the panel's own state exists before fixed heroes are
            // inserted and the extras are set up.
            __Hotfix_Init.Invoke(source, obj, isResume);

            var param = obj as FightParam;
            if (param != null && param.fightWayType == FightConst.ActivityTimeLimitBoss)
            {
                var actInfo = param.extraInfo as ActivityInfo;
                App.PetNewInfo petinfo;
                // Uses the same hero list that GetFightHeroList returns for this fight type.
                var heroList = App.Activity.HotfixActivityManager.activityTimeLimitBossHandler.GetHeroList(actInfo.id, out petinfo);
                for (int i = 0; i < heroList.Count; i++)
                {
                    var temp = heroList[i];
                    if (HotHeroInfo.IsActivityFix(temp))
                    {
                        // Puts each fixed activity hero in its set slot.
                        FightManager.fightSetting.InsertUnit(104, HotHeroInfo.GetActivityFixPos(temp), temp, false, false);
                    }
                    
                }
            }

            // Title and honor extras are set only when a FightParam is given, but _extend.Init
            // below runs even when param is null.
            if (param != null)
                HotfixUIUtil.SetFightSettingTitleAndHonor(source.transform.Find("ExtendGrid"),
                    source.transform.Find("ExtendGrid/TitleShowExtend"),
                    source.transform.Find("ExtendGrid/HonorShowExtend"), 
                    param.fightWayType,
                    4);

            _extend.Init(param);
        }

        [wxb.ReplaceFunction]
        public static void UpdateFightPower(FightSettingPanel2 source, byte type)
        {
            var _fightParam = ClassPrivateTool.GetPrivateField(source, "_fightParam") as FightParam;
            // Only type 1 with a fight param is recomputed here. Anything else goes straight to
            // the replaced method.
            if (_fightParam != null && type == 1)
            {
                var fightInfo = FightManager.fightSetting.heroList;
                // loadSourceFightType is used unless it is 0. With loadSourceFightType 0, the
                // fight's own fightWayType becomes loadType.
                int loadType = _fightParam.loadSourceFightType == 0 ? _fightParam.fightWayType : _fightParam.loadSourceFightType;
                // CalPetPower here and ResetPower at the end bracket every branch, including the
                // fallback to the replaced method. The pet power for loadType therefore only
                // applies while the label is computed.
                App.Util.NewPetCalculateUtil.CalPetPower(loadType);

                if (_fightParam.fightWayType == FightConst.SNOW_ZONE_LUOSHA || _fightParam.fightWayType == FightConst.SNOW_ZONE_LUOSHA_BOSS)
                {
                    (ClassPrivateTool.GetPrivateField(source, "_fightPowerLabel") as UILabel).text = Dalnoro.App.SnowZone.SnowZoneManager.GetAllFightPower(fightInfo).ToString();
                }
                else if (_fightParam.fightWayType == FightConst.HERO_POWTAL_LUOSHA || _fightParam.fightWayType == FightConst.HERO_POWTAL_LUOSHA_BOSS)
                {
                    (ClassPrivateTool.GetPrivateField(source, "_fightPowerLabel") as UILabel).text = Dalnoro.App.SnowZone.SandGreenManager.GetAllFightPower(fightInfo).ToString();
                }
                else if (_fightParam.fightWayType == FightConst.FairArena_Week || _fightParam.fightWayType == FightConst.FairArena)
                {
                    (ClassPrivateTool.GetPrivateField(source, "_fightPowerLabel") as UILabel).text = Dalnoro.App.FairArena.FairArenaManager.GetAllFightPower(fightInfo, _fightParam.fightWayType).ToString();
                }
                else if (_fightParam.fightWayType == FightConst.HeroPath_PVE_Act)
                {
                    (ClassPrivateTool.GetPrivateField(source, "_fightPowerLabel") as UILabel).text = HeroPathPVEManager.GetAllFightPower(FightManager.fightSetting.heroList).ToString();
                }
                else if (_fightParam.fightWayType == FightConst.NewMystery_APPEND)
                {
                    (ClassPrivateTool.GetPrivateField(source, "_fightPowerLabel") as UILabel).text = Dalnoro.App.NewMysteryAppendManager.GetAllFightPower(FightManager.fightSetting.heroList).ToString();
                }
                else if (_fightParam.fightWayType == FightConst.HeroLegendSelfPlayType)
                {
                    (ClassPrivateTool.GetPrivateField(source, "_fightPowerLabel") as UILabel).text = Dalnoro.App.HeroLegendManager.GetAllFightPower(FightManager.fightSetting.heroList).ToString();
                }
                else
                {
                    // Types without their own sum use the replaced method, still inside the
                    // pet-power bracket.
                    __Hotfix_UpdateFightPower.Invoke(source, type);
                }

                App.Util.NewPetCalculateUtil.ResetPower(loadType);
            }
            else
            {
                __Hotfix_UpdateFightPower.Invoke(source, type);
            }
        }

        [wxb.ReplaceFunction]
        static void OnEnable(FightSettingPanel2 source)
        {
            _panel = source;
            __Hotfix_OnEnable.Invoke(source);
            // These handlers are added here and removed one for one in OnDisable, so each
            // enable/disable pair leaves the events as they were.
            FightManager.formationHandler.OnFormationSave += OnSaveSuccess;
            App.ImmortalArrayManager.OnReqSaveFormation += OnSaveSuccess2;
            HotPetFightSettingHandler.OnPetSaveLoad += OnPetSaveLoad;
        }

        /// <summary>
        /// Adapts the parameterless OnReqSaveFormation event to OnSaveSuccess.
        /// </summary>
        private static void OnSaveSuccess2()
        {
            OnSaveSuccess(null);
        }

        [wxb.ReplaceFunction]
        static void OnDisable(FightSettingPanel2 source)
        {
            // Cleared before anything else, so a save event fired during the rest of the shutdown
            // makes no update.
            _panel = null;
            __Hotfix_OnDisable.Invoke(source);
            FightManager.formationHandler.OnFormationSave -= OnSaveSuccess;
            App.ImmortalArrayManager.OnReqSaveFormation -= OnSaveSuccess2;
            HotPetFightSettingHandler.OnPetSaveLoad -= OnPetSaveLoad;

            if(OnFightSettingPanel2Close != null)
            {
                // Fired only after the event handlers have been removed.
                OnFightSettingPanel2Close();
            }
        }

        private static void OnPetSaveLoad()
        {
            if(_panel != null)
            {
                // Calls the panel's UpdateFightPower with type 1, the only type that the
                // replacement above recomputes per fight type.
                ClassPrivateTool.CallPrivateMethod(_panel, "UpdateFightPower", (byte) 1);
            }        
        }

        private static void OnSaveSuccess(FightSettingInfo info)
        {
            if (_panel != null)
            {
                ClassPrivateTool.CallPrivateMethod(_panel, "UpdateFightPower", (byte)1);
            }
        }

        [wxb.ReplaceFunction]
        public static void OnSaveButtonClick(FightSettingPanel2 source, GameObject go)
        {
            // The base save runs first. Then, when passHotData holds "snowSave" as "1" and
            // goCallBack is set, the callback receives the same FightParam. A missing key or any
            // other value does nothing more.
            __Hotfix_OnSaveButtonClick.Invoke(source, go);
            var _fightParam = ClassPrivateTool.GetPrivateField(source, "_fightParam") as FightParam;
            string str = null;
            if (_fightParam.passHotData.TryGetValue("snowSave", out str) && str == "1" && _fightParam.goCallBack != null)
            {
                // 回去调用
                _fightParam.goCallBack(_fightParam);
            }
        }

        [wxb.ReplaceFunction]
        public static void SetAutoFightBtnState(FightSettingPanel2 source)
        {
            __Hotfix_SetAutoFightBtnState.Invoke(source);
            var _fightParam = ClassPrivateTool.GetPrivateField(source, "_fightParam") as FightParam;
            // Only in save mode, and only for the listed fight types, is the skip-fight button
            // hidden after the base state is set. Nothing here shows it again.
            if (_fightParam.isSaveMode)
            {
                // 禁用自动战斗
                var _skipFightBtn = ClassPrivateTool.GetPrivateField(source, "_skipFightBtn") as ToggleButton;
                if (
                    _fightParam.fightWayType == FightConst.SNOW_ZONE_LUOSHA ||
                    _fightParam.fightWayType == 60 ||
                    _fightParam.fightWayType == 61 ||
                    _fightParam.fightWayType == FightConst.HERO_POWTAL_LUOSHA ||
                    _fightParam.fightWayType == FightConst.HERO_POWTAL_LUOSHA_64)
                {
                    _skipFightBtn.gameObject.SetActive(false);
                }
            }
        }

        [wxb.ReplaceFunction]
        static void HeroSubPanel_OnDragModelOut(FightSettingPanel2 source, HeroPositionItem model)
        {
            // 竞技场过滤《英雄守护 不能被上下阵
            if (model.heroInfo != null && HotHeroInfo.GetHeroLegendAddHero(model.heroInfo))
            {
                // Heroes added through hero legend cannot be dragged off the formation. The method
                // returns before the replaced drag-out runs.
                return;
            }
            // The ?. operator skips the call when no replaced method is bound.
            __Hotfix_HeroSubPanel_OnDragModelOut?.Invoke(source, model);
        }

    }
}
