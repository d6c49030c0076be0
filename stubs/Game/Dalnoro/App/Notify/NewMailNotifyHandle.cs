// Stand-in for the client's new-mail red dot: counts the unread mails of one mail type; from its Init it hears the new-mail
// pushes (MailManager.OnNewMail), each one its Dispatch with the mail's type.
// Left empty: NewMailNotifyHandle(int) (the constructor's work is its call of the other constructor with its mail type).
using Dalnoro.App.Mail;

namespace Dalnoro.App.Notify
{
    public class NewMailNotifyHandle : BaseNotifyHandle
    {
        private int type;
        private readonly byte _mailType;

        public NewMailNotifyHandle(int type, byte mailType) : base(type)
        {
            this.type = type;
            _mailType = mailType;
        }

        // The mail tab each red-dot id stands on (the mail panel pairs 7, 8, 10019, 10020 with mail types 0-3).
        public NewMailNotifyHandle(int type) : this(type, type == 8 ? MailType.Private : type == 10019 ? (byte)2 : type == 10020 ? (byte)3 : MailType.System)
        {
        }

        // Told of new mail of a type; dispatches when it is this handle's type.
        public void Dispatch(byte mailType)
        {
            if (mailType == _mailType)
            {
                DispatchNotify();
            }
        }

        // The client's own Dispatch body, kept under this name for the hot-fix to fall back on.
        public void ReplaceOldFunction(byte mailType)
        {
            if (mailType == _mailType)
            {
                DispatchNotify();
            }
        }

        public override void Init()
        {
            MailManager.OnNewMail -= OnNewMail;
            MailManager.OnNewMail += OnNewMail;
        }

        public override void Destroy()
        {
            MailManager.OnNewMail -= OnNewMail;
        }

        private void OnNewMail(byte mailType, int count, bool hasAttachment)
        {
            Dispatch(mailType);
        }

        public override int GetCount()
        {
            return MailManager.GetReadCount(_mailType).count;
        }
    }
}
