/*
 * Overrides mail type naming: types 2 and 3 get localized names here, and every other byte value
 * falls through to the stored original GetName, so the existing types keep their names.
 */
using UnityEngine;
using Dalnoro.App.Mail;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(MailType))]
    class HotMailType
    {
        private static wxb.Hotfix __Hotfix_GetName;

        [ReplaceFunction]
        public static string GetName(byte type)
        {
            switch (type)
            {
                case 2:
                    return LangDefined.GetText("反馈邮件");
                case 3:
                    return LangDefined.GetText("黑皮手札");
            }

            return (string)__Hotfix_GetName.Invoke(null, type);
        }
    }
}
