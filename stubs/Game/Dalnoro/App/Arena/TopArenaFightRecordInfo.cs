// Stand-in for the client's TopArenaFightRecordInfo: holds the fields the hot-fix reads.

namespace Dalnoro.App.Arena
{
    public class TopArenaFightRecordInfo
    {
        public uint FightPower;
        public uint FightPowerMy;
        public uint HeadBorderId;
        public uint HeadImgId;
        public string HeadPath;
        public uint honorId;
        public int Level;
        public string Nickname;
        public int[] RecordId;
        public uint titleId;
        public uint UserId;
        public uint WinUserId;
    }
}
