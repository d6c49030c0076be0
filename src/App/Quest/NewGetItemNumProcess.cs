/*
 * Accumulates gains of the item whose id is parsed from para2 into the quest step. A coroutine
 * attaches the handler one frame after Init. Item id 18 listens to HotUserManager's VIP experience
 * change instead of ItemManager's count change. A para2 that does not parse as a uint leaves no
 * handler attached.
 */
using System.Collections;
using Dalnoro.App.Property;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.App.Quest
{
    /// <summary>
    /// 获取指定资源
    /// </summary>
    public class NewGetItemNumProcess : BaseQuestProcess
    {
        private Coroutine _coroutine;
        private uint _itemId;

        public override void Init(QuestInfo info)
        {
            base.Init(info);
            // Existing subscriptions are dropped before the id is parsed, so a repeated Init
            // starts clear.
            ItemManager.OnCountChange -= OnCountChange;
            HotUserManager.OnVipExpChangeNum -= OnVipExpChangeNum;
            uint id = 0;
            if (uint.TryParse(info.processParam.para2, out id))
            {
                _itemId = id;
                if (_coroutine != null)
                {
                    Qingame.Utils.Tick.StopCoroutineInvoke(_coroutine);
                    _coroutine = null;
                }
                _coroutine = Qingame.Utils.Tick.StartCoroutineInvoke(DelayAdd());
            }
        }

        IEnumerator DelayAdd()
        {
            yield return null;
            // Removing again inside the coroutine keeps a single subscription per handler.
            ItemManager.OnCountChange -= OnCountChange;
            HotUserManager.OnVipExpChangeNum -= OnVipExpChangeNum;
            if (_itemId == 18)
            {
                HotUserManager.OnVipExpChangeNum += OnVipExpChangeNum;
            }
            else
            {
                ItemManager.OnCountChange += OnCountChange;
            }
        }
        private void OnVipExpChangeNum(long count)
        {
            if (18 == _itemId && count > 0)
            {
                SetProcessComplete(Info.CurrentStep + count);
            }
        }
        private void OnCountChange(uint itemId, long count)
        {
            // Only positive changes count: step 3 and a gain of 5 give 8, while a loss leaves the
            // step unchanged.
            if (itemId == _itemId && count > 0)
            {
                SetProcessComplete(Info.CurrentStep + count);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            ItemManager.OnCountChange -= OnCountChange;
            HotUserManager.OnVipExpChangeNum -= OnVipExpChangeNum;
            if (_coroutine != null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
        }
    }
}
