// Stand-in for the client's class MailItemInfo: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Mail
{
    public class MailItemInfo : ILoopItemInfo
    {
        public MailItemInfo()
        {
        }

        public MailItemInfo(MailInfo mailInfo)
        {
            this.mailInfo = mailInfo;
            id = mailInfo.id;
        }

        public uint id;
        public MailInfo mailInfo;

        public uint DataId()
        {
            return id;
        }
    }
}
