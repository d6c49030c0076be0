// Stand-in for the client's mail: its kind, texts, attachments and read/taken state, as the server reports it.
// Left empty: ParseExtend (src's patches replace them and do not call them).
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Mail
{
    public class MailInfo : BaseGameHotFixInfoExtend
    {
        public uint id;
        public byte type;
        public int subType;
        public string mailTitle;
        public string mailContent;
        public bool isGot;
        public List<MailAttachmentInfo> attachments = new List<MailAttachmentInfo>();
        private bool isRead;

        public bool IsRead
        {
            get { return isRead; }
            set { isRead = value; }
        }

        public bool hasAttachment()
        {
            return attachments.Count > 0;
        }

        public static MailInfo ToFromProto(SpObject obj)
        {
            MailInfo info = new MailInfo();
            info.id = obj["Id"] != null ? obj["Id"].AsUint() : 0;
            info.type = obj["Type"] != null ? obj["Type"].AsByte() : (byte)0;
            info.subType = obj["SubType"] != null ? obj["SubType"].AsInt() : 0;
            info.mailTitle = obj["Title"] != null ? obj["Title"].AsString() : null;
            info.mailContent = obj["Content"] != null ? obj["Content"].AsString() : null;
            info.isGot = obj["IsGot"] != null && obj["IsGot"].AsBoolean();
            info.isRead = obj["IsRead"] != null && obj["IsRead"].AsBoolean();
            foreach (SpObject item in SpUtil.ToSpObjectArray(obj["Attachment"]))
            {
                info.attachments.Add(new MailAttachmentInfo
                {
                    id = item["Id"] != null ? item["Id"].AsUint() : 0,
                    type = item["Type"] != null ? item["Type"].AsByte() : (byte)0,
                    Count = item["Count"] != null ? item["Count"].AsLong() : 0
                });
            }
            info.ParseExtend(obj);
            return info;
        }

        public void ParseExtend(SpObject spObject, string commandId = null)
        {
        }
    }
}
