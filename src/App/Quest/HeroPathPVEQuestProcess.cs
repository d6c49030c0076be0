/*
 * Adds one to the quest step when the PvE layer named by para2 is cleared, and on each quick-clear
 * event from QuickButlerManager. A coroutine attaches both handlers one frame after Init. Destroy
 * detaches them and stops that coroutine if it has not yet run.
 */
using Dalnoro.App.HeroPathPVE;
using UnityEngine;
using System.Collections;
using Dalnoro.App.Property;

namespace Dalnoro.App.Quest
{
    /// <summary>
    /// 梦境塔pve通关
    /// </summary>
    class HeroPathPVEQuestProcess : BaseQuestProcess
    {
        int layer;
        Coroutine _coroutine;
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            layer = info.processParam.para2.ToInt32();
            // Stops a pending registration from an earlier Init, so only one coroutine is
            // outstanding.
            if (_coroutine != null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
            _coroutine = Qingame.Utils.Tick.StartCoroutineInvoke(DelayAdd());
        }
        IEnumerator DelayAdd()
        {
            yield return null;
            // Removing before adding keeps one subscription per handler however many times the
            // coroutine runs.
            HeroPathPVEManager.OnClearLayer -= OnEnterNode;
            HeroPathPVEManager.OnClearLayer += OnEnterNode;
            Property.QuickButlerManager.OnQHeroPathPvEuickButler -= OnQuickClear;
            Property.QuickButlerManager.OnQHeroPathPvEuickButler += OnQuickClear;
        }
        private void OnQuickClear()
        {
            SetProcessComplete(Info.CurrentStep + 1);
        }
        public override void Destroy()
        {
            base.Destroy();
            Property.QuickButlerManager.OnQHeroPathPvEuickButler -= OnQuickClear;
            HeroPathPVEManager.OnClearLayer -= OnEnterNode;
            if (_coroutine != null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
        }
        
        private void OnEnterNode(int layer)
        {
            if (this.layer == layer)
            {
                SetProcessComplete(Info.CurrentStep + 1);
            }
        }
    }
}
