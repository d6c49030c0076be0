// Stand-in for the client's mail attachment: one item of a mail and how many.
namespace Dalnoro.App.Mail
{
    public class MailAttachmentInfo
    {
        public uint id;
        public byte type;
        public long Count;
    }
}
