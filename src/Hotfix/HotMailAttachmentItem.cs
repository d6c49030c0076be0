/*
 * After the wrapped Init fills the attachment item, reads its private _item icon by reflection,
 * resets the icon's count display to 0 and then sets it to the attachment's Count.
 */
using UnityEngine;
using Dalnoro.App.Mail;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using wxb;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(MailAttachmentItem))]
    class HotMailAttachmentItem
    {
        static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        static void Init(MailAttachmentItem item, MailAttachmentInfo info, bool isGot)
        {
            __Hotfix_Init.Invoke(item, info, isGot);

            CommonIcon _item = item.GetPrivateField("_item") as CommonIcon;
            if (_item != null)
            {
                _item.SetGetNum(0);
                _item.SetGetNum(info.Count);
            }

        }
    }
}
