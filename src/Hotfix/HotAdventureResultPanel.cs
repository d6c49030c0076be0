/*
 * Replaces a set of AdventureResultPanel methods, the battle result screen, through the
 * ReplaceType and ReplaceFunction attributes. Most replacements first run the panel's built-in
 * logic through the matching __Hotfix_ field and then adjust the UI: score blocks, the next/back
 * grid, replay and play-again buttons, the MVP name and the hero picture. Init stores the panel in
 * the static _panel field, the button handlers read their data from it, and OnDisable clears it
 * and unhooks those handlers. Play-again builds a lookback SceneFightInfo from the annulus values
 * recorded by SetTempAnnulus. Private panel members are reached by string name through
 * ClassPrivateTool, so those names must match the panel's own fields and methods.
 */
using wxb;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Arena;
using Dalnoro.App;
using Dalnoro.Module;
using Dalnoro.Enums;
using Dalnoro.App.Fight;
using Dalnoro.App.Scene;
using Dalnoro.App.Prefs;
using Dalnoro.App.Guide;
using Dalnoro.App.DeadlyTrain;
using Dalnoro.App.Duplicate;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.Defined;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.Vcr;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Qingame;
using System;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Every member is static, so state for only one result panel (_panel and the annulus pair) is
    /// held at a time.
    /// </summary>
    [ReplaceType(typeof(AdventureResultPanel))]
    [AutoInitAndRelease]
    class HotAdventureResultPanel
    {
        /// <summary>
        /// Raised only from the replacement OnClose, and only when AdventureResultPanel is no
        /// longer in view once the close has run; it is null-checked and takes no arguments.
        /// </summary>
        public static Action OnAdventureResultPanelClickClose;

        /// <summary>
        /// HotfixOnPlayClick compares _annulusType with the result's sceneType and copies _annulus
        /// into the lookback only when they are equal; both keep their values until SetTempAnnulus
        /// is called again.
        /// </summary>
        static int _annulusType; //选择层数类型
        static int _annulus; //随机层数

        /// <summary>
        /// Module names that ClearAllPanel leaves visible; a module is matched by exact name
        /// through Array.IndexOf.
        /// </summary>
        static string[] stayOpenList = new string[] { "ToolBar", "MainScenePanel", "ChatPanel" };

        /// <summary>
        /// Assigned in Init after the built-in Init and set back to null in OnDisable; the next,
        /// back, play and replay handlers do nothing while it is null, and Loss reads its result
        /// info from it.
        /// </summary>
        static AdventureResultPanel _panel;

        /// <summary>
        /// Each field is invoked by the replacement of the same name to run the panel's built-in
        /// behaviour with the same arguments; for ShowMvp_1 the returned object is cast to bool.
        /// </summary>
        static wxb.Hotfix __Hotfix_OnClose;
        static wxb.Hotfix __Hotfix_Win;
        static wxb.Hotfix __Hotfix_Loss;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_ShowMvp_1;
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_RefreshModel;
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_ArenaHide;
        static wxb.Hotfix __Hotfix_ShowDuplicateInfo;

        /// <summary>
        /// 记录上一次战斗的回放信息
        /// </summary>
        /// <param name="info"></param>
        public static void SetTempAnnulus(SceneFightInfo info)
        {
            // A null info leaves the previously recorded type and annulus in place.
            if (info != null)
            {
                SetTempAnnulus(info.fightWayType, info.annulus);
            }
        }

        /// <summary>
        /// Stores the values without checking them; any later play-again click whose result
        /// sceneType equals fightWayType will use this annulus.
        /// </summary>
        public static void SetTempAnnulus(int fightWayType, int annulus)
        {
            _annulusType = fightWayType;
            _annulus = annulus;

        }

        /// <summary>
        /// 退出调用函数
        /// </summary>
        /// <param name="go"></param>
        [ReplaceFunction]
        static void OnClose(AdventureResultPanel source, GameObject go = null)
        {
            // The scene type is read before the built-in close runs, so the guide handling below
            // depends on the scene at the moment the close was requested.
            bool isMainCity = false;
            if (SceneManager.currentType == (int)SceneType.MainCity) isMainCity = true;

            __Hotfix_OnClose.Invoke(source, go);

            if (isMainCity)
            {
                // GetCanStartGuide can also mark guides as complete while it searches, so this
                // call has side effects even when it returns null.
                var guide = GetCanStartGuide();
                if (guide != null)//自动点击
                {
                    List<GuideQueueInfo> guideQueue = GuideControllerDefined.GetInstance().GetInfoList(guide.id);
                    // The back button is triggered only when the guide's first queued step has
                    // type 4 and targets FuncOpenPanel; an empty queue skips it because Count is
                    // checked first.
                    if (guideQueue.Count > 0 && guideQueue[0].type == 4 && guideQueue[0].panelName == "FuncOpenPanel")
                    {
                        UIModuleProxy module = UIManager.GetModule("ToolBar");
                        if (module != null && module.gameObject != null)
                        {
                            // Looks up the BOTTOM_RIGHT child of the ToolBar module object to
                            // reach its ToolBottomRightBar component.
                            ToolBottomRightBar bottomRightBar = module.gameObject.transform.Find("BOTTOM_RIGHT").GetComponent<ToolBottomRightBar>();

                            if (bottomRightBar != null)
                            {
                                // The one-element array holds a single null, which is passed as
                                // the argument of the private OnBackButtonClick method.
                                ClassPrivateTool.CallPrivateMethod(bottomRightBar, "OnBackButtonClick", new object[1]);
                            }
                        }
                    }
                }
            }

            //如果是关闭时发现没有UI界面
            if (!UIManager.IsModuleView("AdventureResultPanel"))
            {
                // The event fires only when the result panel is no longer shown once the close has
                // run; if the panel is still in view, subscribers are not notified.
                if (OnAdventureResultPanelClickClose != null)
                {
                    OnAdventureResultPanelClickClose();
                }
            }

        }

        /// <summary>
        /// Empties UIManager's private _moduleStackList first, then hides every module that is
        /// currently in view and whose name is not in stayOpenList; proxies that are null or not in
        /// view are skipped.
        /// </summary>
        static void ClearAllPanel()
        {
            List<UIModuleProxy> tempList = ClassPrivateTool.GetStaticNoPublicField(typeof(UIManager), "_moduleStackList") as List<UIModuleProxy>;
            if (tempList != null) tempList.Clear();

            List<UIModuleProxy> moduleList = UIManager.GetModuleList();
            for (int i = 0; i < moduleList.Count; i++)
            {
                UIModuleProxy proxy = moduleList[i];

                if (proxy != null && proxy.isView && Array.IndexOf(stayOpenList, proxy.name) == -1)
                {
                    UIManager.HideModule(proxy.name, true);

                }
            }
        }


        public static BaseFuncGuideGroup GetCanStartGuide()
        {
            BaseFuncGuideGroup guide = GuideManager.currentFuncGuide;

            // Reads GuideManager's private main-city guide list by name; the read happens before
            // the stopOpenGuide check, so the guide-off case returns null without using it.
            List<BaseFuncGuideGroup> _mainCityFuncGuideMap = ClassPrivateTool.GetStaticNoPublicField(typeof(GuideManager), "_mainCityFuncGuideMap") as List<BaseFuncGuideGroup>;

            // 引导关闭了
            if (GuideManager.stopOpenGuide)
            {
                return null;
            }

            // 只检测主城的引导
            {
                // Outside the main city the method returns null at once; inside it, guides are
                // tried in list order and the first one TryStartFuncGuide accepts is returned. For
                // example, with [A, B] where A can be passed and B can start, A is marked complete
                // and skipped, and B is returned.
                if (SceneManager.currentType == (int)SceneType.MainCity)
                {
                    for (int j = 0; j < _mainCityFuncGuideMap.Count; j++)
                    {
                        if (TryStartFuncGuide(_mainCityFuncGuideMap[j].id, _mainCityFuncGuideMap[j]))
                        {
                            return _mainCityFuncGuideMap[j];
                        }
                    }
                }
                else
                {
                    return null;
                }

            }
            return null;
        }

        /// <summary>
        /// Returns true only when no guide is currently playing, the guide is open and not yet
        /// complete, it cannot be passed, its checker allows a start, and IsCanStarGuide agrees. A
        /// passable guide is marked complete and the method returns false; id is used for the
        /// manager calls and guide for the per-guide checks.
        /// </summary>
        private static bool TryStartFuncGuide(uint id, BaseFuncGuideGroup guide)
        {
            BaseFuncGuideGroup funcGuideGroup = GuideManager.currentFuncGuide;
            if (funcGuideGroup == null || !funcGuideGroup.isPlaying)
            {
                if (GuideManager.IsGuideOpen(id) && !GuideManager.IsFuncGuideComplete(id))
                {
                    if (guide.IsCanPass())
                    {
                        GuideManager.SetFuncGuideComplete(id);
                    }
                    else if (guide.checker.IsCanStart)
                    {
                        if (guide.IsCanStarGuide())//行为类
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The Score block is hidden before the built-in Win runs; it is shown again only by the
        /// immortal battle branches below.
        /// </summary>
        [ReplaceFunction]
        static void Win(AdventureResultPanel source)
        {
            GameObject scoreObj = source.transform.Find("WinGroup/Panel/Score").gameObject;
            scoreObj.gameObject.SetActive(false);

            __Hotfix_Win.Invoke(source);
            // The result info and the normal win block are read after the built-in Win has run, so
            // they reflect what that logic set up.
            BattleResultInfo _duplicateResultInfo = ClassPrivateTool.GetPrivateField(source, "_duplicateResultInfo") as BattleResultInfo;

            GameObject _winNomalObj = ClassPrivateTool.GetPrivateField(source, "_winNomalObj") as GameObject;

            GameObject goldObj = _winNomalObj.transform.Find("Gold").gameObject;
            GameObject expObj = _winNomalObj.transform.Find("Exp").gameObject;


            //主线跟阵营战跟八门乾坤等特殊副本不显示经验跟元宝
            if (_duplicateResultInfo == null)
            {
                goldObj.SetActive(true);
                expObj.SetActive(true);
            }
            else
            {
                // This check is separate from the else-if chain below: these three scene types
                // hide gold and experience and still go through the chain and SetNumLabel.
                if (_duplicateResultInfo.sceneType == (byte)FightWayType.SeveralGate || _duplicateResultInfo.sceneType == (byte)FightWayType.Darkland || _duplicateResultInfo.sceneType == (byte)FightWayType.Darkland_Field)
                {
                    goldObj.SetActive(false);
                    expObj.SetActive(false);
                }
                //斩妖
                if (_duplicateResultInfo.sceneType == (byte)FightWayType.AdventureFight && LevelOpenVerify.IsOpen(FuncFixedId.AdventureGrid, false))
                {
                    Transform grid = source.transform.Find("Panel/Grid");
                    if (grid != null)
                    {
                        grid.gameObject.SetActive(true);
                        UIEventListener.Get(grid.transform.Find("BackButton").gameObject).onClick -= HotfixOnBackClick;
                        UIEventListener.Get(grid.transform.Find("NextButton").gameObject).onClick -= HotfixOnNextClick;

                        UIEventListener.Get(grid.transform.Find("BackButton").gameObject).onClick += HotfixOnBackClick;
                        UIEventListener.Get(grid.transform.Find("NextButton").gameObject).onClick += HotfixOnNextClick;
                    }
                }
                //镇魔渊（副本）
                else if (_duplicateResultInfo.sceneType == (byte)FightWayType.VirtualDreamland && LevelOpenVerify.IsOpen(FuncFixedId.VirtualDreamlandYuYao, false))
                {
                    Transform grid = source.transform.Find("Panel/Grid");
                    if (grid != null && VirtualDreamlandManager.info.levelDefinition != null)
                    {
                        grid.gameObject.SetActive(true);
                        UIEventListener.Get(grid.transform.Find("BackButton").gameObject).onClick -= HotfixOnBackClick;
                        UIEventListener.Get(grid.transform.Find("NextButton").gameObject).onClick -= HotfixOnNextClick;

                        UIEventListener.Get(grid.transform.Find("BackButton").gameObject).onClick += HotfixOnBackClick;
                        UIEventListener.Get(grid.transform.Find("NextButton").gameObject).onClick += HotfixOnNextClick;
                    }
                }
                //死亡列车
                else if (_duplicateResultInfo.sceneType == (byte)FightWayType.DeadlyTrain && LevelOpenVerify.IsOpen(FuncFixedId.DeadlyTrain, false))
                {
                    Transform grid = source.transform.Find("Panel/Grid");
                    // This branch needs no level definition; the grid is shown whenever it exists.
                    if (grid != null)
                    {
                        grid.gameObject.SetActive(true);
                        UIEventListener.Get(grid.transform.Find("BackButton").gameObject).onClick -= HotfixOnBackClick;
                        UIEventListener.Get(grid.transform.Find("NextButton").gameObject).onClick -= HotfixOnNextClick;

                        UIEventListener.Get(grid.transform.Find("BackButton").gameObject).onClick += HotfixOnBackClick;
                        UIEventListener.Get(grid.transform.Find("NextButton").gameObject).onClick += HotfixOnNextClick;
                    }
                }
                //异界误入小队战特殊处理
                else if (_duplicateResultInfo.sceneType == (byte)FightWayType.OtherWorldMultiple && VirtualDreamlandTeamManager.levelDefinition != null)
                {
                    Transform grid = source.transform.Find("Panel/Grid");
                    if (grid != null)
                    {
                        grid.gameObject.SetActive(true);
                        UIEventListener.Get(grid.transform.Find("BackButton").gameObject).onClick -= HotfixOnBackClick;
                        UIEventListener.Get(grid.transform.Find("NextButton").gameObject).onClick -= HotfixOnNextClick;

                        UIEventListener.Get(grid.transform.Find("BackButton").gameObject).onClick += HotfixOnBackClick;
                        UIEventListener.Get(grid.transform.Find("NextButton").gameObject).onClick += HotfixOnNextClick;
                    }
                }
                //异界塔小队战特殊处理
                else if (_duplicateResultInfo.sceneType == (byte)FightWayType.OtherWorldPillar && OtherWorldManager.IsNextPagoda())
                {
                    Transform grid = source.transform.Find("Panel/Grid");
                    if (grid != null)
                    {
                        grid.gameObject.SetActive(true);
                        UIEventListener.Get(grid.transform.Find("BackButton").gameObject).onClick -= HotfixOnBackClick;
                        UIEventListener.Get(grid.transform.Find("NextButton").gameObject).onClick -= HotfixOnNextClick;

                        UIEventListener.Get(grid.transform.Find("BackButton").gameObject).onClick += HotfixOnBackClick;
                        UIEventListener.Get(grid.transform.Find("NextButton").gameObject).onClick += HotfixOnNextClick;
                    }
                }
                else if (_duplicateResultInfo.sceneType == (byte)FightWayType.ImmortalBattle)//仙魔战
                {
                    _winNomalObj.gameObject.SetActive(false);
                    scoreObj.SetActive(true);
                    UILabel scoreLabel = scoreObj.transform.Find("ScoreLabel").GetComponent<UILabel>();

                    UILabel titleLabel = scoreObj.transform.Find("ScoreLabel/titleLabel").GetComponent<UILabel>();

                    titleLabel.text = LangDefined.GetText("本次积分:");
                    if (_duplicateResultInfo.passHotData.TryGetValue("score", out var score2))
                    {
                        scoreLabel.text = score2;
                    }
                    UILabel scoreLabel2 = scoreObj.transform.Find("ScoreLabel2").GetComponent<UILabel>();
                    scoreLabel2.gameObject.SetActive(false);
                }
                else if (_duplicateResultInfo.sceneType == (byte)FightWayType.GuildImmortalBattle || _duplicateResultInfo.sceneType == (byte)FightWayType.GuildImmortalBattle2)//仙魔战
                {
                    _winNomalObj.gameObject.SetActive(false);
                    scoreObj.SetActive(true);
                    UILabel scoreLabel = scoreObj.transform.Find("ScoreLabel").GetComponent<UILabel>();
                    UILabel labelScoreLabel2 = scoreObj.transform.Find("ScoreLabel2").GetComponent<UILabel>();

                    UILabel titleLabel = scoreObj.transform.Find("ScoreLabel/titleLabel").GetComponent<UILabel>();
                    titleLabel.text = LangDefined.GetText("获得阵营积分:");

                    labelScoreLabel2.gameObject.SetActive(true);
                    if (_duplicateResultInfo.myInfo.passHotData.ContainsKey("ImmortalCampScore"))
                    {
                        scoreLabel.text = _duplicateResultInfo.myInfo.passHotData["ImmortalCampScore"];
                    }
                    if (_duplicateResultInfo.myInfo.passHotData.ContainsKey("ImmortalSelfScore"))
                    {
                        labelScoreLabel2.text = _duplicateResultInfo.myInfo.passHotData["ImmortalSelfScore"];
                    }
                }
                else if (_duplicateResultInfo.sceneType == (byte)FightWayType.PileBoss)
                {
                    Transform _dropLabel = _winNomalObj.transform.Find("DropLabel");
                    Transform bestHurt = _winNomalObj.transform.Find("BestHurt");

                    if (bestHurt != null)
                    {
                        bestHurt.gameObject.SetActive(true);
                    }

                    if (_dropLabel != null && _duplicateResultInfo.emptyHotObject != null)
                    {
                        if (_duplicateResultInfo.emptyHotObject.TryGetValue("PilePrizeInfo", out var v))
                        {
                            if (v is PilePrizeInfo info)
                            {
                                _dropLabel.gameObject.SetActive(true);
                                _dropLabel.GetComponent<UILabel>().text = string.Format(LangDefined.GetText("伤害达到{0}可获得以下奖励"), info.Definition.stepMax);
                            }
                        }
                    }
                }

                // Runs for every non-null result, whichever branch above was taken.
                SetNumLabel(source, _duplicateResultInfo);
            }



        }


        [ReplaceFunction]
        static void Loss(AdventureResultPanel source)
        {
            // The result info is read from _panel, not from source, so this depends on Init having
            // stored the panel beforehand.
            __Hotfix_Loss.Invoke(source);
            BattleResultInfo _duplicateResultInfo = ClassPrivateTool.GetPrivateField(_panel, "_duplicateResultInfo") as BattleResultInfo;

            SetNumLabel(source, _duplicateResultInfo);
        }

        /// <summary>
        /// Does nothing when labelName is null or empty, so the NumNameLabel hidden at the start of
        /// Init stays hidden. NumLabel takes HurtNum first, then OtherWorldCoin, then labelNum; for
        /// example, with HurtNum "1200" and OtherWorldCoin "5" both present it shows 1200.
        /// </summary>
        static void SetNumLabel(AdventureResultPanel source, BattleResultInfo _duplicateResultInfo)
        {
            if (string.IsNullOrEmpty(_duplicateResultInfo.labelName) == false)
            {
                Transform numNameLabel = source.transform.Find("Panel/NumNameLabel");
                if (numNameLabel != null)
                {
                    numNameLabel.gameObject.SetActive(true);
                    numNameLabel.GetComponent<UILabel>().text = _duplicateResultInfo.labelName;

                    if (_duplicateResultInfo.passHotData.TryGetValue("HurtNum", out var hurt))
                    {
                        numNameLabel.Find("NumLabel").GetComponent<UILabel>().text = hurt;
                    }
                    else if (_duplicateResultInfo.passHotData.TryGetValue("OtherWorldCoin", out var otherWorldCoin))
                    {
                        numNameLabel.Find("NumLabel").GetComponent<UILabel>().text = otherWorldCoin;
                    }
                    else
                    {
                        numNameLabel.Find("NumLabel").GetComponent<UILabel>().text = _duplicateResultInfo.labelNum.ToString();
                    }
                }
            }
        }


        /// <summary>
        /// Dispatches on the stored result's sceneType to request the next fight of the same mode.
        /// In the main city the result panel is hidden before the request in most branches;
        /// elsewhere it is left as it is.
        /// </summary>
        static void HotfixOnNextClick(GameObject go)
        {
            if (_panel != null)
            {
                BattleResultInfo _duplicateResultInfo = ClassPrivateTool.GetPrivateField(_panel, "_duplicateResultInfo") as BattleResultInfo;
                //闯关类型
                if (_duplicateResultInfo.sceneType == (byte)FightWayType.AdventureFight)
                {
                    // Works from the level currently being fought according to the adventure
                    // handler; nothing happens when that definition is null.
                    LevelDefinition def = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
                    if (def != null)
                    {
                        //已经通关
                        if (DuplicateManager.adventureHandler.GetLevelIsPass(def.sectionId, def.difficulty, def.id))
                        {
                            LevelDefinition nextDefinition = DuplicateManager.adventureHandler.GetNextLevel(def);
                            if (nextDefinition == null)
                            {
                                UIManager.ShowFloatTips(LangDefined.GetText("已通关"), 1);
                            }
                            else if (nextDefinition.openLevel > UserManager.level)
                            {
                                UIManager.ShowFloatTips(String.Format(LangDefined.GetText("等级不足{0}，无法挑战"), nextDefinition.openLevel), 1);
                            }
                            else
                            {
                                UIManager.ShowFloatTips(LangDefined.GetText("操作过于频繁"), 1);
                            }
                        }
                        else //没有通关
                        {
                            // When the level is not passed, the user's level is checked against it
                            // first; a level that is too high shows a tip and returns before
                            // anything is entered.
                            if (UserManager.level < def.openLevel)
                            {
                                UIManager.ShowFloatTips(String.Format(LangDefined.GetText("等级不足{0}，无法挑战"), def.openLevel), 1);

                                return;
                            }

                            // Only the boolean passed to EnterAdventure and the hiding of the
                            // panel differ between the main city and other scenes.
                            if (SceneManager.currentType == (int)SceneType.MainCity)
                            {
                                UIManager.HideModule("AdventureResultPanel", true);
                                DuplicateManager.adventureHandler.EnterAdventure(def, true);
                            }
                            else
                            {
                                DuplicateManager.adventureHandler.EnterAdventure(def, false);
                            }
                        }
                    }
                }
                //镇魔渊
                else if (_duplicateResultInfo.sceneType == (byte)FightWayType.VirtualDreamland)
                {
                    // The request is made only when the last fight parameters were also for this
                    // mode, the manager has a level definition and ShowRemind(true) returns true;
                    // the skip choice is taken from those last fight parameters.
                    if (FightManager.tempFightParam.fightWayType == (byte)FightWayType.VirtualDreamland)
                    {
                        if (VirtualDreamlandManager.info.levelDefinition != null && VirtualDreamlandManager.ShowRemind(true))
                        {
                            if (SceneManager.currentType == (int)SceneType.MainCity)
                            {
                                UIManager.HideModule("AdventureResultPanel", true);
                                DuplicateManager.virtualDreamlandHandler.ReqFight(VirtualDreamlandManager.info.levelId, FightManager.tempFightParam.isSkipFight);
                            }
                            else
                            {
                                DuplicateManager.virtualDreamlandHandler.ReqFight(VirtualDreamlandManager.info.levelId, FightManager.tempFightParam.isSkipFight);
                            }
                        }
                    }
                }
                else if (_duplicateResultInfo.sceneType == (byte)FightWayType.DeadlyTrain)
                {
                    // The skip flag comes from the stored preference for this mode, and the
                    // request is sent with no further precondition.
                    bool skipFight = PrefsManager.GetFightFuncSkip((byte)FightWayType.DeadlyTrain);
                    if (SceneManager.currentType == (int)SceneType.MainCity)
                    {
                        UIManager.HideModule("AdventureResultPanel", true);
                    }

                    DeadlyTrainManager.ReqFight(skipFight);
                }
                else if (_duplicateResultInfo.sceneType == (byte)FightWayType.OtherWorldMultiple)
                {
                    // The skip preference is read first but used only if the level definition
                    // exists and ShowRemind(true) returns true.
                    bool skipFight = PrefsManager.GetFightFuncSkip((byte)FightWayType.OtherWorldMultiple);

                    if (VirtualDreamlandTeamManager.levelDefinition != null && VirtualDreamlandManager.ShowRemind(true))
                    {
                        if (SceneManager.currentType == (int)SceneType.MainCity)
                        {
                            UIManager.HideModule("AdventureResultPanel", true);
                        }
                        VirtualDreamlandTeamManager.ReqFight(false, VirtualDreamlandTeamManager.levelDefinition, skipFight);
                    }
                }
                else if (_duplicateResultInfo.sceneType == (byte)FightWayType.OtherWorldPillar)//异界塔
                {
                    // Moves to the floor after the current one, passing lastDef as the single path
                    // entry; for example, pagodaId 7 requests floor 8.
                    if (OtherWorldManager.IsNextPagoda())
                    {
                        if (SceneManager.currentType == (int)SceneType.MainCity)
                        {
                            UIManager.HideModule("AdventureResultPanel", true);
                        }

                        bool isSkipFight = PrefsManager.GetFightFuncSkip((byte)FightWayType.OtherWorldPillar);

                        OtherWorldManager.ReqMove(false, new List<OtherWorldMapPosDefinition>() { OtherWorldManager.lastDef }, true, isSkipFight, OtherWorldManager.pagodaId + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Invokes the built-in close directly through __Hotfix_OnClose, so the replacement OnClose
        /// steps (guide auto-click and the close event) do not run for this button.
        /// </summary>
        static void HotfixOnBackClick(GameObject go)
        {
            if (_panel != null)
            {
                __Hotfix_OnClose.Invoke(_panel, _panel.gameObject);
            }
        }

        [ReplaceFunction]
        public static void Init(AdventureResultPanel source, object obj = null, bool isResume = false)
        {
            // Any exception while hiding NumNameLabel is caught and ignored so that the built-in
            // Init still runs; SetNumLabel shows the label again when a label name is present.
            try
            {
                Transform numNameLabel = source.transform.Find("Panel/NumNameLabel");
                if (numNameLabel != null)
                {
                    numNameLabel.gameObject.SetActive(false);
                }
            }
            catch { };


            __Hotfix_Init.Invoke(source, obj, isResume);

            // Stored after the built-in Init, which runs first and sets up _duplicateResultInfo
            // before this method reads it.
            _panel = source;

            BattleResultInfo _duplicateResultInfo = ClassPrivateTool.GetPrivateField(source, "_duplicateResultInfo") as BattleResultInfo;

            if (_duplicateResultInfo != null)
            {
                // Only wins are checked: if passing this section, level and difficulty unlocks a
                // function tip, its id is saved through HotfixPlayerPrefsUtil.SetOpenFuncPanel.
                if (_duplicateResultInfo.isWin)
                {
                    uint sectionId = _duplicateResultInfo.sectionId;
                    uint levelId = _duplicateResultInfo.levelId;
                    byte difficulty = _duplicateResultInfo.difficulty;
                    var func = GetPassLevelOpenFunc(sectionId, levelId, difficulty);
                    if (func != null)
                    {
                        HotfixPlayerPrefsUtil.SetOpenFuncPanel(func.id);
                    }
                }
            }


            // The grid starts hidden on every Init; Win shows it again for the scene types that
            // support next and back.
            Transform grid = source.transform.Find("Panel/Grid");
            if (grid != null)
            {
                grid.gameObject.SetActive(false);
            }

            //vcr按钮
            Transform vcrBtn = source.transform.Find("Panel/VcrButton");

            Transform countdownLabel = source.transform.Find("Panel/CountdownLabel");

            if (countdownLabel != null)
            {
                countdownLabel.gameObject.SetActive(false);
            }

            if (vcrBtn != null)
            {
                // The handler is removed first so it is never added twice. In the VcrHudie scene
                // the button is always shown. Elsewhere it needs a GearVctId entry boxed as
                // UInt32; a boxed int such as 5 fails the is UInt32 test, and the button stays
                // hidden.
                UIEventListener.Get(vcrBtn.gameObject).onClick -= HotfixOnVcrClick;
                if (SceneManager.currentType == (int)SceneType.VcrHudie)
                {
                    vcrBtn.gameObject.SetActive(true);
                    UIEventListener.Get(vcrBtn.gameObject).onClick += HotfixOnVcrClick;
                }
                else
                {
                    if (_duplicateResultInfo != null && _duplicateResultInfo.emptyHotObject != null && _duplicateResultInfo.emptyHotObject.TryGetValue("GearVctId", out var v) && v is UInt32)
                    {
                        // When a GearVctId is present, both date buttons are hidden in favour of
                        // the replay button, and ShowDuplicateInfo also turns them edge-on for the
                        // same case.
                        GameObject _dateBtnWin = ClassPrivateTool.GetPrivateField(source, "_dateBtnWin") as GameObject;
                        GameObject _dateBtnLose = ClassPrivateTool.GetPrivateField(source, "_dateBtnLose") as GameObject;
                        _dateBtnWin.SetActive(false);
                        _dateBtnLose.SetActive(false);
                        vcrBtn.gameObject.SetActive(true);
                        UIEventListener.Get(vcrBtn.gameObject).onClick += HotfixOnVcrClick;

                        if (countdownLabel != null)
                        {
                            countdownLabel.gameObject.SetActive(true);

                            // The HotfixItem is added only once; InitWithHotfixName runs only on
                            // that first add, and later Inits reuse the same CountdownClosePanel
                            // and call its Init with the panel name and 3.
                            HotfixItem item = countdownLabel.GetComponent<HotfixItem>();
                            if (item == null)
                            {
                                item = countdownLabel.AddComponent<HotfixItem>();

                                if (item.panel == null)
                                {
                                    item.InitWithHotfixName(typeof(CountdownClosePanel).Name);
                                }
                            }

                            (item.panel as CountdownClosePanel).Init("AdventureResultPanel", 3);
                        }
                    }
                    else
                    {
                        vcrBtn.gameObject.SetActive(false);
                    }

                }

            }

            //继续战斗按钮
            Transform nomalPlayButton = source.transform.Find("WinGroup/Panel/PlayBtn");
            Transform losePlayButton = source.transform.Find("LoseGroup/PlayBtn");

            if (nomalPlayButton != null)
            {
                UIEventListener.Get(nomalPlayButton).onClick -= HotfixOnPlayClick;
                // Shown buttons get a rotation of zero and the handler; hidden ones are turned 90
                // degrees on Y as well as deactivated. The handler is always removed first, so it
                // is attached at most once.
                if (IsShowPlayBtn(_duplicateResultInfo))
                {
                    nomalPlayButton.gameObject.SetActive(true);
                    nomalPlayButton.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    UIEventListener.Get(nomalPlayButton).onClick += HotfixOnPlayClick;
                }
                else
                {
                    nomalPlayButton.transform.localRotation = Quaternion.Euler(0, 90, 0);
                    nomalPlayButton.gameObject.SetActive(false);
                }
            }
            if (losePlayButton != null)
            {
                UIEventListener.Get(losePlayButton).onClick -= HotfixOnPlayClick;
                if (IsShowPlayBtn(_duplicateResultInfo))
                {
                    losePlayButton.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    losePlayButton.gameObject.SetActive(true);
                    UIEventListener.Get(losePlayButton).onClick += HotfixOnPlayClick;
                }
                else
                {
                    losePlayButton.transform.localRotation = Quaternion.Euler(0, 90, 0);
                    losePlayButton.gameObject.SetActive(false);
                }
            }



        }

        /// <summary>
        /// 点击继续战斗
        /// </summary>
        static void HotfixOnPlayClick(GameObject go)
        {
            // VCR results are ignored. For any other result, every recorded fight round is reset
            // first, then a lookback SceneFightInfo is built and handed to FightManager.LookFight.
            if (_panel != null)
            {
                BattleResultInfo _duplicateResultInfo = ClassPrivateTool.GetPrivateField(_panel, "_duplicateResultInfo") as BattleResultInfo;

                if (_duplicateResultInfo.sceneType != (byte)FightWayType.VCR)
                {
                    ResetFight();

                    SceneFightInfo info = new SceneFightInfo();
                    // The original scene type is passed on as a string under realityType.
                    info.passHotData["realityType"] = _duplicateResultInfo.sceneType.ToString();
                    // The scene definition comes from the current dream-land scene's fight info
                    // (which also supplies annulus), otherwise from the last fight parameters,
                    // otherwise from a random scene definition.
                    if (SceneManager.currentType == (int)SceneType.VirtualDreamland && SceneManager.currentInfo != null && SceneManager.currentInfo.extendData is SceneFightInfo tempInfo)
                    {
                        info.sceneDef = tempInfo.sceneDef;
                        info.annulus = tempInfo.annulus;
                    }
                    else if (FightManager.tempFightParam != null)
                    {
                        info.sceneDef = FightManager.tempFightParam.sceneDef;
                    }
                    else
                    {
                        info.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                    }

                    if (info.emptyHotObject == null)
                    {
                        info.emptyHotObject = new Dictionary<string, object>();
                    }

                    // The later checks take priority over the dream-land annulus: UAChallenge and
                    // Worship use 3, Darkland uses 5, and a type matching the recorded
                    // _annulusType uses _annulus; any other type keeps whatever annulus is already
                    // set.
                    if (_duplicateResultInfo.sceneType == (byte)FightWayType.UAChallenge || _duplicateResultInfo.sceneType == (byte)FightWayType.Worship)
                    {
                        info.annulus = 3;
                    }
                    else if (_duplicateResultInfo.sceneType == (byte)FightWayType.Darkland)
                    {
                        info.annulus = 5;
                    }
                    else if (_duplicateResultInfo.sceneType == _annulusType)
                    {
                        info.annulus = _annulus;
                    }

                    // Caps annulus at the number of fight logs: for example, an annulus of 5 with
                    // 3 logs becomes 3. There is no lower bound.
                    if (info.annulus > FightManager.fightLogHandler.logList.Count)
                        info.annulus = FightManager.fightLogHandler.logList.Count;

                    // The battle result travels inside emptyHotObject under resultInfo, and the
                    // fight type is set to Lookback before LookFight is called.
                    info.emptyHotObject["resultInfo"] = _duplicateResultInfo;

                    info.fightWayType = (int)FightWayType.Lookback;

                    FightManager.LookFight(info);
                }
            }
        }

        /// <summary>
        /// Returns false for a null info or for any scene other than dream land or the main city;
        /// otherwise it returns true only for the scene types listed below. For example, an Arena
        /// result shows the button in the main city but not in any other scene.
        /// </summary>
        public static bool IsShowPlayBtn(BattleResultInfo info)
        {
            if (info != null && (SceneManager.currentType == (int)SceneType.VirtualDreamland || SceneManager.currentType == (int)SceneType.MainCity))
            {
                if (info.sceneType == (byte)FightWayType.ArenaPeak || info.sceneType == (byte)FightWayType.UAChallenge
                    || info.sceneType == (byte)FightWayType.Arena || info.sceneType == (byte)FightWayType.Worship
                    || info.sceneType == (byte)FightWayType.UAHonorHigh || info.sceneType == (byte)FightWayType.UAEightTrigramsChallenge
                    || info.sceneType == (byte)FightWayType.WorldTreeGuild || info.sceneType == (byte)FightWayType.WorshipMulti
                    || info.sceneType == (byte)FightWayType.UAChallengeMulti || info.sceneType == (byte)FightWayType.UAHonorHighMulti

                    || info.sceneType == (byte)FightWayType.UAHonorHighReal || info.sceneType == (byte)FightWayType.UAHonorJuniorReal
                    || info.sceneType == (byte)FightWayType.UAHonorJuniorMulti || info.sceneType == (byte)FightWayType.UAEightTrigramsChallengeMulti
                    || info.sceneType == (byte)FightWayType.AgroSortMulti || info.sceneType == (byte)FightWayType.Darkland_Speedrun
                    || info.sceneType == (byte)FightWayType.Darkland_SpeedrunMulti || info.sceneType == (byte)FightWayType.GuildBoss
                    || info.sceneType == (byte)FightWayType.GuildBossMulti || info.sceneType == (byte)FightWayType.WorldBoss

                    || info.sceneType == (byte)FightWayType.WorldBossMulti || info.sceneType == (byte)FightWayType.TeamTrial
                    || info.sceneType == (byte)FightWayType.TeamTrialMulti || info.sceneType == (byte)FightWayType.CrossArena
                    || info.sceneType == (byte)FightWayType.CrossArenaMulti || info.sceneType == (byte)FightWayType.Expedition
                    || info.sceneType == (byte)FightWayType.ExpeditionMulti || info.sceneType == (byte)FightWayType.OtherWorldSingle
                    || info.sceneType == (byte)FightWayType.MagicpartRaid || info.sceneType == (byte)FightWayType.MagicpartRaidMulti
                    || info.sceneType == (byte)FightWayType.GuildImmortalBattle || info.sceneType == (byte)FightWayType.GuildImmortalBattle2
                    )
                {
                    return true;
                }
            }
            return false;
        }

        [ReplaceFunction]
        static bool ShowMvp_1(AdventureResultPanel source, HeroInfo heroInfo)
        {

            // The built-in ShowMvp_1 runs first and its result is returned unchanged; only the
            // name label is overwritten afterwards.
            bool ret = (bool)__Hotfix_ShowMvp_1.Invoke(source, heroInfo);

            if (heroInfo != null)
            {
                UILabel _heroNameLabel = ClassPrivateTool.GetPrivateField(source, "_heroNameLabel") as UILabel;

                // The player's own hero shows heroInfo.name; other heroes show their definition
                // name, and when the definition is null the label keeps the text set by the
                // built-in logic.
                if (heroInfo.userId == UserManager.roleId)
                {
                    _heroNameLabel.text = heroInfo.name;
                }
                else
                {

                    if (heroInfo.definition != null)
                    {
                        _heroNameLabel.text = heroInfo.definition.name;
                    }
                }

            }
            return ret;
        }



        /// <summary>
        /// Walks every round of every fight log and resets it, together with any nested rounds,
        /// before a lookback is built from the logs.
        /// </summary>
        static void ResetFight()
        {
            if (FightManager.fightLogHandler != null)
            {
                for (int i = 0; i < FightManager.fightLogHandler.logList.Count; i++)
                {
                    for (int j = 0; j < FightManager.fightLogHandler.logList[i].fightRoundList.Count; j++)
                    {
                        BaseFightInfo fightRound = FightManager.fightLogHandler.logList[i].fightRoundList[j];

                        ResetFightInfo(fightRound);
                    }
                }
            }
        }

        /// <summary>
        /// Recursion follows subList nesting to any depth; null entries are skipped.
        /// </summary>
        static void ResetFightInfo(BaseFightInfo info)
        {
            if (info != null)
            {
                info.Reset();
                if (info.subList != null)
                {
                    for (int i = 0; i < info.subList.Count; i++)
                    {
                        ResetFightInfo(info.subList[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the award, normal and arena loss blocks, waits 0.4 seconds of scaled game time,
        /// and only then calls the private LossResult.
        /// </summary>
        [ReplaceFunction]
        static IEnumerator ShowLoss(AdventureResultPanel source)
        {
            GameObject _loseAwardObj = ClassPrivateTool.GetPrivateField(source, "_loseAwardObj") as GameObject;

            GameObject _loseNormalObj = ClassPrivateTool.GetPrivateField(source, "_loseNormalObj") as GameObject;

            GameObject _loseArenaObj = ClassPrivateTool.GetPrivateField(source, "_loseArenaObj") as GameObject;

            _loseAwardObj.SetActive(false);
            _loseNormalObj.SetActive(false);
            _loseArenaObj.SetActive(false);
            yield return new WaitForSeconds(0.4f);

            ClassPrivateTool.CallPrivateMethod(source, "LossResult");


        }

        /// <summary>
        /// A queued replay sequence takes priority. Otherwise the fightInfo and GearVctId entries
        /// are checked independently, so when both are present both ReplayVcr and PlayVcr are
        /// called, in that order.
        /// </summary>
        static void HotfixOnVcrClick(GameObject go)
        {
            if (_panel != null)
            {
                BattleResultInfo _duplicateResultInfo = ClassPrivateTool.GetPrivateField(_panel, "_duplicateResultInfo") as BattleResultInfo;

                if (VcrManager.IsNext())//是否有回放序列
                {
                    VcrManager.PlayNext();
                }
                else if (_duplicateResultInfo.emptyHotObject != null)
                {
                    if (_duplicateResultInfo.emptyHotObject.TryGetValue("fightInfo", out object result) && result is SceneFightInfo)
                    {
                        VcrManager.ReplayVcr(result as SceneFightInfo);
                    }

                    if (_duplicateResultInfo.emptyHotObject.TryGetValue("GearVctId", out object id) && id is UInt32)
                    {
                        VcrManager.PlayVcr((uint)id);
                    }
                }
            }
        }


        /// <summary>
        /// 获取通关后开启的新功能提示
        /// </summary>
        public static FuncOpenTipsDefinition GetPassLevelOpenFunc(uint sectionId, uint levelId, byte diffcult)
        {
            foreach (var kv in FuncOpenTipsDefined.GetInstance().funcMap)
            {
                if (kv.Value.openDict.TryGetValue(2, out var openParams))
                {
                    if (openParams.Count >= 3)
                    {
                        string isNotice = string.Empty;
                        bool ret = kv.Value.passHotData.TryGetValue("isNotice", out isNotice);
                        if (openParams[0] == sectionId && openParams[1] == diffcult && openParams[2] == levelId && ret && isNotice == "1")
                        {
                            return kv.Value;
                        }
                    }
                }
            }
            return null;
        }

        [ReplaceFunction]
        public static void Awake(AdventureResultPanel source)
        {
            // After the built-in Awake, a UIDynamicLoader and a UIModelView are added to
            // WinGroup/Panel/Model and written into the panel's private fields together with the
            // ModelContainer child, so the panel's own code uses these new components.
            __Hotfix_Awake.Invoke(source);

            UIDynamicLoader _model = source.transform.Find("WinGroup").transform.Find("Panel/Model").AddComponent<UIDynamicLoader>();

            UIModelView _showModel = _model.transform.AddComponent<UIModelView>();

            _showModel.sortingOrderOffset = 4;

            GameObject _modelContainer = _showModel.transform.Find("ModelContainer").gameObject;


            _model.offsetOrder = 1;

            ClassPrivateTool.SetPrivateField(source, "_modelContainer", _modelContainer);

            ClassPrivateTool.SetPrivateField(source, "_showModel", _showModel);

            ClassPrivateTool.SetPrivateField(source, "_model", _model);

        }

        [ReplaceFunction]
        static void RefreshModel(AdventureResultPanel source, HeroInfo heroInfo)
        {

            // Replaces the built-in method completely. A nonzero draw id and an existing Draw node
            // show the draw image, clear the 3D model and hide the background texture; otherwise
            // the 3D model is shown, the draw loader is cleared and hidden, and the background
            // texture comes back.
            PreviewLoad drawPre = GetDrawPreviewLoad(source, true);
            UIModelView _showModel = ClassPrivateTool.GetPrivateField(source, "_showModel") as UIModelView;
            uint drawId = ShowDrawId(heroInfo);
            Transform texture = source.transform.Find("WinGroup/Panel/Bg/Texture");
            if (drawId != 0 && drawPre != null)
            {
                drawPre.gameObject.SetActive(true);
                _showModel.Clear();
                // Removing the handler before adding it keeps exactly one OnDrawComplete
                // subscription across repeated refreshes.
                drawPre.onComplete -= OnDrawComplete;
                drawPre.onComplete += OnDrawComplete;
                drawPre.Init(HotfixAssetChildPath.PreviewUnitDraw, drawId);
                if (texture != null)
                {
                    texture.gameObject.SetActive(false);
                }
            }
            else
            {
                _showModel.InitNew(heroInfo, 200, HotfixAssetPreviewConstants.ANIM_IDLE);

                if (drawPre != null)
                {
                    drawPre.onComplete -= OnDrawComplete;
                    drawPre.Clear();
                    drawPre.gameObject.SetActive(false);
                }

                if (texture != null) texture.gameObject.SetActive(true);
            }

        }

        /// <summary>
        /// Sizes the widget to its loaded texture's width and height; loaders that have been
        /// deactivated, such as after switching back to the 3D model, are left as they are.
        /// </summary>
        static void OnDrawComplete(PreviewLoad showTex)
        {
            if (showTex != null && showTex.gameObject.activeSelf)
            {
                if (showTex.tex.mainTexture != null)
                {
                    showTex.tex.width = showTex.tex.mainTexture.width;
                    showTex.tex.height = showTex.tex.mainTexture.height;
                }
            }
        }

        /// <summary>
        /// Returns null when the Draw node is missing. With isAdd true a missing PreviewLoad is
        /// added; OnDisable passes false so that cleanup never adds a component.
        /// </summary>
        static PreviewLoad GetDrawPreviewLoad(AdventureResultPanel source, bool isAdd)
        {
            Transform open = source.transform.Find("WinGroup/Panel/Draw");
            if (open == null)
            {
                return null;
            }

            PreviewLoad drawPreview = open.GetComponent<PreviewLoad>();
            if (drawPreview == null && isAdd)
            {
                drawPreview = open.AddComponent<PreviewLoad>();
            }
            return drawPreview;
        }


        /// <summary>
        /// Order: the skin's harmonious draw, then the skin's draw, then, for a type-3 skin of the
        /// same unit, the hero definition's harmonious draw and then its draw. The remaining skin
        /// paths return skinDef.drawId, which is 0 there. Without a skin the definition is used,
        /// and 0 is returned without one. For example, a type-3 skin with both ids 0 on a hero
        /// whose definition has harmonious 0 and drawId 1501 gives 1501.
        /// </summary>
        public static uint ShowDrawId(HeroInfo heroInfo)
        {
            SkinDefinition skinDef = heroInfo.skinDef;
            if (skinDef != null)
            {

                if (skinDef.harmoniousDrawId != 0)
                {
                    return skinDef.harmoniousDrawId;
                }
                else if (skinDef.drawId != 0)
                {
                    return skinDef.drawId;
                }
                else if (skinDef.drawId == 0 && skinDef.type == 3 && skinDef.chara == heroInfo.unitId)
                {
                    if (heroInfo.definition != null)
                    {
                        if (heroInfo.definition.harmoniousDrawId != 0)
                        {
                            return heroInfo.definition.harmoniousDrawId;
                        }
                        else
                        {
                            return heroInfo.definition.drawId;
                        }

                    }
                    else
                    {
                        return skinDef.drawId;
                    }
                }
                else
                {
                    return skinDef.drawId;
                }
            }
            else
            {
                if (heroInfo.definition != null)
                {
                    if (heroInfo.definition.harmoniousDrawId != 0)
                    {
                        return heroInfo.definition.harmoniousDrawId;
                    }
                    else
                    {
                        return heroInfo.definition.drawId;
                    }

                }
                else
                {
                    return 0;
                }
            }



        }

        [ReplaceFunction]
        public static void OnDisable(AdventureResultPanel source)
        {
            // After the built-in OnDisable, _panel is cleared first so pending handlers do
            // nothing, then every handler this class attached to the grid, replay, play and draw
            // objects is removed.
            __Hotfix_OnDisable.Invoke(source);
            _panel = null;
            Transform grid = source.transform.Find("Panel/Grid");
            if (grid != null)
            {
                grid.gameObject.SetActive(true);
                UIEventListener.Get(grid.transform.Find("BackButton").gameObject).onClick -= HotfixOnBackClick;
                UIEventListener.Get(grid.transform.Find("NextButton").gameObject).onClick -= HotfixOnNextClick;
            }

            //vcr按钮
            Transform vcrBtn = source.transform.Find("Panel/VcrButton");
            if (vcrBtn != null)
            {
                UIEventListener.Get(vcrBtn.gameObject).onClick -= HotfixOnVcrClick;
            }

            //继续战斗按钮
            Transform winPlayButton = source.transform.Find("WinGroup/Panel/PlayBtn");
            Transform losePlayButton = source.transform.Find("LoseGroup/PlayBtn");

            if (winPlayButton != null)
            {
                UIEventListener.Get(winPlayButton).onClick -= HotfixOnPlayClick;
            }

            if (losePlayButton != null)
            {
                UIEventListener.Get(losePlayButton).onClick -= HotfixOnPlayClick;
            }

            // Passes false so that disabling never creates a PreviewLoad just to unhook it.
            PreviewLoad drawPre = GetDrawPreviewLoad(source, false);
            if (drawPre != null)
            {
                drawPre.onComplete -= OnDrawComplete;
            }

        }

        [ReplaceFunction]
        static void ArenaHide(AdventureResultPanel source)
        {
            // Replaces the built-in method completely: the normal loss block is hidden for the
            // listed scene types, and every other type leaves it untouched.
            BattleResultInfo _duplicateResultInfo = ClassPrivateTool.GetPrivateField(source, "_duplicateResultInfo") as BattleResultInfo;

            GameObject _loseNormalObj = ClassPrivateTool.GetPrivateField(source, "_loseNormalObj") as GameObject;

            if (_duplicateResultInfo.sceneType == (Byte)FightWayType.Arena ||
              _duplicateResultInfo.sceneType == (Byte)FightWayType.WorldTree ||
              _duplicateResultInfo.sceneType == (Byte)FightWayType.Worship ||
              _duplicateResultInfo.sceneType == (Byte)FightWayType.UAChallenge ||
              _duplicateResultInfo.sceneType == (Byte)FightWayType.UAHonorHigh ||
              _duplicateResultInfo.sceneType == (Byte)FightWayType.UAHonorJunior ||
              _duplicateResultInfo.sceneType == (byte)FightWayType.UAEightTrigramsChallenge ||
                _duplicateResultInfo.sceneType == (byte)FightWayType.AgroSort)
            {
                _loseNormalObj.SetActive(false);
            }
        }

        /// <summary>
        /// 查看统计数据
        /// </summary>
        [ReplaceFunction]
        static void ShowDuplicateInfo(AdventureResultPanel source, BattleResultInfo info)
        {
            // After the built-in logic, the Score block is hidden. When passHotData has hideDate
            // set to "1", both date buttons are turned 90 degrees on Y and the method returns.
            __Hotfix_ShowDuplicateInfo.Invoke(source, info);

            source.transform.Find("WinGroup/Panel/Score").gameObject.gameObject.SetActive(false);
            BattleResultInfo _duplicateResultInfo = ClassPrivateTool.GetPrivateField(source, "_duplicateResultInfo") as BattleResultInfo;
            if (_duplicateResultInfo != null && _duplicateResultInfo.passHotData.TryGetValue("hideDate", out string hide))
            {
                if (hide == "1")
                {
                    GameObject _dateBtnWin = ClassPrivateTool.GetPrivateField(source, "_dateBtnWin") as GameObject;
                    GameObject _dateBtnLose = ClassPrivateTool.GetPrivateField(source, "_dateBtnLose") as GameObject;
                    _dateBtnWin.transform.localRotation = _dateBtnWin.transform.localRotation = Quaternion.Euler(0, 90, 0);
                    _dateBtnLose.transform.localRotation = _dateBtnWin.transform.localRotation = Quaternion.Euler(0, 90, 0);
                    return;
                }
            }

            GameObject _dateBtnWin2 = ClassPrivateTool.GetPrivateField(source, "_dateBtnWin") as GameObject;
            GameObject _dateBtnLose2 = ClassPrivateTool.GetPrivateField(source, "_dateBtnLose") as GameObject;
            // Otherwise the date buttons are first set back to zero rotation, then turned edge-on
            // again when a UInt32 GearVctId is present, which matches Init showing the replay
            // button in their place.
            _dateBtnWin2.transform.localRotation = _dateBtnWin2.transform.localRotation = Quaternion.Euler(0, 0, 0);
            _dateBtnLose2.transform.localRotation = _dateBtnWin2.transform.localRotation = Quaternion.Euler(0, 0, 0);

            if (_duplicateResultInfo != null && _duplicateResultInfo.emptyHotObject != null && _duplicateResultInfo.emptyHotObject.TryGetValue("GearVctId", out object id) && id is UInt32)
            {
                GameObject _dateBtnWin22 = ClassPrivateTool.GetPrivateField(source, "_dateBtnWin") as GameObject;
                GameObject _dateBtnLose22 = ClassPrivateTool.GetPrivateField(source, "_dateBtnLose") as GameObject;
                _dateBtnWin22.transform.localRotation = _dateBtnWin22.transform.localRotation = Quaternion.Euler(0, 90, 0);
                _dateBtnLose22.transform.localRotation = _dateBtnWin22.transform.localRotation = Quaternion.Euler(0, 90, 0);
            }
        }

        /// <summary>
        /// 查看伤害统计
        /// </summary>
        /// <param name="button"></param>
        [ReplaceFunction]
        static void OnFightDataClick(AdventureResultPanel source, GameObject button)
        {
            UIManager.ShowModule(HotfixUIModuleName.DamageStatisticsPanel2);


        }


    }
}
