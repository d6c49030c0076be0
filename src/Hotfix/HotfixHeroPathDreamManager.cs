/*
 * Runs an automatic HeroPath fight loop by reacting to UI modules as they are shown.
 * HeroPathAutoFightHandler, reached through the static HotfixHeroPathDreamManager.autoHandler,
 * holds the remaining run count and two behaviours that hand control back and forth.
 * HeroPathAuto_1 handles battle results and either re-enters a fight or opens HeroPathAuto_2.
 * HeroPathAuto_2 picks a skill on the skill panel and, once the selection comes back, starts the
 * next fight and reopens HeroPathAuto_1. The loop ends when the count runs out, when the top level
 * is passed, or when a day reset falls within 10 seconds of the function's end time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Qingame.Utils;
using Qingame.Collections;
using Dalnoro.App.Report;
using Dalnoro.App.UI;
using Dalnoro;

namespace Dalnoro.Hotfix
{
    public static class HotfixHeroPathDreamManager
    {
        /// <summary>
        /// Holds the level id passed to the latest EnterFight call made by this loop; AutoOperation
        /// compares it with the top level to decide whether all levels are cleared.
        /// </summary>
        public static uint lastFightLevelId;
        /// <summary>
        /// 自动战斗控制
        /// </summary>
        public static HeroPathAutoFightHandler autoHandler = new HeroPathAutoFightHandler();
    }

    public class HeroPathAutoFightHandler
    {
        /// <summary>
        /// Remaining automatic runs, starting from HotProjectDefined.autoTimes; HeroPathAuto_1
        /// decrements this on each result panel and passes it to the mask.
        /// </summary>
        public int count = HotProjectDefined.autoTimes;
        public bool isOpenAlertPanel;
        public HeroPathAuto_1 heroPathAuto_1 = new HeroPathAuto_1();
        public HeroPathAuto_2 heroPathAuto_2 = new HeroPathAuto_2();
        private DateTime FuncEndTime;
        /// <summary>
        /// Entry point: resets the count, opens HeroPathAuto_1 (which shows the mask), stores the
        /// end time used by OnTimeReset and subscribes to time resets; Stop removes that
        /// subscription.
        /// </summary>
        public void Start()
        {
            count = HotProjectDefined.autoTimes;
            heroPathAuto_1.Open();
            FuncEndTime = HeroPathManager.GetEndTime();
            Dalnoro.App.TimeDate.TimeManager.AddTimeResetListener(OnTimeReset);
        }

        private void OnTimeReset(Enums.TimeResetType obj)
        {
            if (obj == TimeResetType.Zero)
            {
                // Only a Zero reset is checked. The loop stops when fewer than 10 seconds remain
                // before FuncEndTime, or when that time has already passed.
                if (App.TimeDate.TimeManager.GetServerLocalDateTime().AddSeconds(10) > FuncEndTime)
                {
                    App.UI.UIManager.HideModule(HotfixUIModuleName.AutoFightMaskPanel, true);
                    App.UI.UIManager.ShowAlert("DefaultAlertPanel", LangDefined.GetText("日期发生变更,自动战斗已中断"), null, null);
                    Stop();
                }
            }
        }

        /// <summary>
        /// Closes both behaviours; Close does nothing on a behaviour that is not open, so Stop can
        /// be called in either phase.
        /// </summary>
        public void Stop()
        {
            heroPathAuto_1.Close();
            heroPathAuto_2.Close();
            Dalnoro.App.TimeDate.TimeManager.RemoveTimeResetListener(OnTimeReset);
        }
    }

    /// <summary>
    /// Open and Close toggle the open flag, so OnStart and OnEnd run only once per transition, and
    /// repeated Open or Close calls are ignored.
    /// </summary>
    public class HeroPathAutoBehavour 
    {
        private bool open;
        public void Open()
        {
            if (!open)
            {
                open = true;
                OnStart();
            }
        }

        public void Close()
        {
            if (open)
            {
                open = false;
                OnEnd();
            }
        }

        protected virtual void OnStart()
        {

        }

        protected virtual void OnEnd()
        {

        }
    }

    public class HeroPathAuto_1 : HeroPathAutoBehavour
    {
        private Coroutine _conrotine;
        protected override void OnStart()
        {
            base.OnStart();
            UIManager.ShowModule(HotfixUIModuleName.AutoFightMaskPanel, HotfixHeroPathDreamManager.autoHandler.count);
            UIManager.OnModuleShow += OnModuleOpen;
        }

        /// <summary>
        /// Loading and battle panels re-show the mask over them. The result panel consumes one run
        /// and then either ends the loop or schedules AutoOperation, stopping any pending coroutine
        /// first so only one runs.
        /// </summary>
        private void OnModuleOpen(string name, int layer)
        {
            if (name == "LoadingScenePanel")
            {
                UIManager.ShowModule(HotfixUIModuleName.AutoFightMaskPanel);
            }

            if (name == "BattleInfoPanel")
            {
                UIManager.ShowModule(HotfixUIModuleName.AutoFightMaskPanel);
            }

            if (name == "AdventureResultPanel")
            {
                HotfixHeroPathDreamManager.autoHandler.count--;
                if (HotfixHeroPathDreamManager.autoHandler.count <= 0)
                {
                    App.UI.UIManager.ShowAlert("DefaultAlertPanel", LangDefined.GetText("自动战斗已完成"), null, null);
                    App.UI.UIManager.HideModule(HotfixUIModuleName.AutoFightMaskPanel, true);
                    HotfixHeroPathDreamManager.autoHandler.Stop();
                }
                else
                {
                    UIManager.ShowModule(HotfixUIModuleName.AutoFightMaskPanel, HotfixHeroPathDreamManager.autoHandler.count);
                    if (_conrotine != null)
                    {
                        Tick.StopCoroutineInvoke(_conrotine);
                        _conrotine = null;
                    }
                    _conrotine = Tick.StartCoroutineInvoke(AutoOperation());
                }
            }
        }

        /// <summary>
        /// Acts two seconds after a result panel appears, and only if that panel is still shown. A
        /// win either ends the loop once lastFightLevelId exceeds topLevel - 1, or hands over to
        /// HeroPathAuto_2 and closes the result panel. A loss re-enters a fight at TopLevel + 1
        /// right away without leaving this phase.
        /// </summary>
        private IEnumerator AutoOperation()
        {
            yield return new WaitForSeconds(2);
            var module = UIManager.GetModule("AdventureResultPanel");
            if (module != null)
            {
                if (!(module.gameObject == null) && module.gameObject.activeInHierarchy)
                {
                    AdventureResultPanel resultPanel = module.gameObject.GetComponent<AdventureResultPanel>();
                    var badge = resultPanel.GetPrivateField("_duplicateResultInfo", null) as BattleResultInfo;
                    if (badge.isWin)
                    {

                        // With topLevel 50, a win after fighting level 50 ends the loop, while a
                        // win on level 49 passes on to the skill step.
                        if (HotfixHeroPathDreamManager.lastFightLevelId > EternalNightmareDefined.GetInstance().topLevel - 1)
                        {
                            App.UI.UIManager.ShowAlert("DefaultAlertPanel", LangDefined.GetText("已通关，自动战斗已完成"), null, null);
                            App.UI.UIManager.HideModule(HotfixUIModuleName.AutoFightMaskPanel, true);
                            HotfixHeroPathDreamManager.autoHandler.Stop();
                            yield break;
                        }
                        // HeroPathAuto_2 is opened before the result panel is closed and before
                        // this phase ends, so its module listener is already subscribed for
                        // whatever is shown next.
                        HotfixHeroPathDreamManager.autoHandler.heroPathAuto_2.Open();
                        resultPanel.CallPrivateMethod("OnClose", new object[] { null });
                        Close();
                    }
                    else
                    {
                        bool bCheck = App.Prefs.PrefsManager.GetFightFuncSkip(33);
                        // The level id is recorded before EnterFight so that the win check on the
                        // next result sees the level just fought.
                        HotfixHeroPathDreamManager.lastFightLevelId = HeroPathDreamManager.TopLevel + 1;
                        HeroPathDreamManager.EnterFight(HeroPathDreamManager.TopLevel + 1, false, bCheck);
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes and stops any pending AutoOperation, so no scheduled action fires after
        /// this phase closes.
        /// </summary>
        protected override void OnEnd()
        {
            UIManager.OnModuleShow -= OnModuleOpen;
            if (_conrotine != null)
            {
                Tick.StopCoroutineInvoke(_conrotine);
                _conrotine = null;
            }
        }
    }

    public class HeroPathAuto_2 : HeroPathAutoBehavour
    {
        private Coroutine _conrotine;
        protected override void OnStart()
        {
            base.OnStart();
            UIManager.OnModuleShow += OnModuleOpen;
            HeroPathDreamManager.OnSkillSelect += OnSkillSelectBack;
        }

        /// <summary>
        /// Loading and HeroPath main panels only re-show the mask; the skill panel also schedules
        /// AutoOperation, replacing any pending one.
        /// </summary>
        public void OnModuleOpen(string name, int layer)
        {
            if (name == "LoadingScenePanel")
            {
                UIManager.ShowModule(HotfixUIModuleName.AutoFightMaskPanel);
            }
            if (name == "HeroPathMainPanel")
            {
                UIManager.ShowModule(HotfixUIModuleName.AutoFightMaskPanel);
            }

            if (name == "HeroPathDreamSkillPanel")
            {
                UIManager.ShowModule(HotfixUIModuleName.AutoFightMaskPanel);
                if (_conrotine != null)
                {
                    Tick.StopCoroutineInvoke(_conrotine);
                    _conrotine = null;
                }
                _conrotine = Tick.StartCoroutineInvoke(AutoOperation());
            }
        }

        protected override void OnEnd()
        {
            base.OnEnd();
            UIManager.OnModuleShow -= OnModuleOpen;
            HeroPathDreamManager.OnSkillSelect -= OnSkillSelectBack;
            if (_conrotine != null)
            {
                Tick.StopCoroutineInvoke(_conrotine);
                _conrotine = null;
            }
        }

        /// <summary>
        /// One second after the skill panel appears, chooses the entry in CurrSkillList with the
        /// lowest priority from the buff definitions, selects it, and presses OK half a second
        /// later. Skills without a definition are skipped; when none has one, index 0 is chosen.
        /// </summary>
        private IEnumerator AutoOperation()
        {
            yield return new WaitForSeconds(1);
            var module = UIManager.GetModule("HeroPathDreamSkillPanel");
            if (module != null)
            {
                if (!(module.gameObject == null) && module.gameObject.activeInHierarchy)
                {
                    HeroPathDreamSkillPanel resultPanel = module.gameObject.GetComponent<HeroPathDreamSkillPanel>();
                    uint[] skill = HeroPathDreamManager.CurrSkillList;
                    List<EternalNightmareBuffSelectDefintion> definitions = HotfixEternalNightmareBuffDefined.GetInstance().GetDefintions();
                    int minValue = int.MaxValue;
                    int value = 0;
                    Debug.Log("___chooseSkillDebug:");
                    // Attribute totals of the skills already held, used to test each candidate
                    // against its definition's max.
                    DoubleTable dt = HeroPathDreamManager.ParseSkillToAttr(HeroPathDreamManager.SkillList);
                    for (int i = 0; i < skill.Length; i++)
                    {
                        var ld = SkillDefined.GetInstance().GetSkillDefinition(skill[i], 0);
                        var defint = definitions.Find(p => p.id == skill[i]);
                        if (defint != null)
                        {
                            Debug.Log(defint.priority);
                        }
                        if (defint == null)
                        {
                            continue;
                        }
                        var priority = defint.priority;
                        // When max is set, each attribute of the candidate whose held total
                        // already reaches max adds 1000, pushing it behind unpenalised skills.
                        // Priorities 5 and 3, where the second has one capped attribute, become 5
                        // and 1003, so index 0 is chosen.
                        if (defint.max != 0)
                        {
                            foreach (var item in HeroPathDreamManager.ParseSkillToAttr(new uint[] { skill[i] }).source)
                            {
                                if (dt.GetValue(item.Key) >= defint.max)
                                {
                                    priority += 1000;
                                }
                            }
                        }
                        // The strict comparison keeps the earliest index when priorities are
                        // equal.
                        if (defint != null && minValue > priority)
                        {
                            value = i;
                            // The comparison uses the raised priority, and the raised priority is
                            // what gets stored.
                            minValue = priority;
                        }
                    }
                    Debug.Log("select:" + value);
                    // SetSelectIndex and OnOkButtonClick are private on the panel and are called
                    // by name; the 0.5 s wait separates selecting from confirming.
                    resultPanel.CallPrivateMethod("SetSelectIndex", value);
                    yield return new WaitForSeconds(0.5f);
                    resultPanel.CallPrivateMethod("OnOkButtonClick", new object[] { null });
                }
            }
        }

        /// <summary>
        /// Runs when the skill selection is reported: records and enters the fight at TopLevel + 1,
        /// then hands control back to HeroPathAuto_1 and closes this phase.
        /// </summary>
        private void OnSkillSelectBack(uint skillId)
        {
            HotfixHeroPathDreamManager.lastFightLevelId = HeroPathDreamManager.TopLevel + 1;
            bool bCheck = App.Prefs.PrefsManager.GetFightFuncSkip(33);
            HeroPathDreamManager.EnterFight(HeroPathDreamManager.TopLevel + 1, false, bCheck);
            HotfixHeroPathDreamManager.autoHandler.heroPathAuto_1.Open();
            Close();
        }
    }
}
