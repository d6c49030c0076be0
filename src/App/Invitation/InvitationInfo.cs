/*
 * Builds an invited user's record from a server protocol object. The player fields are parsed once
 * by InvitationApplyInfo and copied over. The fields only this record has are read next, each only
 * when present. Each achievement group is then joined with its achievement definitions, which
 * GetAchieve later searches.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Util;
using Dalnoro.Defined;

namespace Dalnoro.App.Invitation
{
    /// <summary>
    /// One invited user of mine (from the invitation info, command c4148): the player fields as
    /// InvitationApplyInfo reads them, the gift waiting to be claimed (pay) and the user's
    /// achievement groups.
    /// </summary>
    public class InvitationInfo
    {
        public uint userId;
        public string name;
        public uint headId;
        public uint headBer;
        public string headPath;
        public uint level;
        public uint titleId;
        public uint honorId;
        public string code;
        public uint pay;
        public bool isDirectGet;
        public DateTime time;
        /// <summary>
        /// Stays DateTime.MinValue when the server sends no offline time or one that is not above
        /// 0.
        /// </summary>
        public DateTime offlineTime = DateTime.MinValue;
        public List<InvitationAchieveInfo> list = new List<InvitationAchieveInfo>();

        /// <summary>
        /// Gives the first group whose definitions include achieveId, or null when none does; a
        /// group with no definition list is skipped.
        /// </summary>
        public InvitationAchieveInfo GetAchieve(uint achieveId)
        {
            return list.Find(p => p.defList != null && p.defList.Exists(d => d.id == achieveId));
        }

        /// <summary>
        /// The player fields have the names InvitationApplyInfo reads; "Pay", "IsDirectGet",
        /// "OfflineTime" and "Achieve" (Group, Step, GetList, LastList, PosList, GetThisList)
        /// follow the same naming, as nothing in the hot-fix names them.
        /// </summary>
        public static InvitationInfo CreateFromProto(SpObject sp)
        {
            // Reusing the apply parser keeps both classes reading the shared player fields the
            // same way.
            InvitationApplyInfo apply = InvitationApplyInfo.CreateFromProto(sp);
            InvitationInfo info = new InvitationInfo();
            info.userId = apply.userId;
            info.name = apply.name;
            info.headId = apply.headId;
            info.headBer = apply.headBer;
            info.headPath = apply.headPath;
            info.level = apply.level;
            info.titleId = apply.titleId;
            info.honorId = apply.honorId;
            info.code = apply.code;
            info.time = apply.time;
            if (sp["Pay"] != null) info.pay = sp["Pay"].AsUint();
            if (sp["IsDirectGet"] != null) info.isDirectGet = sp["IsDirectGet"].AsBoolean();
            // A zero or negative time counts as absent, so offlineTime keeps its MinValue default.
            if (sp["OfflineTime"] != null && sp["OfflineTime"].AsLong() > 0)
            {
                info.offlineTime = TimeUtil.ToServerLocalDateTime(sp["OfflineTime"].AsLong());
            }
            if (sp["Achieve"] != null)
            {
                foreach (SpObject item in sp["Achieve"].ToSpObjectArray())
                {
                    InvitationAchieveInfo achieve = new InvitationAchieveInfo();
                    achieve.userId = info.userId;
                    // A group missing from the message becomes 0, so it is matched with the
                    // definitions whose group is 0.
                    achieve.group = item["Group"] != null ? item["Group"].AsUint() : 0;
                    if (item["Step"] != null) achieve.step = item["Step"].AsUint();
                    if (item["GetList"] != null) achieve.getList = SpUtil.ToUintList(item["GetList"]);
                    if (item["LastList"] != null) achieve.lastList = SpUtil.ToUintList(item["LastList"]);
                    if (item["PosList"] != null) achieve.posList = SpUtil.ToUintList(item["PosList"]);
                    if (item["GetThisList"] != null) achieve.getThisList = SpUtil.ToUintList(item["GetThisList"]);
                    // Every definition of the group is kept, sorted by id ascending; for example
                    // ids 7, 3, 5 become 3, 5, 7.
                    achieve.defList = AchieveDefined.GetInstance().list.FindAll(p => p.group == achieve.group);
                    achieve.defList.Sort((x, y) => x.id.CompareTo(y.id));
                    info.list.Add(achieve);
                }
            }
            return info;
        }
    }
}
