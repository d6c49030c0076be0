// Stand-in for the client's new-mail red dot: counts the unread mails of one mail type.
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

        // Told of new mail of a type; dispatches when it is this handle's type.
        public void Dispatch(byte mailType)
        {
            if (mailType == _mailType)
            {
                DispatchNotify();
            }
        }

        public override int GetCount()
        {
            return MailManager.GetReadCount(_mailType).count;
        }
    }
}
