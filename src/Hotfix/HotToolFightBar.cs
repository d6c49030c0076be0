/*
 * Replaces ToolFightBar methods to adjust panel order, guard the boss button, run an offline-time
 * progress bar and play reward effects during auto-fight. OnEnable fills the shared static fields
 * and subscribes to level-up, AI-state, module show and hide, adventure-result close and
 * per-second tick events. OnDisable clears those fields and removes the subscriptions, so the
 * callbacks rely on running only between the two. Level-ups move auto-fight to the next level once
 * the current one is passed, and refresh the boss fire effect. When a module shows while the
 * ToolBar counts as full, the fight scene's delayInterval is set very high; a hide while it is not
 * full sets it back to 0.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.App.Item;
using wxb;
using System.Reflection;
using Dalnoro.App.Chat;
using Dalnoro.App.UI;
using Dalnoro.App.Fight;
using Dalnoro.Enums;
using Dalnoro.App.Duplicate;
using Dalnoro.App.User;
using Dalnoro.Module;
using Dalnoro.App.Unit;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Qingame.Utils;
namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Module.ToolFightBar))]
    class HotToolFightBar
    {
        /// <summary>
        /// _toolFightBar and toolFightBar are both set in OnEnable and cleared in OnDisable;
        /// different handlers read one or the other.
        /// </summary>
        static ToolFightBar _toolFightBar;
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnBossClick;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_AdventureHandler_OnChooseLevelToAutoFight;
        private static wxb.Hotfix __Hotfix_RefreshEffecty;
        /// <summary>
        /// Bound in OnEnable and cleared in OnDisable; RefreshTimeShow writes to them on every
        /// tick.
        /// </summary>
        public static UIProgressBar _timeBar;
        public static UILabel _timeLabel;
        private static ToolFightBar toolFightBar;
        [ReplaceFunction]
        public static void Awake(ToolFightBar fightBar)
        {
            __Hotfix_Awake.Invoke(fightBar);
            // Needs a Panel child; when it has a UIPanel, the panel gets order offset -1 and a
            // clip region of 1800 by 800.
            UIPanel rootpanel = fightBar.transform.Find("Panel").GetComponent<UIPanel>();
            if(rootpanel != null)
            {
                rootpanel.addOrder = -1;
                rootpanel.baseClipRegion= new Vector4(0, 0, 1800, 800);
            }
        }

        [ReplaceFunction]
        public static void Init(ToolFightBar fightBar)
        {
            // Names are turned off before base Init runs.
            FightManager.isShowName = false;
            __Hotfix_Init.Invoke(fightBar);

            Transform receiveButton = fightBar.transform.Find("ReceiveBtn/BeforeSpine");
            if (receiveButton != null)
            {
                UIUtil.UpdatePanelOrder(receiveButton.GetComponent<UIPanel>(), 1);
            }

            if(receiveButton != null)
            {
                receiveButton = fightBar.transform.Find("Panel/Icon");
                UIUtil.UpdatePanelOrder(receiveButton.GetComponent<UIPanel>(), 1);
            }

            // Changes the boss button's beforeEffect panel order by 1, and only when that child
            // exists.
            Transform before = fightBar.transform.Find("BossButton/beforeEffect");
            if (before != null)
            {
                UIUtil.UpdatePanelOrder(before.GetComponent<UIPanel>(), 1);
            }
            
            FightButtonEffectShow();
        }
        /// <summary>
        /// Holds the three ReceiveBtn effect transforms filled in OnEnable; PlayResoucesEffect
        /// cycles through them using effectIndex.
        /// </summary>
        public static List<Transform> Effects = new List<Transform>();
        public static int effectIndex = 0;
        [ReplaceFunction]
        static void OnBossClick(ToolFightBar fightBar, GameObject go)
        {
            // Intercepts the boss click only when the current level is already passed. With no
            // next level it shows the cleared tip. If the next level can't be fought it returns,
            // showing the level tip when the user is below its openLevel. In every other case base
            // OnBossClick runs.
            LevelDefinition currentLevel = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
            if (DuplicateManager.adventureHandler.GetLevelIsPass(currentLevel.sectionId, currentLevel.difficulty, currentLevel.id))
            {
                LevelDefinition nextLevel = DuplicateManager.adventureHandler.GetNextLevel(currentLevel);
                if(nextLevel != null)
                {
                    if (!DuplicateManager.adventureHandler.CheckIsCanFight(nextLevel.sectionId, nextLevel.difficulty,nextLevel.id))
                    {
                        if (currentLevel != null && UserManager.level < nextLevel.openLevel)
                        {
                            ToolRightBar.DispatchShowTips();
                        }
                        return;
                    }
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("副本已通关"));
                    return;
                }
            }
            __Hotfix_OnBossClick.Invoke(fightBar, go);
        }
        [ReplaceFunction]
        static void OnEnable(ToolFightBar fightBar)
        {
            _toolFightBar = fightBar;
            __Hotfix_OnEnable.Invoke(fightBar);
            UserManager.OnLevelUpgrade += OnLevelUpgrade;
            FightUnitManager.OnAIStateInvoke += PlayResoucesEffect;

            if (IosArraignment.IsCloseVip)
            {
                Transform awardInfoShowDH = fightBar.transform.Find("AwardInfoShow/btnGrid");
                if (awardInfoShowDH != null)
                {
                    awardInfoShowDH.gameObject.SetActive(false);
                }
            }
            // Effects is rebuilt on each enable, and Clear keeps entries from earlier enables out.
            // A missing child is added as null and skipped when effects play.
            Effects.Clear();
            toolFightBar = fightBar;
            Effects.Add(toolFightBar.transform.Find("ReceiveBtn/Effect"));
            Effects.Add(toolFightBar.transform.Find("ReceiveBtn/Effect (1)"));
            Effects.Add(toolFightBar.transform.Find("ReceiveBtn/Effect (2)"));
            _timeLabel = fightBar.transform.Find("ReceiveBtn/Bar/Label").GetComponent<UILabel>();
            _timeBar = fightBar.transform.Find("ReceiveBtn/Bar").GetComponent<UIProgressBar>();
            // The local seconds counter starts from the auto-play total and RefreshTimeShow
            // advances it each second; the direct call fills the label before the first tick.
            _localTime = DuplicateManager.adventureHandler.duplicateAutoPlayInfo.GetAllTime();
            Tick.AddSecondsInvoke(RefreshTimeShow);
            RefreshTimeShow();
            UIManager.OnModuleHide += HotfixOnModuleHide;
            UIManager.OnModuleShow += HotfixOnModuleShow;
            HotAdventureResultPanel.OnAdventureResultPanelClickClose += OnAdventureResultPanelClickClose;
        }

        [ReplaceFunction]
        static void OnDisable(ToolFightBar fightBar)
        {
            _toolFightBar = null;
            __Hotfix_OnDisable.Invoke(fightBar);
            HotMainFightSceneHandler.ClearAll();
            UserManager.OnLevelUpgrade -= OnLevelUpgrade;
            // Hides the ReceiveBtn/Effect object so it does not stay lit after disable.
            Transform receiveButton = fightBar.transform.Find("ReceiveBtn/Effect");
            if (receiveButton != null)
            {
                receiveButton.gameObject.SetActive(false);
            }
            FightUnitManager.OnAIStateInvoke -= PlayResoucesEffect;
            Effects.Clear();
            toolFightBar = null;
            _timeLabel = null;
            _timeBar = null;
            Tick.RemoveSecondsInvoke(RefreshTimeShow);
            UIManager.OnModuleHide -= HotfixOnModuleHide;
            UIManager.OnModuleShow -= HotfixOnModuleShow;
            HotAdventureResultPanel.OnAdventureResultPanelClickClose -= OnAdventureResultPanelClickClose;
        }

        /// <summary>
        /// Set when a level change arrives while AdventureResultPanel is shown; closing that panel
        /// then runs RefreshUI once and clears the flag.
        /// </summary>
        static bool _isChange = false;
        private static void OnAdventureResultPanelClickClose()
        {
            if (_isChange)
            {
                _isChange = false;
                if(_toolFightBar != null)
                {
                    _toolFightBar.CallPrivateMethod("RefreshUI");
                }
            }
        }

        private static void HotfixOnModuleHide(string name, bool arg2)
        {
            // Once the ToolBar module is no longer covered as full, the fight scene's
            // delayInterval goes back to 0.
            if(toolFightBar!=null && !UIManager.ModuleIsFull("ToolBar"))
            {
                AdventureFightShow adventureFightShow = toolFightBar.GetPrivateField("_adventureFightShow") as AdventureFightShow;
                (adventureFightShow.GetPrivateField("fightSceneHandler") as MainFightSceneHandler).delayInterval = 0f;
            }
        }

        private static void HotfixOnModuleShow(string name, int arg2)
        {
            if (name != null)
            {
                // Any module show while ToolBar counts as full sets the fight scene's
                // delayInterval to 10000000000.
                if(UIManager.ModuleIsFull("ToolBar"))
                {
                    (((toolFightBar.GetPrivateField("_adventureFightShow") as AdventureFightShow).GetPrivateField("fightSceneHandler")) as MainFightSceneHandler).delayInterval = 10000000000f;
                }
            }
        }

        private static void OnLevelUpgrade(uint arg1, uint arg2)
        {
            // Once the current level is passed and a next level exists, auto-fight switches to
            // that level; the effect refresh runs in either case.
            LevelDefinition currentLevel = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
            if (DuplicateManager.adventureHandler.GetLevelIsPass(currentLevel.sectionId, currentLevel.difficulty, currentLevel.id))
            {
                LevelDefinition nextLevel = DuplicateManager.adventureHandler.GetNextLevel(currentLevel);
                if ((nextLevel != null))
                {
                    DuplicateManager.adventureHandler.ChooseLevelToAutoFight(nextLevel.sectionId, nextLevel.id,nextLevel.difficulty);
                }
            }
            FightButtonEffectShow();
        }

        public static void FightButtonEffectShow()
        {
            LevelDefinition currentLevel = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
            LevelDefinition nextLevel = DuplicateManager.adventureHandler.GetNextLevel(currentLevel);
            // The boss fire shows when a next level exists and its openLevel is at most the user's
            // level.
            if (nextLevel != null && nextLevel.openLevel <= UserManager.level)
            {
                ShowAdventureButtonEffect(toolFightBar, true);
            }else
            {
                ShowAdventureButtonEffect(toolFightBar, false);
            }
        }

        public static long _localTime = 0;

        public static void RefreshTimeShow()
        {
            int maxTime = HotVIPDefinitionUtil.GetNowVipMaxTime();
            // Counts up by one per call until it reaches the VIP cap. For example, with a cap of
            // 28800 and _localTime at 28799 it becomes 28800, the bar shows 1.0, and it stays
            // there.
            if(_localTime<maxTime)
            {
                _localTime = _localTime + 1;
            }
            _timeLabel.text = TimeUtil.Format((uint)_localTime);
            // The float cast keeps the fraction; integer division would give 0 until the counter
            // is full.
            _timeBar.value = _localTime / (float)maxTime;
        }
        [ReplaceFunction]
        public static void RefreshBox(ToolFightBar toolFightBar)
        {
            ItemSelector boxSelector = (ItemSelector)toolFightBar.GetPrivateField("_boxSelector");
            if (boxSelector != null)
            {
                int selectIndex = 0;
                // Box index from total seconds: under 1800 gives 0, under 5400 gives 1, under
                // 10800 gives 2, under 21600 gives 3, and anything else gives 4, so 6000 selects
                // 2. A total of zero also resets the local counter.
                long secondStamp = DuplicateManager.adventureHandler.duplicateAutoPlayInfo.GetAllTime();
                if(secondStamp == 0)
                {
                    _localTime = 0;
                }
                if (secondStamp < 1800)
                {
                    selectIndex = 0;
                }
                else if (secondStamp < 5400)
                {
                    selectIndex = 1;
                }
                else if (secondStamp < 10800)
                {
                    selectIndex = 2;
                }
                else if (secondStamp < 21600)
                {
                    selectIndex = 3;
                }
                else
                {
                    selectIndex = 4;
                }

                boxSelector.SelectIndex = selectIndex;
            }
        }

        public static void PlayResoucesEffect(FightUnitMobile unit)
        {
            // Only units in the AttackedIdle state play an effect. effectIndex goes 0, 1, 2 and
            // then wraps to 1, so after the first trigger only effects 1 and 2 alternate.
            if (unit != null && unit.currentState.stateType == AIState.AttackedIdle)
            {
                Transform Effect = Effects[effectIndex];
                effectIndex++;
                if (effectIndex > 2)
                {
                    effectIndex = 1;
                }
                // The coroutine is started on the bar only while the bar is active in the
                // hierarchy.
                if (Effect != null && toolFightBar.gameObject.activeInHierarchy)
                {
                    toolFightBar.StartCoroutine(EffectCoroutine(Effect));
                }
            }
        }

        public static System.Collections.IEnumerator EffectCoroutine(Transform Effect)
        {
            // The effect appears 1.8 s after the trigger and hides 1.0 s later.
            yield return new WaitForSeconds(1.8f);
            Effect.gameObject.SetActive(true);
            yield return new WaitForSeconds(1.0f);
            Effect.gameObject.SetActive(false);
        }
        public static void ShowAdventureButtonEffect(ToolFightBar toolFightBar, bool isShow)
        {
            // Toggles only the Huo child of the private _bossButton.
            GameObject bossButton = (GameObject)toolFightBar.GetPrivateField("_bossButton");
            bossButton.transform.Find("Huo").gameObject.SetActive(isShow);
        }

        [ReplaceFunction]
        static void AdventureHandler_OnChooseLevelToAutoFight(ToolFightBar fightBar)
        {
            if(_toolFightBar != null)
            {
                // While AdventureResultPanel is open, only the title is updated and _isChange
                // defers the full refresh to the panel's close. Otherwise the base handler runs
                // with the stored bar.
                if (UIManager.IsModuleView("AdventureResultPanel"))
                {
                    UILabel labelTitle = fightBar.GetPrivateField("_titleLabel") as UILabel;
                    LevelDefinition definition = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
                    labelTitle.text = definition.sectionName;
                    _isChange = true;
                    return;
                }
                __Hotfix_AdventureHandler_OnChooseLevelToAutoFight.Invoke(_toolFightBar);
            }
        }
        
        [ReplaceFunction]
        public static void RefreshEffecty(ToolFightBar panel, float previewTime)
        {
            // The current VIP time cap is written into ProjectDefined before the base method runs,
            // so the base reads the up-to-date cap.
            ProjectDefined.GetInstance().duplicateMaxTime = HotVIPDefinitionUtil.GetNowVipMaxTime();
            __Hotfix_RefreshEffecty.Invoke(panel, previewTime);
        }

    }
} 
