// Stand-in for the client's FightMeleeInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.App.Fight
{
    public class FightMeleeInfo : BaseFightInfo
    {
        public List<FightHpChangeInfo> selectList { get; set; }
        public List<FightHpChangeInfo> _selectList;
        public int cellIndex;
    }
}
