/*
 * Controls when new-mail notices fire and what they count, based on the handle's private type
 * field. ActivityState notices dispatch only for type1 2 and MonthlyActiity notices only for type1
 * 3, the same values GetCount passes to MailManager.GetReadCount. Other notice types go through
 * ReplaceOldFunction.
 */
using wxb;
using Dalnoro.App.Notify;
using Dalnoro.App.Mail;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(NewMailNotifyHandle))]
    [AutoInitAndRelease]
    internal class HotNewMailNotifyHandle
    {
        [ReplaceFunction]
        public static void Dispatch(NewMailNotifyHandle handle, byte type1)
        {
            int type = (int)handle.GetPrivateField("type");
            if (type == (int)NotifyType.ActivityState)
            {
                if (type1 == 2)
                {
                    handle.DispatchNotify();
                }
            }
            else if (type == (int)NotifyType.MonthlyActiity)
            {
                if (type1 == 3)
                {
                    handle.DispatchNotify();
                }
            }
            else
            {
                handle.ReplaceOldFunction(type1);
            }
        }

        [ReplaceFunction]
        public static int GetCount(NewMailNotifyHandle handle)
        {
            int type = (int)handle.GetPrivateField("type");
            int count = 0;
            if (type == (int)NotifyType.ActivityState)
            {
                count = MailManager.GetReadCount(2).count;
            }
            else if (type == (int)NotifyType.MonthlyActiity)
            {
                // Monthly and TaskPush counts add HotMailManager attachment counts to the read
                // counts, while ActivityState and ActiveWarn use read counts alone.
                count += MailManager.GetReadCount(3).count + HotMailManager.GetAttachmentCount(3);
            }
            else if (type == (int)NotifyType.TaskPush)
            {
                count = MailManager.GetReadCount(0).count + HotMailManager.GetAttachmentCount(0);
            }
            else if (type == (int)NotifyType.ActiveWarn)
            {
                count = MailManager.GetReadCount(1).count;
            }

            // Any other notice type keeps count 0, and a negative sum is also reported as 0.
            if (count > 0)
                return count;

            return 0;
        }
    }
}
