/*
 * Fills one row of the guild hunt battle log from a GuildDuplicateLogInfo, in place of
 * GuildHuntLogItem.Init. It writes the offset time text into the private _timeLabel. It then picks
 * the _messageLabel text by info.type: 1 reports damage dealt, 2 reports a buff activation, and 3
 * reports that the target was defeated. For types 1 and 2, the actor name gets a server suffix
 * when passHotData holds a "ServerId" that can be parsed.
 */
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.Login;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 公会猎杀战斗日志
    /// </summary>
    [ReplaceType(typeof(GuildHuntLogItem))]
    [AutoInitAndRelease]
    class HotGuildHuntLogItem
    {
        private static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        public static void Init(GuildHuntLogItem item, GuildDuplicateLogInfo info)
        {
            // A null info leaves both labels untouched, so the row keeps whatever text it showed
            // before.
            if (info == null)
            {
                return;
            }
            (ClassPrivateTool.GetPrivateField(item, "_timeLabel") as UILabel).text = TimeUtil.GetTimeOffsetString(TimeUtil.ToServerLocalDateTime(info.time));
            var label = ClassPrivateTool.GetPrivateField(item, "_messageLabel") as UILabel;

            // Any type other than 1, 2 or 3 sets the time but leaves the message label with its
            // previous text.
            if (info.type == 1)
            {
                string name = info.name;
                // The suffix is added only if the key exists and its value parses as a uint; a
                // value such as "abc" leaves just info.name.
                if(info.passHotData.TryGetValue("ServerId", out string areaIdStr))
                {
                    if(uint.TryParse(areaIdStr, out uint serverId))
                    {
                        name = info.name + "·" + LoginManager.GetAreaShow(serverId);
                    }
                }
                label.text = string.Format(LangDefined.GetText("{0}对目标造成了{1}点伤害"), name, info.hurt);
            }
            else if (info.type == 2)
            {
                string name = info.name;
                if (info.passHotData.TryGetValue("ServerId", out string areaIdStr))
                {
                    if (uint.TryParse(areaIdStr, out uint serverId))
                    {
                        name = info.name + "·" + LoginManager.GetAreaShow(serverId);
                    }
                }
                label.text = string.Format(LangDefined.GetText("{0}激活了增益Buff"), name);
            }
            else if (info.type == 3)
            {
                label.text = string.Format(LangDefined.GetText("目标已被击败，行动成功！"));
            }
        }
    }
}
