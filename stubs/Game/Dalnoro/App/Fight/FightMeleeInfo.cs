// Stand-in for the client's FightMeleeInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.App.Fight
{
    public class FightMeleeInfo
    {
        public List<FightHpChangeInfo> selectList { get; set; }
        public List<FightHpChangeInfo> _selectList = new List<FightHpChangeInfo>();
        public int cellIndex;
        public object subList;
    }
}
