// Stand-in for the client's FightAddBuffUid: holds the fields the hot-fix reads.
using Dalnoro.Hotfix;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;

namespace Dalnoro
{
    public class FightAddBuffUid : BaseGameHotFixInfoExtend
    {
        public SkillBuffDefinition GetOtherBuff()
        { return default; }
        public static FightAddBuffUid CreateFromProto(SpObject data)
        { return default; }
        public static FightAddBuffUid CreateFromTable(Hashtable table)
        { return default; }
        public float? buffCoef;
        public uint buffId;
        public int cellIndex;
        public int sourceIndex;
        public uint uid;
    }
}
