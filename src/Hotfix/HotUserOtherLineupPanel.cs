/*
 * Runs the replaced RefreshUserInfo, then fills the guild name label when the panel has one. It
 * also attaches the viewed user's title and honor, taken from string values in passHotData.
 */
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(UserOtherLineupPanel))]
    class HotUserOtherLineupPanel
    {
        static wxb.Hotfix __Hotfix_RefreshUserInfo;

        [ReplaceFunction()]
        static new void RefreshUserInfo(UserOtherLineupPanel panel)
        {
            __Hotfix_RefreshUserInfo.Invoke(panel);

            var _guildNameLabel = ClassPrivateTool.GetPrivateField(panel, "_guildNameLabel", null) as UILabel;//有的panel没有guildNameLabel组件
            var _userInfo = ClassPrivateTool.GetPrivateField(panel, "_userInfo", null) as UserInfo;
            if (_guildNameLabel != null)
            {
                string guildName = null;
                // A missing user or an empty guild name shows the localized text looked up by that
                // key instead.
                if (_userInfo == null || string.IsNullOrEmpty(_userInfo.guildName))
                {
                    guildName = LangDefined.GetText("无");
                }
                else
                {
                    guildName = _userInfo.guildName;
                }

                _guildNameLabel.text = guildName;
            }

            if (_userInfo != null)
            {
                ///头衔
                string titleStr;
                // Title and honor ids are stored as strings in passHotData and converted to uint
                // before being attached to their child objects under Top.
                _userInfo.passHotData.TryGetValue("TitleId", out titleStr);
                panel.transform.Find("Top/TitleShowExtend").AddTitle(titleStr.ToUInt32());
                string honorStr;
                _userInfo.passHotData.TryGetValue("HonorId", out honorStr);
                panel.transform.Find("Top/HonorShowExtend").AddHonor(honorStr.ToUInt32());
            }


        }
    }
}
