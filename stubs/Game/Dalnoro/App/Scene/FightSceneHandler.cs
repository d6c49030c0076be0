// Stand-in for the client's FightSceneHandler: keeps what it is given and hands it back.
using Dalnoro.App.Fight;

namespace Dalnoro.App.Scene
{
    public class FightSceneHandler
    {
        public void CreatePaly(FightSkillInfo info)
        { }
        public void StartInfoList()
        { }
        public float delayInterval;
        public float reviveInterval;
    }
}
