/*
 * Adjusts mails as they are built from proto objects and changes how read state is reported.
 * Before the wrapped conversion, ToFromProto rewrites Content for several sub-types by setting the
 * SpObject's private mValue, replacing ids with item, level, throne or unit names from the
 * definition tables. After the conversion it copies ServerId and validTime into passHotData and,
 * for sub-types 1, 2, 5 and 6, takes content and title straight from the proto. ParseExtend moves
 * a type 2 mail's existing content to "GmMessage", and get_IsRead reports a mail whose attachment
 * was collected as read.
 */
using Qingame.Sproto;
using Dalnoro.App.Mail;
using Dalnoro.App.ThroneNew;
using Dalnoro.Defined;
using Dalnoro.Enum;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(MailInfo))]
    class HotMailInfo
    {
        static wxb.Hotfix __Hotfix_ToFromProto;
        static wxb.Hotfix __Hotfix_get_IsRead;

        [ReplaceFunction]
        public static MailInfo ToFromProto(SpObject obj)
        {
            if (obj["SubType"] != null)
            {
                int subType = obj["SubType"].AsInt();
                // Here Content holds one item id. It is replaced by the item's name and type
                // description joined by "|"; an unknown id leaves Content unchanged.
                if (subType == MailSubType.TimeOutStorage)
                {
                    string content = obj["Content"].AsString();
                    ItemDefinition itemDef = ItemDefined.GetInstance().GetItemDefinition(content.ToUInt32());
                    if (itemDef != null)
                    {
                        obj["Content"].SetPrivateField("mValue", itemDef.name + "|" + itemDef.typeDes);
                    }
                }
                else if (subType == HotfixMailSubType.FairArena)
                {
                    string content = obj["Content"].AsString();
                    // Content holds a level id, and the matching definition's describe text
                    // replaces it.
                    FairArenaScoreRatioDefinition levelDef = FairArenaDefined.GetInstance().GetLevelDef(content.ToUInt32());
                    if (levelDef != null)
                    {
                        obj["Content"].SetPrivateField("mValue", levelDef.describe);
                    }
                }
                else if (subType == HotfixMailSubType.ItemOutDate)
                {
                    // Parts 1 and 3 are converted only when there are exactly four "|"-separated
                    // parts, e.g. "a|1001|b|1002" becomes "a|<name of 1001>|b|<name of 1002>". Any
                    // other count is joined back unchanged.
                    string[] parts = obj["Content"].AsString().Split('|');
                    if (parts.Length == 4)
                    {
                        parts[1] = ItemDefined.GetInstance().GetItemName(parts[1].ToUInt32());
                        parts[3] = ItemDefined.GetInstance().GetItemName(parts[3].ToUInt32());
                    }
                    obj["Content"].SetPrivateField("mValue", string.Join("|", parts));
                }
                else if (subType == HotfixMailSubType.SixThroneSelf || subType == HotfixMailSubType.SixThroneDayRank)
                {
                    // With at least two parts, part 0 is a throne id replaced by its name. The
                    // SixThrone branch below does the same for part 1 but needs three parts.
                    string[] parts = obj["Content"].AsString().Split('|');
                    if (parts.Length >= 2)
                    {
                        parts[0] = BaseSixThroneHandler.GetThroneNameStatic(parts[0].ToInt32());
                    }
                    obj["Content"].SetPrivateField("mValue", string.Join("|", parts));
                }
                else if (subType == HotfixMailSubType.SixThrone)
                {
                    string[] parts = obj["Content"].AsString().Split('|');
                    if (parts.Length >= 3)
                    {
                        parts[1] = BaseSixThroneHandler.GetThroneNameStatic(parts[1].ToInt32());
                    }
                    obj["Content"].SetPrivateField("mValue", string.Join("|", parts));
                }
                else if (subType == HotfixMailSubType.ActivityFostering)
                {
                    // With at least two parts, part 0 is a unit id replaced by the unit's name.
                    string[] parts = obj["Content"].AsString().Split('|');
                    if (parts.Length >= 2)
                    {
                        parts[0] = UnitDefined.GetInstance().GetUnitName(parts[0].ToUInt32());
                    }
                    obj["Content"].SetPrivateField("mValue", string.Join("|", parts));
                }
            }

            // Runs after the rewrites, so the wrapped conversion reads the resolved text.
            MailInfo info = __Hotfix_ToFromProto.Invoke(null, obj) as MailInfo;

            if (info != null)
            {
                if (obj["ServerId"] != null)
                {
                    info.passHotData["ServerId"] = obj["ServerId"].AsUint().ToString();
                }

                if (obj["validTime"] != null)
                {
                    info.passHotData["validTime"] = obj["validTime"].AsLong().ToString();
                }

                // For these sub-types, the proto's Content and Title, including any rewrite above,
                // overwrite what the wrapped conversion set; a missing field keeps the existing
                // value.
                if (info.subType == 1 || info.subType == 2 ||
                    info.subType == 5 || info.subType == 6)
                {
                    if (obj["Content"] != null)
                    {
                        info.mailContent = obj["Content"].AsString();
                    }

                    if (obj["Title"] != null)
                    {
                        info.mailTitle = obj["Title"].AsString();
                    }
                }
            }


                return info;
        }

        [ReplaceFunction]
        public static void ParseExtend(MailInfo info, SpObject spObject, string commandId = null)
        {
            // Only type 2 mails change. The content already on the mail moves to
            // passHotData["GmMessage"], and the proto's Content becomes the mail content.
            if (info.type==2)
            {
               var content =  info.mailContent;
                info.mailContent = spObject["Content"].AsString();
                info.passHotData["GmMessage"] = content;

            }

        }

        [ReplaceFunction]
        public static bool get_IsRead(MailInfo info)
        {
            // Reads the private isRead flag by reflection. A mail with an attachment that has been
            // collected counts as read even when the flag is false.
            bool isRead = (bool)info.GetPrivateField("isRead");
            if (info.hasAttachment() && info.isGot) isRead = true;
            return isRead;
          
        }
           
    }
}
