/*
 * Adds each liveness gain to a daily liveness quest. Init removes the handler and restarts
 * DelayAdd, which subscribes only after one coroutine yield. Destroy unsubscribes and stops a
 * pending DelayAdd.
 */
namespace Dalnoro.App.Quest
{
    using Qingame.Utils;
    using UnityEngine;
    using Dalnoro.Hotfix;

    public class DailyLivenessQuestProcess : BaseQuestProcess
    {
        /// <summary>
        /// Pending DelayAdd run, kept so that a re-Init or a Destroy can cancel it before it
        /// subscribes.
        /// </summary>
        private Coroutine _coroutine;

        public override void Init(QuestInfo info)
        {
            base.Init(info);
            HotQuestManager.OnLivenessAdd -= this.OnLivenessAdd;
            if (this._coroutine != null)
            {
                Tick.StopCoroutineInvoke(this._coroutine);
                this._coroutine = null;
            }
            this._coroutine = Tick.StartCoroutineInvoke(this.DelayAdd());
        }

        //因为会放在相同事件，会影响事件触发的先后顺序，延迟添加
        //延迟添加原生不会注册该事件，会引成错误，用Hotfix缓解该问题
        private System.Collections.IEnumerator DelayAdd()
        {
            yield return null;
            // Remove-then-add keeps a single subscription even if DelayAdd runs more than once.
            HotQuestManager.OnLivenessAdd -= this.OnLivenessAdd;
            HotQuestManager.OnLivenessAdd += this.OnLivenessAdd;
        }

        public override void Destroy()
        {
            base.Destroy();
            HotQuestManager.OnLivenessAdd -= this.OnLivenessAdd;
            if (this._coroutine != null)
            {
                Tick.StopCoroutineInvoke(this._coroutine);
                this._coroutine = null;
            }
        }

        private void OnLivenessAdd(int add)
        {
            // The gain is added, not assigned; for example, step 30 with a gain of 20 becomes 50.
            SetProcessComplete(add + Info.CurrentStep);
        }
    }
}
