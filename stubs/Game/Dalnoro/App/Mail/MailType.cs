// Stand-in for the client's mail types: their codes and display names.
using Dalnoro.Defined;

namespace Dalnoro.App.Mail
{
    public static class MailType
    {
        public const byte System = 0;
        public const byte Private = 1;

        public static string GetName(byte type)
        {
            switch (type)
            {
                case System:
                    return LangDefined.GetText("系统邮件");
                case Private:
                    return LangDefined.GetText("私人邮件");
            }
            return "";
        }
    }
}
