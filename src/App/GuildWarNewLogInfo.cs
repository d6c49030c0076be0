using Qingame.Sproto;
using Dalnoro.Defined;

namespace Dalnoro.App
{
    /// <summary>
    /// One guild war log line (command c4222). The field names follow GuildWarNewStatusInfo's
    /// ("GuildName", "Hurt"); nothing in the hot-fix shows the log's own, so they are assumed.
    /// Types come in pairs: odd for my guild's attack, even for the opponent's; the manager
    /// shifts the opponent's log down by one so that its lines read from its own side.
    /// </summary>
    public class GuildWarNewLogInfo
    {
        public int type;
        public long time;
        public uint vcrId;
        public int pos;
        public string attackName;
        public string targetName;
        public long hurt;
        public bool isWin;

        public static GuildWarNewLogInfo ToFromProto(SpObject obj)
        {
            GuildWarNewLogInfo info = new GuildWarNewLogInfo();
            if (obj["Type"] != null) info.type = obj["Type"].AsInt();
            if (obj["Time"] != null) info.time = obj["Time"].AsLong();
            if (obj["VcrId"] != null) info.vcrId = obj["VcrId"].AsUint();
            if (obj["Pos"] != null) info.pos = obj["Pos"].AsInt();
            if (obj["AttackName"] != null) info.attackName = obj["AttackName"].AsString();
            if (obj["TargetName"] != null) info.targetName = obj["TargetName"].AsString();
            if (obj["Hurt"] != null) info.hurt = obj["Hurt"].AsLong();
            if (obj["IsWin"] != null) info.isWin = obj["IsWin"].AsBoolean();
            return info;
        }

        public string GetMessage()
        {
            string fort = GuildWarNewManager.GetPosName(pos);
            string result = isWin ? LangDefined.GetText("胜利") : LangDefined.GetText("失败");
            if (type % 2 == 1)
            {
                return string.Format(LangDefined.GetText("{0}进攻{1}号据点的{2}，造成{3}伤害，{4}"), attackName, fort, targetName, hurt, result);
            }
            return string.Format(LangDefined.GetText("{0}进攻我方{1}号据点的{2}，造成{3}伤害，{4}"), attackName, fort, targetName, hurt, result);
        }
    }
}
