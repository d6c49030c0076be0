// Stand-in for the client's top-arena champion record: one fight of the champion stage, as the server reports it.
using System;

namespace Dalnoro.App.Arena
{
    public class TopArenaChampionInfo
    {
        public int idx;
        public int Type;
        public int IsFail;
        public int FightGroup;
        public DateTime Time;
        public uint UserId;
        public string Nickname;
        public int Level;
        public uint HeadImgId;
        public uint HeadBorderId;
        public string HeadPath;
        public uint honorId;
        public uint titleId;
        public int Win;
        public int Likes;
        public uint[] MirrorIds;
        public int[] RecordIds;
        public uint[] Event;

        public bool IsWin
        {
            get { return Win != 0; }
        }
    }
}
