namespace Dalnoro.App
{
    /// <summary>
    /// One row of the guild war attack ranking, filled by GuildWarNewManager.ReqAttackRankList.
    /// </summary>
    public class GuildWarNewAttackRankInfo
    {
        public uint userId;
        public uint level;
        public string nickName;
        public uint headImg;
        public uint HeadBorder;
        public string headPath;
        public uint serverId;
        public uint score;
        public uint titleId;
        public int rank;
    }
}
