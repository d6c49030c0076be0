using System.Collections.Generic;
using Dalnoro.App.Mail;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// The mail state the hot-fix keeps beside MailManager for the GM (2) and guild (3) tabs, which
    /// MailManager does not track.
    /// </summary>
    public static class HotMailManager
    {
        public static bool isRequestedFirstGm;
        public static bool isRequestedFirstGuildMail;

        /// <summary>
        /// The paging flag saved per mail type: 1 when more pages can be loaded, 0 when not.
        /// </summary>
        public static Dictionary<byte, int> canLoadNextPageDic = new Dictionary<byte, int>();

        /// <summary>
        /// How many loaded mails of the type still hold attachments not yet taken.
        /// </summary>
        public static int GetAttachmentCount(int type)
        {
            int count = 0;
            List<MailInfo> mails = MailManager.getList();
            if (mails != null)
            {
                foreach (MailInfo info in mails)
                {
                    if (info != null && info.type == type && info.hasAttachment() && !info.isGot)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }
}
