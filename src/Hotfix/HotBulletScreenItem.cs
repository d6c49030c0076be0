/*
 * After the original BulletScreenItem.Run, chats whose subtype is not GameGuild have their private
 * _chatLabel text overwritten with the message's display form. Guild chats keep whatever text the
 * original set.
 */
using wxb;
using UnityEngine;
using Dalnoro.App.Chat;
using Dalnoro.Module;
using Dalnoro.App.Utils;
using Dalnoro.App.Duplicate;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;

namespace Dalnoro.Hotfix
{
   [AutoInitAndRelease]
   [ReplaceType(typeof(Dalnoro.Module.BulletScreenItem))]
   class HotBulletScreenItem
   {
      static wxb.Hotfix __Hotfix_Run;

      [ReplaceFunction]
      public static void Run(BulletScreenItem item, ChatInfo chatInfo)
      {
         __Hotfix_Run.Invoke(item, chatInfo);
         if (chatInfo.subType != (byte)SubTypeEnum.GameGuild)
         {
            var _chatLabel = ClassPrivateTool.GetPrivateField(item, "_chatLabel") as EmojiText;
            _chatLabel.emojiText = chatInfo.GetDisplayMessage();
         }
      }
   }
}
