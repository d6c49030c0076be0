// Stand-in for the client's FightAddBuffUid: holds the fields the hot-fix reads.
// Left empty: GetOtherBuff (src's patch replaces it whole).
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
        // Fight log entry 23 (as src's HotFightManager.DebugLog labels it): b uid, c cell, d coefficient,
        // e source cell, f buff id.
        public static FightAddBuffUid CreateFromProto(SpObject data)
        {
            return Create(key => data[key] != null ? data[key].Value : null);
        }
        public static FightAddBuffUid CreateFromTable(Hashtable table)
        {
            return Create(key => table[key]);
        }
        private static FightAddBuffUid Create(System.Func<string, object> read)
        {
            FightAddBuffUid info = new FightAddBuffUid();
            info.uid = System.Convert.ToUInt32(read("b") ?? 0);
            info.cellIndex = System.Convert.ToInt32(read("c") ?? 0);
            info.buffCoef = read("d") != null ? System.Convert.ToSingle(read("d")) : (float?)null;
            info.sourceIndex = System.Convert.ToInt32(read("e") ?? 0);
            info.buffId = System.Convert.ToUInt32(read("f") ?? 0);
            return info;
        }
        public float? buffCoef;
        public uint buffId;
        public int cellIndex;
        public int sourceIndex;
        public uint uid;
    }
}
