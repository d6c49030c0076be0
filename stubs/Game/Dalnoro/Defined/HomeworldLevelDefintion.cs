// Stand-in for the client's HomeworldLevelDefintion: one definition row, with the fields the hot-fix reads, and the score the
// level needs (the client's HomeworldDefined reads it).

namespace Dalnoro.Defined
{
    public class HomeworldLevelDefintion
    {
        public int awardNum;
        public int flourish;
        public byte houseImg;
        public int level;
        public int maxNum;
        public object name;
        public int roomNum;
        public long score;
    }
}
