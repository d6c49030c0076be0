// Stand-in for the client's FightSceneHandler: plays a fight's log step by step (nothing is drawn): the log's opening
// steps (StartInfoList), then each round's steps in order; a skill step is played by CreatePaly, any other step by
// FightManager.FightHandle, and a step's own steps after it.
using Dalnoro.App.Fight;

namespace Dalnoro.App.Scene
{
    public class FightSceneHandler
    {
        private FightLogInfo _logInfo;

        // The fight of the log, from its opening steps to its last round.
        public void Play(FightLogInfo logInfo)
        {
            _logInfo = logInfo;
            StartInfoList();
            logInfo.fightRoundList.ForEach(PlayInfo);
        }
        // A skill: its steps.
        public void CreatePaly(FightSkillInfo info)
        {
            info.subList.ForEach(PlayInfo);
        }
        // The log's opening steps.
        public void StartInfoList()
        {
            _logInfo.startInfoList.ForEach(PlayInfo);
        }
        private void PlayInfo(BaseFightInfo info)
        {
            if (info is FightSkillInfo)
            {
                CreatePaly((FightSkillInfo)info);
                return;
            }
            FightManager.FightHandle(info, p => p.subList.ForEach(PlayInfo));
        }
        public float delayInterval;
        public float reviveInterval;
    }
}
