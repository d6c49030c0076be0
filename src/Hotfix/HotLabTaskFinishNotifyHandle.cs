/*
 * Merges bursts of lab task finish refreshes. Each Refresh records the handle and, if no update is
 * waiting, schedules DelayRrefesh 0.1 seconds later, so many calls lead to one notification
 * update. Destroy cancels the pending timeout.
 */
using Dalnoro.App.Lab;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using wxb;
using Qingame.Utils;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.App.Notify.LabTaskFinishNotifyHandle))]
    static class HotLabTaskFinishNotifyHandle
    {
        /// <summary>
        /// True while a DelayRrefesh timeout is pending; Destroy must reset it, or a cancelled
        /// timeout would leave it set and block every later refresh.
        /// </summary>
        static bool _isDelay = false;
        static LabTaskFinishNotifyHandle _souce = null;
        private static wxb.Hotfix __Hotfix_Refresh_1;
        private static wxb.Hotfix __Hotfix_Destroy;

        [ReplaceFunction("__Hotfix_Refresh_1")]
        private static void Refresh(LabTaskFinishNotifyHandle source, uint uid, LabItemInfo obj)
        {
            // The uid and task info arguments are not used; only the latest handle is kept for the
            // delayed update.
            _souce = source;
            if (!_isDelay)
            {
                _isDelay = true;
                Tick.AddTimeoutInvoke(DelayRrefesh, 0.1f);
            }
        }

        [ReplaceFunction("__Hotfix_Destroy")]
        public static void Destroy(LabTaskFinishNotifyHandle source)
        {
            __Hotfix_Destroy.Invoke(source);
            Tick.RemoveTimeoutInvoke(DelayRrefesh);
            _isDelay = false;
        }

        public static void DelayRrefesh()
        {
            // Clearing the flag first lets a Refresh that arrives during dispatch schedule a new
            // update.
            _isDelay = false;
            if (_souce != null)
            {
                // _isShow is set to whether any lab task has finished, and DispatchNotify then
                // sends it.
                if (LabManager.IsHasFinishTask())
                {
                    ClassPrivateTool.SetPrivateField(_souce, "_isShow", true);
                    ClassPrivateTool.CallPrivateMethod(_souce, "DispatchNotify");
                }
                else
                {
                    ClassPrivateTool.SetPrivateField(_souce, "_isShow", false);
                    ClassPrivateTool.CallPrivateMethod(_souce, "DispatchNotify");
                }
            }
        }
    }
}
