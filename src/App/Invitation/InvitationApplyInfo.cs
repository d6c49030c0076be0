/*
 * Builds a player's invitation application record from a Sproto SpObject. Each field is read only
 * if it is present. A zero head image or border falls back to project-wide defaults. For robot
 * user ids, the name, level, head, border and title are then replaced from the teacher-robot
 * table. Two computed properties compare the record's timestamps with the server's local time,
 * using thresholds from HotProjectDefined. isCanBuild decides whether the build option may be
 * shown, and isEffective decides whether the application is still valid.
 */
using Qingame.Sproto;
using System;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Invitation
{
    public class InvitationApplyInfo
    {
        public uint userId;// Uint  Id名称        否       Uint                    玩家ID
        public string name; // String  Nickname        否       String                  昵称
        public uint headId;// UInt  HeadImgId         是       UInt                    玩家头像Id
        public uint headBer;// UInt  HeadBorder        是       UInt                    玩家头像框Id
        public string headPath;// String  HeadPath        否       String                  玩家头像url
        public uint level;// UInt  Level             是       UInt                    玩家等级
        /// <summary>
        /// Set from the CreatedTime field as server-local time. isCanBuild measures its age from
        /// the start of that day.
        /// </summary>
        public DateTime createdTime;
        public DateTime time;// Int64 Time              是       UInt                    申请时间--时间戳
        public uint titleId;// UInt  TitleId           是       UInt                    称号
        public uint honorId;// UInt  HonorId           是       UInt                    荣衔
        public string code;// String  Code             否       String                  RalrafenId

        /// <summary> 是否可以出征 创建时间超过期限且等级超过限制 不显示出征按钮 </summary>
        public bool isCanBuild
        {
            get
            {
                // Truncating to midnight counts calendar days. For example, a record created at
                // 23:00 on day 1 and checked at 01:00 on day 8 is about 7.04 days old rather than
                // 6.08. So with invitationTime 7 and a level above invitationLevel, the result is
                // false.
                DateTime dtn = new DateTime(createdTime.Year, createdTime.Month, createdTime.Day);//把时分秒去掉
                TimeSpan span = TimeManager.GetServerLocalDateTime() - dtn;
                // Both conditions must hold to refuse. A young record, or one at or below the
                // level limit, always returns true.
                if (span.TotalDays >= HotProjectDefined.invitationTime && level > HotProjectDefined.invitationLevel)
                {
                    return false;//超过期限 不能邀请
                }
                return true;
            }
        }

        public bool isEffective
        {
            get
            {
                // If time was never set, it holds the default DateTime. The span is then huge, so
                // the application reads as expired.
                TimeSpan span = TimeManager.GetServerLocalDateTime() - time;
                if (span.TotalSeconds < HotProjectDefined.invitationApplyTime)
                {
                    return true;//有效期
                }
                return false;
            }
        }

        public static InvitationApplyInfo CreateFromProto(SpObject spObject)
        {
            InvitationApplyInfo proto = new InvitationApplyInfo();
            if (spObject["UserId"] != null)
            {
                proto.userId = spObject["UserId"].AsUint();
            }
            if (spObject["Code"] != null)
            {
                proto.code = spObject["Code"].AsString();
            }
            if (spObject["Nickname"] != null)
            {
                proto.name = spObject["Nickname"].AsString();
            }
            if (spObject["HeadImgId"] != null)
            {
                proto.headId = spObject["HeadImgId"].AsUint();
            }
            // This check runs after the read, so both a missing HeadImgId and an explicit 0 get
            // the default.
            if (proto.headId == 0)
            {
                proto.headId = ProjectDefined.GetInstance().headImgId;
            }
            if (spObject["HeadBorder"] != null)
            {
                proto.headBer = spObject["HeadBorder"].AsUint();
            }
            if (proto.headBer == 0)
            {
                proto.headBer = ProjectDefined.GetInstance().headBorderId;
            }
            if (spObject["HeadPath"] != null)
            {
                proto.headPath = spObject["HeadPath"].AsString();
            }
            if (spObject["Level"] != null)
            {
                proto.level = spObject["Level"].AsUint();
            }
            if (spObject["CreatedTime"] != null)
            {
                proto.createdTime = TimeUtil.ToServerLocalDateTime(spObject["CreatedTime"].AsLong());
            }
            if (spObject["Time"] != null)
            {
                proto.time = TimeUtil.ToServerLocalDateTime(spObject["Time"].AsLong());
            }
            // Title and honor are read through UserUtil helpers with their field names rather than
            // with inline null checks.
            proto.titleId = UserUtil.GetTitleId(spObject, "TitleId", true);
            proto.honorId = UserUtil.GetHonorId(spObject, "HonorId");
            // The robot override runs last, so it overwrites the values from the message,
            // including the default fallbacks above; a robot's zero head or border is kept.
            // headPath, code, honorId and both times keep the message values. If the table has no
            // entry, nothing changes.
            if (ProjectSetting.IsRobot(proto.userId))
            {
                TeacherrobotDefinition def = TeacherrobotDefined.GetInstance().GetDef(proto.userId);
                if (def != null)
                {
                    proto.name = def.name;
                    proto.level = def.level;
                    proto.headId = def.headImg;
                    proto.headBer = def.headBorder;
                    proto.titleId = def.title;//称号
                }
            }
            return proto;
        }
    }
}
