// Stand-in for the client's FightPerloadManager: keeps what it is given and hands it back.
using Dalnoro;
using Dalnoro.Defined;

namespace Dalnoro.App.Fight
{
    public class FightPerloadManager
    {
        public static void AddBuffEffect(BuffDefinition buffDef)
        { }
        public static void AddLogInfo(FightLogInfo logInfo)
        { }
        public static void AddEffectPrefab(string p0, long p1)
        { }
        public static void AddPrefab(string p0, object p1)
        { }
        public static void AddSkillEffect(uint p0, int p1, bool p2)
        { }
    }
}
