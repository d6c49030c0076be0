// Stand-in for the client's mail manager: the mails the server sent, per-type counts, and list requests.
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Qingame.Sproto;

namespace Dalnoro.App.Mail
{
    public static class MailManager
    {
        public class NewMailCount
        {
            public int count;
            public int attachmentCount;
        }

        public static bool canLoadNextPage;
        public static bool isRequestedFirstUser;
        public static bool isRequestedFirstSystem;
        public static bool isRequestedFirstGm;
        public static bool isRequestedFirstGuildMail;

        public static Action<byte, int, int> OnUnReadCountChanged;

        private static readonly List<MailInfo> _list = new List<MailInfo>();
        private static readonly Dictionary<byte, NewMailCount> _readCounts = new Dictionary<byte, NewMailCount>();
        private static readonly Dictionary<byte, NewMailCount> _newCounts = new Dictionary<byte, NewMailCount>();

        public static List<MailInfo> getList()
        {
            return _list;
        }

        private static NewMailCount Count(Dictionary<byte, NewMailCount> counts, byte type)
        {
            NewMailCount count;
            if (!counts.TryGetValue(type, out count))
            {
                count = new NewMailCount();
                counts[type] = count;
            }
            return count;
        }

        // The unread count of a mail type.
        public static NewMailCount GetReadCount(byte type)
        {
            return Count(_readCounts, type);
        }

        public static NewMailCount GetNewCountByType(byte type)
        {
            return Count(_newCounts, type);
        }

        public static void SetUnReadCount(byte type, int count, int attachmentCount)
        {
            NewMailCount unread = GetReadCount(type);
            unread.count = count;
            unread.attachmentCount = attachmentCount;
            OnUnReadCountChanged?.Invoke(type, count, attachmentCount);
        }

        public static uint GetLastMailId(byte type)
        {
            MailInfo last = _list.FindLast(m => m.type == type);
            return last != null ? last.id : 0;
        }

        // The command names are the stand-in's own; the host answers with a MailList.
        public static void RequestMailList(uint lastId, int count, bool first, byte type)
        {
            SpTable table = new SpTable("LastId", lastId, "Count", count, "Type", type);
            SocketConnection.SendAsync("mail.list", table, result =>
            {
                SpObject[] mails = SpUtil.ToSpObjectArray(result.Data != null ? result.Data["MailList"] : null);
                foreach (SpObject obj in mails)
                {
                    MailInfo info = MailInfo.ToFromProto(obj);
                    _list.RemoveAll(m => m.id == info.id);
                    _list.Add(info);
                }
                canLoadNextPage = mails.Length >= count;
            });
        }

        public static void GetMailAttachment(MailInfo info, byte type)
        {
            SpTable table = new SpTable("Id", info != null ? info.id : 0u, "Type", type);
            SocketConnection.SendAsync("mail.attachment", table, result =>
            {
                foreach (MailInfo mail in _list)
                {
                    if ((info == null && mail.type == type && mail.hasAttachment()) || mail == info)
                    {
                        mail.isGot = true;
                    }
                }
            });
        }
    }
}
