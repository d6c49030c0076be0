/*
 * Decides whether a feature is unlocked from a FuncOpenTipsDefinition and can show why it is not.
 * IsOpen first requires the prerequisite feature, then checks every entry of openDict, all of
 * which must pass. Each failing entry adds its own text, and when isShowTip is set the text
 * becomes a floating tip: the feature name, the unmet conditions joined by a separator, then a
 * closing phrase. IsOpenExclude looks the definition up by id and runs the same checks, skipping
 * the condition types it is given. Condition keys other than 1 to 7 are ignored and count as met.
 */
using System.Text;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Guild;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Utils;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.App.User.LevelOpenVerify))]
    class HotLevelOpenVerify
    {
        private static wxb.Hotfix __Hotfix_IsOpen_0;

        [ReplaceFunction("__Hotfix_IsOpen_0")]
        public static bool IsOpen(FuncOpenTipsDefinition def, bool isShowTip = true)
        {
            // A missing definition means there are no conditions, so the feature counts as open.
            if (def == null)
            {
                return true;
            }
            // 如果有前置功能，则无需判断后面的条件
            if (def.preFuncId != 0 && !LevelOpenVerify.IsOpen((FuncFixedId)def.preFuncId, isShowTip))
            {
                // A failed prerequisite stops here. The prerequisite check shows its own tip when
                // isShowTip is set, so this definition's conditions are neither checked nor
                // described.
                return false;
            }
            // isOpen also records whether some condition has already failed, so the separator is
            // appended only before the second and later failing conditions.
            bool isOpen = true;
            StringBuilder des = new StringBuilder();
            // Every condition is evaluated even after one fails, so the tip lists all unmet
            // conditions.
            foreach (var kvPair in def.openDict)
            {
                var type = kvPair.Key;
                var args = kvPair.Value;
                // 等级
                if (type == 1)
                {
                    // Type 1: the player level must reach args[0]; level 18 against 20 fails.
                    if (UserManager.level < args[0])
                    {
                        if (isShowTip)
                        {
                            if (!isOpen)
                            {
                                des.Append(LangDefined.GetText(",且"));
                            }
                            des.Append(string.Format(LangDefined.GetText("主角等级达到{0}级"), args[0]));
                        }
                        isOpen = false;
                    }
                }
                // 章节
                else if (type == 2)
                {
                    // Type 2 needs three arguments (stage type id, open type, stage id); with
                    // fewer it is skipped and counts as met.
                    if (args.Count >= 3)
                    {
                        uint typeId = (uint)args[0];
                        byte openType = (byte)args[1];
                        uint stageId = (uint)args[2];
                        if (!DuplicateManager.adventureHandler.GetLevelIsPass(typeId, openType, stageId))
                        {
                            if (isShowTip)
                            {
                                // The text names the chapter and stage from the level definition;
                                // if none is found, the condition still fails but adds no text.
                                LevelDefinition levelDef = DuplicateDefined.GetInstance().GetLevelDefinition(typeId, openType, stageId);
                                if (levelDef != null)
                                {
                                    if (!isOpen)
                                    {
                                        des.Append(LangDefined.GetText(",且"));
                                    }
                                    des.Append(string.Format(LangDefined.GetText("通关 第{0}章 {1}"), levelDef.sectionId, TextColorUtil.GetEmeraldGreen(levelDef.name)));
                                }
                            }
                            isOpen = false;
                        }
                    }
                }
                // 公会
                else if (type == 3)
                {
                    // Type 3 fails when the player has no guild or the guild level is below
                    // args[0].
                    if (GuildManager.currentGuildInfo == null || GuildManager.currentGuildInfo.level < args[0])
                    {
                        if (isShowTip)
                        {
                            if (!isOpen)
                            {
                                des.Append(LangDefined.GetText(",且"));
                            }
                            des.Append(string.Format(LangDefined.GetText("公会达到{0}级"), args[0]));
                        }
                        isOpen = false;
                    }
                }
                // VIP
                else if (type == 4)
                {
                    // 如果VIP不足，主角等级作为后备开启条件
                    if (args.Count >= 2 && UserManager.vipLevel < args[1])
                    {
                        // Type 4 passes if the VIP level reaches args[1]; otherwise the player
                        // level must reach args[0], and the tip names only that level. With args
                        // {30, 5} and VIP 3, level 32 opens and level 25 fails; fewer than two
                        // arguments count as met.
                        if (UserManager.level < args[0])
                        {
                            if (isShowTip)
                            {
                                if (!isOpen)
                                {
                                    des.Append(LangDefined.GetText(",且"));
                                }
                                des.Append(string.Format(LangDefined.GetText("主角等级达到{0}级"), args[0]));
                            }
                            isOpen = false;
                        }
                    }
                }
                // 开服时间
                else if (type == 5)
                {
                    // Type 5: args[0] is the number of seconds that must have passed since server
                    // open, measured on the server-local clock; the tip formats it with
                    // TimeUtil.GetShortDesOffsetString.
                    if ((TimeManager.GetServerLocalDateTime() - TimeManager.openServerDateTime).TotalSeconds < args[0])
                    {
                        if (isShowTip)
                        {
                            if (!isOpen)
                            {
                                des.Append(LangDefined.GetText(",且"));
                            }
                            des.Append(string.Format(LangDefined.GetText("开服时间超过{0}"),
                                TimeUtil.GetShortDesOffsetString(args[0])));
                        }
                        isOpen = false;
                    }
                }
                // 开服第几周
                else if (type == 6)
                {
                    var serverTimestampNum = TimeManager.openServerDateTime.ToTimestamp();
                    // Type 6 adds args[0] weeks of seconds to the server open timestamp (args[0] 2
                    // adds 1,209,600) and passes that time to TimeUtil.GetFirstMondayZero; the
                    // feature opens once server time reaches the result.
                    var openWeekTime = TimeUtil.GetFirstMondayZero(DateTimeExtend.ToDateTime(serverTimestampNum + args[0] * 24 * 60 * 60 * 7));
                    if (TimeManager.GetServerLocalDateTime() < openWeekTime)
                    {
                        if (isShowTip)
                        {
                            if (!isOpen)
                            {
                                des.Append(LangDefined.GetText(",且"));
                            }
                            des.Append(string.Format(LangDefined.GetText("开服第{0}周"), args[0]));
                        }
                        isOpen = false;
                    }
                }
                // 创号时间
                else if (type == 7)
                {
                    // Type 7 opens args[0] seconds after account creation; the tip shows the span
                    // in days, e.g. 259200 seconds as 3.
                    var createDate = UserManager.createdTime.AddSeconds(args[0]);
                    if (TimeManager.GetServerLocalDateTime() < createDate)
                    {
                        if (isShowTip)
                        {
                            if (!isOpen)
                            {
                                des.Append(LangDefined.GetText(",且"));
                            }
                            des.Append(string.Format(LangDefined.GetText("创号第{0}天"), args[0] / (24 * 60 * 60)));
                        }
                        isOpen = false;
                    }
                }
            }
            if (isShowTip && !isOpen)
            {
                // The feature name goes in front and the closing phrase after the conditions, e.g.
                // name, level text, separator, guild text, closing phrase when both of those fail.
                des.Insert(0, def.name);
                des.Append(LangDefined.GetText("后开放"));
                UIManager.ShowFloatTips(des.ToString());
            }
            // No tip is shown when the feature is open or isShowTip is false; the return value
            // alone carries the result.
            return isOpen;
        }

        public static bool IsOpenExclude(uint id, bool isShowTip = true, params uint[] excludType)
        {
            // Apart from the exclusion step, the checks below match IsOpen, so a change to a
            // condition type belongs in both methods.
            FuncOpenTipsDefinition def = FuncOpenTipsDefined.GetInstance().GetDefinition(id);
            if (def != null)
            {
                // 如果有前置功能，则无需判断后面的条件
                if (def.preFuncId != 0 && !LevelOpenVerify.IsOpen((FuncFixedId)def.preFuncId, isShowTip))
                {
                    // The prerequisite check is not affected by excludType.
                    return false;
                }
                bool isOpen = true;
                StringBuilder des = new StringBuilder();
                foreach (var kvPair in def.openDict)
                {
                    var type = kvPair.Key;
                    var args = kvPair.Value;
                    // Condition types listed in excludType are skipped and count as met, e.g.
                    // excludType {1, 3} ignores the level and guild requirements; a null array
                    // excludes nothing.
                    if (excludType != null)
                    {
                        bool ex = false;
                        for (int i = 0; i < excludType.Length; i++)
                        {
                            if (excludType[i] == type)
                            {
                                ex = true;
                                break;
                            }
                        }
                        if (ex)
                        {
                            continue;
                        }
                    }
                    // 等级
                    if (type == 1)
                    {
                        if (UserManager.level < args[0])
                        {
                            if (isShowTip)
                            {
                                if (!isOpen)
                                {
                                    des.Append(LangDefined.GetText(",且"));
                                }
                                des.Append(string.Format(LangDefined.GetText("主角等级达到{0}级"), args[0]));
                            }
                            isOpen = false;
                        }
                    }
                    // 章节
                    else if (type == 2)
                    {
                        // As in IsOpen, stage conditions with fewer than three arguments are
                        // skipped.
                        if (args.Count >= 3)
                        {
                            uint typeId = (uint)args[0];
                            byte openType = (byte)args[1];
                            uint stageId = (uint)args[2];
                            if (!DuplicateManager.adventureHandler.GetLevelIsPass(typeId, openType, stageId))
                            {
                                if (isShowTip)
                                {
                                    LevelDefinition levelDef = DuplicateDefined.GetInstance().GetLevelDefinition(typeId, openType, stageId);
                                    if (levelDef != null)
                                    {
                                        if (!isOpen)
                                        {
                                            des.Append(LangDefined.GetText(",且"));
                                        }
                                        des.Append(string.Format(LangDefined.GetText("通关 第{0}章 {1}"), levelDef.sectionId, TextColorUtil.GetEmeraldGreen(levelDef.name)));
                                    }
                                }
                                isOpen = false;
                            }
                        }
                    }
                    // 公会
                    else if (type == 3)
                    {
                        if (GuildManager.currentGuildInfo == null || GuildManager.currentGuildInfo.level < args[0])
                        {
                            if (isShowTip)
                            {
                                if (!isOpen)
                                {
                                    des.Append(LangDefined.GetText(",且"));
                                }
                                des.Append(string.Format(LangDefined.GetText("公会达到{0}级"), args[0]));
                            }
                            isOpen = false;
                        }
                    }
                    // VIP
                    else if (type == 4)
                    {
                        // 如果VIP不足，主角等级作为后备开启条件
                        if (args.Count >= 2 && UserManager.vipLevel < args[1])
                        {
                            // A VIP shortfall falls back to the player level, as in IsOpen.
                            if (UserManager.level < args[0])
                            {
                                if (isShowTip)
                                {
                                    if (!isOpen)
                                    {
                                        des.Append(LangDefined.GetText(",且"));
                                    }
                                    des.Append(string.Format(LangDefined.GetText("主角等级达到{0}级"), args[0]));
                                }
                                isOpen = false;
                            }
                        }
                    }
                    // 开服时间
                    else if (type == 5)
                    {
                        if ((TimeManager.GetServerLocalDateTime() - TimeManager.openServerDateTime).TotalSeconds < args[0])
                        {
                            if (isShowTip)
                            {
                                if (!isOpen)
                                {
                                    des.Append(LangDefined.GetText(",且"));
                                }
                                des.Append(string.Format(LangDefined.GetText("开服时间超过{0}"),
                                    TimeUtil.GetShortDesOffsetString(args[0])));
                            }
                            isOpen = false;
                        }
                    }
                    // 开服第几周
                    else if (type == 6)
                    {
                        var serverTimestampNum = TimeManager.openServerDateTime.ToTimestamp();
                        // The week threshold is computed as in IsOpen: open timestamp plus args[0]
                        // weeks, passed through TimeUtil.GetFirstMondayZero.
                        var openWeekTime = TimeUtil.GetFirstMondayZero(DateTimeExtend.ToDateTime(serverTimestampNum + args[0] * 24 * 60 * 60 * 7));
                        if (TimeManager.GetServerLocalDateTime() < openWeekTime)
                        {
                            if (isShowTip)
                            {
                                if (!isOpen)
                                {
                                    des.Append(LangDefined.GetText(",且"));
                                }
                                des.Append(string.Format(LangDefined.GetText("开服第{0}周"), args[0]));
                            }
                            isOpen = false;
                        }
                    }
                    // 创号时间
                    else if (type == 7)
                    {
                        var createDate = UserManager.createdTime.AddSeconds(args[0]);
                        if (TimeManager.GetServerLocalDateTime() < createDate)
                        {
                            if (isShowTip)
                            {
                                if (!isOpen)
                                {
                                    des.Append(LangDefined.GetText(",且"));
                                }
                                des.Append(string.Format(LangDefined.GetText("创号第{0}天"), args[0] / (24 * 60 * 60)));
                            }
                            isOpen = false;
                        }
                    }
                }
                // The tip is built only from conditions that were checked, so excluded types never
                // appear in it.
                if (isShowTip && !isOpen)
                {
                    des.Insert(0, def.name);
                    des.Append(LangDefined.GetText("后开放"));
                    UIManager.ShowFloatTips(des.ToString());
                }
                return isOpen;
            }
            // An id without a definition counts as open.
            return true;
        }
    }
}
