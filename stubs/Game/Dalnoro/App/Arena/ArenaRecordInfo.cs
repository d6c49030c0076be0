// Stand-in for the client's ArenaRecordInfo: holds what it is given.
using Dalnoro.Hotfix;
using Qingame.Sproto;
using System;

namespace Dalnoro.App.Arena
{
    public class ArenaRecordInfo : BaseGameHotFixInfoExtend
    {
        public static ArenaRecordInfo CreateFromProto4098(SpObject obj)
        {
            ArenaRecordInfo info = new ArenaRecordInfo();
            info.userId = obj["UserId"]?.AsUint() ?? 0;
            info.nickName = obj["Nickname"]?.AsString();
            info.score = obj["Score"]?.AsInt() ?? 0;
            info.ParseExtend(obj);
            return info;
        }

        public int score;
        public uint headBorder;
        public uint headImgId;
        public string nickName;
        public int offsetScore;
        public string headPath;
        public int fightWayType;
        public Dalnoro.Enums.ArenaGrade grade;
        public uint userId;
        public DateTime fightDate;

        public override void ParseExtend(SpObject obj, string commandId = null)
        {
            base.ParseExtend(obj, null);
        }
    }
}
