/*
 * Tightens the mail-send panel by wrapping two of its methods. Awake runs the stored original
 * first and then caps the length of the recipient id, title and content inputs. IsCanSendMail
 * replaces the send check entirely. Both methods reach the panel's private UIInput fields by name
 * through ClassPrivateTool, so renaming those fields in MailSendPanel breaks the lookups.
 */
using UnityEngine;
using Dalnoro.Module;
using Dalnoro.App.Mail;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Qingame.Sproto;
using Dalnoro.App.Sound;
using Dalnoro.App.Friends;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(MailSendPanel))]
    class HotMailSendPanel
    {
        private static wxb.Hotfix __Hotfix_Awake;

        // 为了限制可玩性和兼容性,只给一些字段加了限制

        [ReplaceFunction]
        static void Awake(MailSendPanel panel)
        {
            // The original Awake runs before the limits are set, so the limits below override any
            // that it assigns.
            __Hotfix_Awake.Invoke(panel);

            var _uIInputId = ClassPrivateTool.GetPrivateField(panel, "_uIInputId") as UIInput;
            _uIInputId.characterLimit = 10;

            var _uIInputTitle = ClassPrivateTool.GetPrivateField(panel, "_uIInputTitle") as UIInput;
            _uIInputTitle.characterLimit = 20;

            var _uIInputContent = ClassPrivateTool.GetPrivateField(panel, "_uIInputContent") as UIInput;
            _uIInputContent.characterLimit = 100;
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure with a floating tip: title,
        /// then content, then id length, then friendship. A failed text check also rewrites that
        /// input through GetSafeText, so the player sees the filtered text. An empty title or
        /// content fails as well. A 4-character id such as "1234" is rejected before the friends
        /// list is searched. An id of 5 or more characters must equal some friend's userInfo.id
        /// exactly.
        /// </summary>
        [ReplaceFunction]
        static bool IsCanSendMail(MailSendPanel panel)
        {
            var _uIInputTitle = ClassPrivateTool.GetPrivateField(panel, "_uIInputTitle") as UIInput;
            if (!ForbiddenDefined.GetInstance().IsSafeText(_uIInputTitle.value) || string.IsNullOrEmpty(_uIInputTitle.value))
            {
                _uIInputTitle.value = ForbiddenDefined.GetInstance().GetSafeText(_uIInputTitle.value);
                UIManager.ShowFloatTips(LangDefined.GetText("输入标题不合法"));
                return false;
            }

            var _uIInputContent = ClassPrivateTool.GetPrivateField(panel, "_uIInputContent") as UIInput;
            if (!ForbiddenDefined.GetInstance().IsSafeText(_uIInputContent.value) || string.IsNullOrEmpty(_uIInputContent.value))
            {
                _uIInputContent.value = ForbiddenDefined.GetInstance().GetSafeText(_uIInputContent.value);
                UIManager.ShowFloatTips(LangDefined.GetText("输入内容不合法"));
                return false;
            }

            var _uIInputId = ClassPrivateTool.GetPrivateField(panel, "_uIInputId") as UIInput;
            if (_uIInputId.value.Length < 5)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("玩家id错误"));
                return false;
            }
            if(!FriendsManager.myFriendsList.Exists(p => p.userInfo.id == _uIInputId.value))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("玩家暂不是好友"));
                return false;
            }

            return true;
        }
    }
}
