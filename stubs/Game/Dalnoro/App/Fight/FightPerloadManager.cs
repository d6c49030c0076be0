// Stand-in for the client's FightPerloadManager: the preloading of a fight's resources.
// Left empty: AddBuffEffect, AddLogInfo, AddEffectPrefab, AddPrefab, AddSkillEffect (preloading; FightManager.LookFight preloads
// the looked-at fight's log through AddLogInfo).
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
        public static void AddEffectPrefab(string folder, long effectId)
        { }
        public static void AddPrefab(string folder, object model)
        { }
        public static void AddSkillEffect(uint skillId, int skinId, bool isSkill)
        { }
    }
}
