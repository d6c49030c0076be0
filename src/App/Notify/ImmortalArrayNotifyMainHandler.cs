/*
 * Flags the immortal array entry before sign-up starts, until the player's one-time click key is
 * recorded. Setting any click-once key fires OnOnceClick, which re-dispatches only for this
 * handler's key.
 */
using Qingame;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Notify
{
    public class ImmortalArrayNotifyMainHandler : BaseNotifyHandle
    {
        public ImmortalArrayNotifyMainHandler(int type) : base(type, 0)
        {
        }
        public override void Init()
        {
            base.Init();
            HotfixPlayerPrefsUtil.OnSetCLickOnceType += OnOnceClick;
        }

        public override void Destroy()
        {
            base.Destroy();
            HotfixPlayerPrefsUtil.OnSetCLickOnceType -= OnOnceClick;
        }

        private void OnOnceClick(string obj)
        {
            if (obj == "App.ImmortalArrayDayClick")
            {
                DispatchNotify();
            }
        }

        /// <summary>
        /// Returns 1 only while server local time is earlier than def.signUpStartTime and the click
        /// key is not yet set. A missing time definition gives 0.
        /// </summary>
        public override int GetCount()
        {
            ImmortalArrayTimeDefintion def = ImmortalArrayManager.GetTimeDef();
            if (def == null)
            {
                return 0;
            }
            if (TimeDate.TimeManager.GetServerLocalDateTime() < def.signUpStartTime
                && HotfixPlayerPrefsUtil.GetCLickOnceType("App.ImmortalArrayDayClick") == false)
            {
                return 1;
            }
            return 0;
        }
    }
}
