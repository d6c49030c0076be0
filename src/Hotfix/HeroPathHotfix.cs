/*
 * Extends or takes over methods of several hero-path, alert-panel and arena-icon types, through
 * methods marked ReplaceType and ReplaceFunction that receive the target instance as their first
 * parameter. Most of them call the same-named member on that instance and then add behaviour:
 * skill icons and tips, skill-use checks, auto-fight wiring, result display, and a faerie badge on
 * hero icons. HotHeroPathManager also runs a chained, batched mirror-data request. It keeps static
 * state (maxCycle, continueReqFlag) that is shared between that request, its response callback and
 * a daily time-reset listener. Private fields and methods of the target types are reached by name
 * through ClassPrivateTool.
 */
using UnityEngine;
using Qingame;
using Dalnoro.Enums;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.Defined;
using Dalnoro.App.Property;
using Dalnoro.Module;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Duplicate;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Item;
using Dalnoro.App.Prefs;
using System;
using System.Collections.Generic;

using XLua;
using wxb;
using Dalnoro.App.Faeries;
using Qingame.Sproto;

namespace Dalnoro.Hotfix {

    [ReplaceType(typeof(HeroPathSkillItem))]
    [AutoInitAndRelease]
    class HotHeroPathSkillItem
    {
        /// <summary>
        /// Attaches an IconLoad to the "Icon" child once at startup, so RefreshUI can later fetch
        /// it with GetComponent instead of adding another.
        /// </summary>
        [ReplaceFunction]
        static void Awake(HeroPathSkillItem source)
        {
            source.Awake();
            IconLoad icon = source.transform.Find("Icon").AddComponent<IconLoad>();
        }

        [ReplaceFunction]
        static void RefreshUI(HeroPathSkillItem source)
        {
            source.RefreshUI();

            // Unregistering first keeps repeated refreshes from stacking click-tip registrations
            // on the same object.
            TipsManager.UnRegister(source.gameObject);
            TipsManager.RegisterClick(HotfixUITipsSkinType.HeroPathSkillTipsSkin, source.gameObject, 2, source.Info.def);

            // The skill icon is optional data in passHotData. If the "icon" key is missing, or its
            // value converts to 0, the icon set by the original RefreshUI is left in place.
            string icon;
            if (!source.Info.def.passHotData.TryGetValue("icon", out icon))
            {
                return;
            }
            uint iconid = icon.ToUInt32();
            if (iconid == 0)
            {
                return;
            }

            IconLoad _icon = source.transform.Find("Icon").GetComponent<IconLoad>();
            if (_icon != null)
            {
                _icon.Init(HotfixAssetChildPath.IconPathSkill, iconid);
            }
        }

        [ReplaceFunction]
        static void OnUseButtonClick(HeroPathSkillItem source, GameObject go)
        {
            // Checks run in a fixed order, and the first one that fails shows a tip and stops:
            // this skill's own use count, then the total for the current node, then the cost
            // against HeroPathManager.point.
            HeroPathSkillTimesInfo info = source.Info;
            if (HeroPathManager.GetUsedTimes(info.def.id) >= ProjectDefined.GetInstance().heroPathSupportLevelLimit)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("技能使用次数已满！"), 1f);
                return;
            }
            if (HeroPathManager.totalSkillTimes >= ProjectDefined.GetInstance().heroPathSupportRoundLimit)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("当前节点技能使用次数已满！"), 1f);
                return;
            }
            if (HeroPathManager.GetSkillCost(info.def.id) > HeroPathManager.point)
            {
                string name = ItemDefined.GetInstance().GetItemName(234u);
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当前{0}数量不足！"), name), 1f);
                return;
            }
            // Type 1 skills need a target, so they open HeroSelectPanel over the list from the
            // private GetDeathHeroList. The panel's choice comes back to the item's private
            // OnHeroSelect through a delegate bound to this instance. Other types are used at once
            // with a target of 0.
            if (info.def.type == 1)
            {
                HeroSelectPassData extraData = new HeroSelectPassData(ClassPrivateTool.GetDelegate(typeof(Action<object, List<HeroSelectItemData>>), "OnHeroSelect", source.GetType(), source) as Action<object, List<HeroSelectItemData>>);

                extraData.list = ClassPrivateTool.CallPrivateMethod(source, "GetDeathHeroList") as List<HeroSelectItemInfo>;
                if (extraData.list != null)
                {
                    if (extraData.list != null && extraData.list.Count > 0)
                    {
                        UIManager.ShowModule("HeroSelectPanel", extraData);
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("符合条件的英雄数量不足"), 1f);
                    }
                    return;
                }
            }
            else
            {
                HeroPathManager.UseSkill(info.def.id, 0u);
            }
        }
    }

    [ReplaceType(typeof(HeroPathManager))]
    class HotHeroPathManager
    {
        /// <summary>
        /// Caps how many RequestMirrorData calls may run before a reset. Clear and an empty request
        /// restore it to 30, while the zero-hour time reset sets it to 20.
        /// </summary>
        static int maxCycle = 30;
        /// <summary>
        /// Clears the TopLevel, SkillList and CurrSkillList values on HeroPathDreamManager to 0 or
        /// null when the response omits them, before the original handler runs.
        /// </summary>
        [ReplaceFunction]
        static void OnGetHeroPathInfo(SpRpcResult result)
        {
            if (result.Data["TopLevel"] == null)
            {
                HeroPathDreamManager.TopLevel = 0;
            }
            if (result.Data["SkillList"] == null)
            {
                HeroPathDreamManager.SkillList = null;
            }
            if (result.Data["CurrSkillList"] == null)
            {
                HeroPathDreamManager.CurrSkillList = null;
            }
            HeroPathManager.OnGetHeroPathInfo(result);

            // This handler runs on every info response. Removing before adding leaves exactly one
            // TimeReset registration instead of one per response.
            TimeManager.RemoveTimeResetListener(TimeReset);
            TimeManager.AddTimeResetListener(TimeReset);
        }

        /// <summary>
        /// Returns midnight of the server-local start day plus heroPathLastTime seconds, but never
        /// earlier than the current server time. Example: a start at 15:20 with heroPathLastTime
        /// 86400 gives the next midnight; once that moment has passed, the current time is
        /// returned.
        /// </summary>
        [ReplaceFunction]
        public static DateTime GetEndTime()
        {
            DateTime startTime = TimeUtil.ToServerLocalDateTime(HeroPathManager.startTime);
            startTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 0, 0, 0);
            DateTime result = startTime.AddSeconds(ProjectDefined.GetInstance().heroPathLastTime);
            DateTime to = TimeManager.GetServerLocalDateTime();
            if (result < to)
            {
                result = to;
            }
            return result;
        }

        [ReplaceFunction]
        public static void Clear()
        {
            HeroPathManager.Clear();
            // Resets the private _tempPathId as well; TimeReset treats 0 there as the signal to
            // call CheckCanOpen.
            ClassPrivateTool.SetStaticNoPublicField(typeof(HeroPathManager), "_tempPathId", 0u);
            maxCycle = 30;
        }

        /// <summary>
        /// Set when a request was cut off at nine ids, so the response callback knows to send the
        /// next batch.
        /// </summary>
        static bool continueReqFlag = false;
        /// <summary>
        /// Gathers mirror ids of opponents flagged needRequest and sends at most nine per request.
        /// When a batch fills up, the flag makes the response handler call this method again.
        /// Suppose each response clears needRequest on the entries it answered: then 20 pending
        /// opponents go out as 9, 9, then 2, and the last call ends the chain. Each call spends one
        /// maxCycle, so the chain stops after the budget runs out, whatever the responses do.
        /// </summary>
        [ReplaceFunction]
        public static void RequestMirrorData()
        {
            if (maxCycle <= 0)
            {
                return;
            }
            maxCycle--;
            List<uint> mirrorIds = new List<uint>();
            List<HeroPathOpponentInfo> _opponentList = ClassPrivateTool.GetStaticNoPublicField(typeof(HeroPathManager), "_opponentList") as List<HeroPathOpponentInfo>;
            for (int i = 0; i < _opponentList.Count; i++)
            {
                if (_opponentList[i].needRequest)
                {
                    mirrorIds.Add(_opponentList[i].mirrorId);
                    if (mirrorIds.Count >= 9)
                    {
                        continueReqFlag = true;
                        FightManager.formationHandler.RequestFormationMirror(mirrorIds);
                        return;
                    }
                }
            }
            if (mirrorIds.Count > 0)
            {
                FightManager.formationHandler.RequestFormationMirror(mirrorIds);
            }
            else
            {
                // Nothing is pending, so the call budget is refilled.
                maxCycle = 30;
            }
            continueReqFlag = false;
        }


        [ReplaceFunction]
        static void FormationHandler_OnRequestFormationMirror(List<FightMirrorInfo> list)
        {
            // The original handler runs first, so the response data is applied before the next
            // batch is chosen.
            HeroPathManager.FormationHandler_OnRequestFormationMirror(list);

            if (continueReqFlag)
            {
                RequestMirrorData();
            }
        }

        /// <summary>
        /// At the zero-hour reset the request budget becomes 20. When no path is stored in
        /// _tempPathId, the private static CheckCanOpen is called.
        /// </summary>
        static void TimeReset(TimeResetType obj)
        {
            if (obj == TimeResetType.Zero)
            {
                maxCycle = 20;
                if((uint)ClassPrivateTool.GetStaticNoPublicField(typeof(HeroPathManager), "_tempPathId") == 0)
                {
                    ClassPrivateTool.CallStaticMethod(typeof(HeroPathManager), "CheckCanOpen",null);
                    UnityEngine.Debug.LogWarning("HeroPath TimeReset true");
                    return;
                }
                UnityEngine.Debug.LogWarning("HeroPath TimeReset false");
            }
        }

        /// <summary>
        /// Undoes the listener registration made in OnGetHeroPathInfo.
        /// </summary>
        public static void ReLogining()
        {
            TimeManager.RemoveTimeResetListener(TimeReset);
        }

        [ReplaceFunction]
        static void RequestInfo()
        {
            // Binds the private static OnGetHeroPathInfo of HeroPathManager by reflection, with a
            // null target because it is static, and uses it as the reply callback.
            var evt = ClassPrivateTool.GetDelegate(typeof(Action<SpRpcResult>), "OnGetHeroPathInfo", typeof(HeroPathManager), null) as Action<SpRpcResult>;
            SocketConnection.SendAsyncDiscRetry("c4039", null, evt);
        }

        /// <summary>
        /// A win is shown as a skipped-fight adventure result that carries only the extra drops
        /// (exDrops). A loss goes to the original ShowFast.
        /// </summary>
        [ReplaceFunction]
        static void ShowFast(BattleResultInfo adresult)
        {
            if (adresult.isWin)
            {
                BattleResultInfo battleResultInfo = new BattleResultInfo();
                battleResultInfo.isWin = adresult.isWin;
                battleResultInfo.drops.AddRange(adresult.exDrops);
                battleResultInfo.isSkipFight = true;
                battleResultInfo.sceneType = (byte)BackFightType.BFT_HERO_ADVENTURE;
                UIManager.ShowModule("AdventureResultPanel", battleResultInfo);
            }
            else
            {
                HeroPathManager.ShowFast(adresult);
            }
        }

        [ReplaceFunction]
        public static void EnterFight(uint pathId, bool isFast, bool isSkipFight)
        {
            HeroPathManager.EnterFight(pathId, isFast, isSkipFight);
            // Set after the original EnterFight, so the fight is tagged as hero adventure.
            HotFightBaseDecode.fightWayType = (byte)BackFightType.BFT_HERO_ADVENTURE;
        }
    }

    [AutoInitAndRelease]
    [ReplaceType(typeof(HeroPathOpponentPanel))]
    class HotHeroPathOpponentPanel
    {
        [ReplaceFunction]
        static void OnHandleItemFunc(HeroPathOpponentPanel source, FightSettingHeroListItem item)
        {
            // Blanks the name label on each hero list icon after the original setup.
            source.OnHandleItemFunc(item);
            CommonIcon _icon = ClassPrivateTool.GetPrivateField(item, "_icon") as CommonIcon;
            _icon.nameLabel = string.Empty;
        }

        [ReplaceFunction]
        protected static void OnDisable(HeroPathOpponentPanel source)
        {
            // Removes the handler that OnEnable added, so each enable/disable cycle leaves no
            // extra click subscriptions.
            source.OnDisable();
            Transform tr = source.transform.Find("Grid/AutoFightButton");
            if (tr != null)
            {
                UIEventListener.Get(tr.gameObject).onClick -= OnClickAutoFight;
            }
        }

        /// <summary>
        /// The most recently enabled panel. OnClickAutoFight and OnAutoGoComplete read it, because
        /// the static click handler receives no panel.
        /// </summary>
        static HeroPathOpponentPanel Source;
        [ReplaceFunction]
        protected static void OnEnable(HeroPathOpponentPanel source)
        {
            Source = source;
            source.OnEnable();
            Transform tr = source.transform.Find("Grid/AutoFightButton");
            if (tr != null)
            {
                UIEventListener.Get(tr.gameObject).onClick += OnClickAutoFight;
            }
        }

        /// <summary>
        /// Builds a FightParam whose filter, item and can-fight callbacks are the panel's private
        /// methods bound to Source. It uses a random scene and opens FightSettingPanel2; completion
        /// returns through OnAutoGoComplete. Steps before DreamId use the hero-adventure fight type
        /// and item callbacks, and later steps use type 33. UpdateUI shows the button only from
        /// DreamId on.
        /// </summary>
        static void OnClickAutoFight(GameObject go)
        {
            HeroPathOpponentInfo info = ClassPrivateTool.GetPrivateField(Source, "_info") as HeroPathOpponentInfo;
            if (info == null)
            {
                return;
            }
            
            Func<HeroInfo, bool> onFilterHeroList = ClassPrivateTool.GetDelegate(typeof(Func<HeroInfo, bool>), "OnFilterHeroList", Source.GetType(), Source) as Func<HeroInfo, bool>;
            Action<FightSettingHeroListItem> onHandleItemFunc = ClassPrivateTool.GetDelegate(typeof(Action<FightSettingHeroListItem>), "OnHandleItemFunc", Source.GetType(), Source) as Action<FightSettingHeroListItem>;
            Func<HeroInfo, bool, bool> onHeroCanFight = ClassPrivateTool.GetDelegate(typeof(Func<HeroInfo, bool, bool>), "OnHeroCanFight", Source.GetType(), Source) as Func<HeroInfo, bool, bool>;

            FightParam item = new FightParam();
            item.goCallBack = OnAutoGoComplete;
            item.isSaveMode = false;
            item.OnFilterHeroList = onFilterHeroList;
            SceneFightDefinition rsdef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
            item.sceneDef = rsdef;

            if (info.stepId < HeroPathManager.DreamId)
            {
                item.OnHandleItemFunc = onHandleItemFunc;
                item.OnHeroCanFight = onHeroCanFight;
                item.fightWayType = (byte)BackFightType.BFT_HERO_ADVENTURE;
            }
            else
            {
                item.fightWayType = 33;
            }

            UIManager.ShowModule("FightSettingPanel2", item);
        }

        static void OnAutoGoComplete(FightParam info)
        {
            // The auto handler is started before the _info check, so it runs even when the method
            // then returns early.
            HotfixHeroPathDreamManager.autoHandler.Start();
            if (!(ClassPrivateTool.GetPrivateField(Source, "_info") is HeroPathOpponentInfo)) 
            {
                return;
            }
            // Always fights the level after TopLevel. With TopLevel 12, level 13 is recorded in
            // lastFightLevelId and entered.
            HotfixHeroPathDreamManager.lastFightLevelId = HeroPathDreamManager.TopLevel + 1;
            HeroPathDreamManager.EnterFight(HeroPathDreamManager.TopLevel + 1, false, info.isSkipFight);
        }

        [ReplaceFunction]
        static void UpdateUI(HeroPathOpponentPanel source)
        {
            source.UpdateUI();
            HeroPathOpponentInfo info = ClassPrivateTool.GetPrivateField(source, "_info") as HeroPathOpponentInfo;
            UIGrid grid = ClassPrivateTool.GetPrivateField(source, "_grid") as UIGrid;
            if (info == null)
            {
                return;
            }
            Transform tr = source.transform.Find("Grid/AutoFightButton");
            if (tr != null)
            {
                // The auto-fight button is shown only for steps at or beyond DreamId. The grid is
                // then repositioned, so the shown or hidden button changes the layout.
                tr.gameObject.SetActive(info.stepId >= HeroPathManager.DreamId);
            }
            grid.Reposition();
        }
    }


    [ReplaceType(typeof(HeroPathRoadSubPanel))]
    [AutoInitAndRelease]
    class HotHeroPathRoadSubPanel
    {
        [ReplaceFunction]
        static void Awake(HeroPathRoadSubPanel source)
        {
            // Attaches a HotfixItem named "HeroPathRoadSubPanelSkill" to the "SkillState" child.
            // RefreshSkillIcon depends on this component and its panel being present.
            source.Awake();
            HotfixItem hf = source.transform.Find("SkillState").AddComponent<HotfixItem>();
            hf.hotfixName = "HeroPathRoadSubPanelSkill";
            hf.InitAwake();
        }

        [ReplaceFunction]
        static void RefreshUI(HeroPathRoadSubPanel source)
        {
            // Replaces the original refresh: it calls the private RefreshItems, then ShowPath,
            // then re-initialises the skill state panel.
            ClassPrivateTool.CallPrivateMethod(source, "RefreshItems");

            source.ShowPath();
            RefreshSkillIcon(source);
        }

        static void RefreshSkillIcon(HeroPathRoadSubPanel source)
        {
            HeroPathRoadSubPanelSkill roadSub = source.transform.Find("SkillState").GetComponent<HotfixItem>().panel as HeroPathRoadSubPanelSkill;
            roadSub.Init();
        }
    }

    [AutoInitAndRelease]
    [ReplaceType(typeof(CanSetStateAlertPanel))]
    static class HotCanSetStateAlertPanel
    {
        [ReplaceFunction]
        public static void OnCancelClick(CanSetStateAlertPanel source, GameObject go)
        {
            // _alertInfo is declared on BaseAlertPanel, so that base type is passed for the
            // lookup.
            AlertInfo _alertInfo = ClassPrivateTool.GetPrivateField(source, "_alertInfo", typeof(BaseAlertPanel)) as AlertInfo;
            if (_alertInfo.extraData is object[])
            {
                object[] list = _alertInfo.extraData as object[];
                // Only when extraData is an object array of four or more entries whose fourth
                // entry is true, and the panel's _state is set, is the no-alert time recorded for
                // this alert type and id. The original cancel runs in every case.
                if (list.Length >= 4 && (list[3] is bool) && (bool)list[3])
                {
                    byte _alertType = (byte)ClassPrivateTool.GetPrivateField(source, "_alertType");
                    uint _alertId = (uint)ClassPrivateTool.GetPrivateField(source, "_alertId");
                    if ((bool)ClassPrivateTool.GetPrivateField(source, "_state"))
                    {
                        PrefsManager.SetNoAlertTime(_alertType, _alertId);
                    }
                }
            }
            source.OnCancelClick(go);
        }

    }


    [AutoInitAndRelease]
    [ReplaceType(typeof(ArenaChampionFormationHeroIcon))]
    static class HotArenaChampionFormationHeroIcon
    {
        /// <summary>
        /// Drops the stored hero first. The original Clear and hiding of the faerie badge run only
        /// when an icon component already exists.
        /// </summary>
        [ReplaceFunction]
        public static void Clear(ArenaChampionFormationHeroIcon source)
        {
            ClassPrivateTool.SetPrivateField(source, "_heroInfo", null);
            CommonIcon _icon = ClassPrivateTool.GetPrivateField(source, "_icon") as CommonIcon;
            if (_icon != null)
            {
                source.Clear();
                Transform p = _icon.transform.parent;
                if (p != null)
                {
                    Transform faerieTransform = p.Find("FaeriesIcon");
                    if (faerieTransform != null)
                    {
                        faerieTransform.gameObject.SetActive(false);
                    }
                }
            }
        }

        [ReplaceFunction]
        public static void Init(ArenaChampionFormationHeroIcon source, HeroInfo info)
        {
            ClassPrivateTool.SetPrivateField(source, "_heroInfo", info);
            CommonIcon _icon = ClassPrivateTool.GetPrivateField(source, "_icon") as CommonIcon;
            if (info != null)
            {
                // Takes the CommonIcon from the pool for the "Icon" child, reusing the current one
                // when given, and stores it back into the private _icon field.
                _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(source.transform.Find("Icon").gameObject, _icon);
                ClassPrivateTool.SetPrivateField(source, "_icon", _icon);
                _icon.Init(info);
                _icon.numLabel = info.level.ToString();
                _icon.SetSize(60, 60, false);
            }
            else if (_icon != null)
            {
                _icon.Clear();
            }
            if (info != null)
            {
                // This 80x80 size overrides the 60x60 set just above for any non-null hero.
                _icon.SetSize(80, 80, false);
                _icon.nameLabel = info.name;
                _icon.SetCommonLabel(true);

                //Faerie Icon
                Transform parentTransform = _icon.transform.parent;
                if (parentTransform != null)
                {
                    // The faerie badge is a sibling named "FaeriesIcon" under the icon's parent.
                    // It is created once, then reused and shown while the hero has a faerie
                    // definition, and hidden otherwise.
                    FaeriesInfo faeriesInfo = FaeriesManager.GetMyHeroFaeriesInfo(info);
                    if (faeriesInfo != null && faeriesInfo.def != null)
                    {
                        IconLoad ico = null;
                        Transform faerieTransform = parentTransform.Find("FaeriesIcon");
                        if (faerieTransform == null)
                        {
                            GameObject fo = AssetManager.GetUIMixePrefab("FaeriesIcon");
                            if (fo != null)
                            {
                                UITexture tour = NGUITools.AddChild(parentTransform.gameObject, fo).GetComponent<UITexture>();
                                // Badge size and offset scale with the icon width over 100. An
                                // 80-wide icon gives a scale of 0.8, a 24x24 badge and a position
                                // of (-32.56, 5.44).
                                float s = _icon.GetIconWidth() / 100f;
                                // Depth 998 draws the badge above the icon's own widgets.
                                tour.depth = 998;
                                tour.width = (int)(30f * s);
                                tour.height = tour.width;
                                tour.name = "FaeriesIcon";

                                tour.transform.localPosition = new Vector3(-40.7f, 6.8f, 0) * s;
                                ico = tour.transform.AddComponent<IconLoad>();
                            }
                        }
                        else
                        {
                            ico = faerieTransform.transform.GetComponent<IconLoad>();
                        }
                        if (ico != null)
                        {
                            ico.gameObject.SetActive(true);
                            ico.Init(HotfixAssetChildPath.IconFaeries, faeriesInfo.def.icon);
                        }
                    }
                    else
                    {
                        Transform faerieTransform = parentTransform.Find("FaeriesIcon");
                        if (faerieTransform != null)
                        {
                            faerieTransform.gameObject.SetActive(false);
                        }
                    }
                }
            }
            else if (_icon != null)
            {
                // With no hero, the existing icon is cleared above, and any badge left from an
                // earlier hero is hidden here.
                Transform parentTransform = _icon.transform.parent;
                if (parentTransform != null)
                {
                    Transform faerieTransform = parentTransform.Find("FaeriesIcon");
                    if (faerieTransform != null)
                    {
                        faerieTransform.gameObject.SetActive(false);
                    }
                }
            }
        }


    }

}
