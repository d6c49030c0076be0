// Stand-in for the client's mail manager: the mails the server sent, per-type counts, and list requests.
// The command names are the stand-in's own (src names none): "mail.list" (answered with a MailList), "mail.attachment",
// "mail.send" (UserId, Title, Content), "mail.removeRead" (Type) and the server's push of new mail, "mail.new" ({Type,
// Count, Attachment}). A mail new to the list, fetched from the top (not a first request), is added.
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

        public static Action<byte, int, int> OnUnReadCountChanged;
        // A page of a type's mails answered (the page, whether it was the first request, the type).
        public static Action<List<MailInfo>, bool, byte> OnMailListFromServer;
        // New mail of a type pushed (the type, how many, whether any holds attachments).
        public static Action<byte, int, bool> OnNewMail;
        // A mail's attachments taken (the mail, or null when all of a type's were taken).
        public static Action<MailInfo> OnMailAttachmentGet;
        public static Action<MailInfo> OnMailAdded;
        public static Action<MailInfo> OnMailRemoved;
        // A type's read mails, with their attachments taken, removed.
        public static Action<byte> OnRemoveAllReadAndGetedMail;
        public const string NewMailCommand = "mail.new";

        private static readonly List<MailInfo> _list = new List<MailInfo>();
        private static readonly Dictionary<byte, NewMailCount> _readCounts = new Dictionary<byte, NewMailCount>();
        private static readonly Dictionary<byte, NewMailCount> _newCounts = new Dictionary<byte, NewMailCount>();

        static MailManager()
        {
            SocketConnection.AddCommandListener(NewMailCommand, OnNewMailFromServer);
        }

        // The new mail is counted for its type until a list request from the top fetches it, and is unread.
        private static void OnNewMailFromServer(SpRpcResult result)
        {
            byte type = result.Data["Type"].AsByte();
            int count = result.Data["Count"].AsInt();
            bool attachment = result.Data["Attachment"] != null && result.Data["Attachment"].AsBoolean();
            GetNewCountByType(type).count += count;
            NewMailCount unread = GetReadCount(type);
            SetUnReadCount(type, unread.count + count, unread.attachmentCount + (attachment ? count : 0));
            OnNewMail?.Invoke(type, count, attachment);
        }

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

        // The answer's mails join the list and go to the listeners; a first request marks its type requested, and one
        // from the top (lastId 0) fetches the type's new mail.
        public static void RequestMailList(uint lastId, int count, bool first, byte type)
        {
            SpTable table = new SpTable("LastId", lastId, "Count", count, "Type", type);
            SocketConnection.SendAsync("mail.list", table, result =>
            {
                SpObject[] mails = SpUtil.ToSpObjectArray(result.Data != null ? result.Data["MailList"] : null);
                List<MailInfo> page = new List<MailInfo>();
                foreach (SpObject obj in mails)
                {
                    MailInfo info = MailInfo.ToFromProto(obj);
                    bool isNew = _list.RemoveAll(m => m.id == info.id) == 0;
                    _list.Add(info);
                    page.Add(info);
                    if (isNew && lastId == 0 && !first)
                    {
                        OnMailAdded?.Invoke(info);
                    }
                }
                canLoadNextPage = mails.Length >= count;
                if (lastId == 0)
                {
                    GetNewCountByType(type).count = 0;
                }
                if (first)
                {
                    isRequestedFirstSystem |= type == MailType.System;
                    isRequestedFirstUser |= type == MailType.Private;
                }
                OnMailListFromServer?.Invoke(page, first, type);
            });
        }

        public static void SendMail(string userId, string title, string content)
        {
            SocketConnection.SendAsync("mail.send", new SpTable("UserId", userId, "Title", title, "Content", content));
        }

        // The type's read mails with no attachment left to take leave the list, each heard removed, then the type's removal.
        public static void RemoveAllReadAndGetedMail(byte type)
        {
            SocketConnection.SendAsync("mail.removeRead", new SpTable("Type", type), result =>
            {
                foreach (MailInfo mail in _list.FindAll(m => m.type == type && m.IsRead && (m.isGot || !m.hasAttachment())))
                {
                    _list.Remove(mail);
                    OnMailRemoved?.Invoke(mail);
                }
                OnRemoveAllReadAndGetedMail?.Invoke(type);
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
                OnMailAttachmentGet?.Invoke(info);
            });
        }
    }
}
