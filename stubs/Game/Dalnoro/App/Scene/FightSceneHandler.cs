// Stand-in for the client's FightSceneHandler: plays a fight's steps on screen.
// Left empty: CreatePaly, StartInfoList (a fight's units on screen).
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
