/*
 * Advances an Ancient Wars quest by one step for every rank push reporting the player in the
 * ranking. Init removes the handler and restarts DelayAdd, which subscribes only after one
 * coroutine yield. Destroy unsubscribes and stops a pending DelayAdd.
 */
namespace Dalnoro.App.Quest
{
    using Qingame.Utils;
    using UnityEngine;
    using Dalnoro.App.AncientWars;

    public class AncientWarsRankQuestProcess : BaseQuestProcess
    {
        /// <summary>
        /// Pending DelayAdd run, kept so that a re-Init or a Destroy can cancel it before it
        /// subscribes.
        /// </summary>
        private Coroutine _coroutine;

        public override void Init(QuestInfo info)
        {
            base.Init(info);
            AncientWarsManager.OnMyInRank -= this.OnMyInRank;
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
            AncientWarsManager.OnMyInRank -= this.OnMyInRank;
            AncientWarsManager.OnMyInRank += this.OnMyInRank;
        }

        /// <summary>
        /// Both push arguments are ignored; every push counts as one step.
        /// </summary>
        private void OnMyInRank(uint arg1, uint arg2)
        {
            this.SetProcessComplete(this.Info.CurrentStep + 1);
        }

        public override void Destroy()
        {
            base.Destroy();
            AncientWarsManager.OnMyInRank -= this.OnMyInRank;
            if (this._coroutine != null)
            {
                Tick.StopCoroutineInvoke(this._coroutine);
                this._coroutine = null;
            }
        }
    }
}
