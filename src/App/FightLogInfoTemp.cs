/*
 * Carries one fight log together with its vcrId and a scene id.
 */
using Dalnoro.App.Fight;

namespace Dalnoro.App
{
    public class FightLogInfoTemp
    {
        public FightLogInfo fightLogInfos;
        public uint vcrId;
        private uint sceneId;
        public uint SceneId
        {
            get
            {
                // Zero means unset: each read then asks for a random fight scene definition and
                // returns its id, and nothing is stored.
                if (sceneId == 0)
                {
                    return Dalnoro.Defined.SceneDefined.GetInstance().GetRandomSceneFightDefinition().id;
                }
                return sceneId;
            }
            set
            {
                sceneId = value;
            }
        }
    }
}
