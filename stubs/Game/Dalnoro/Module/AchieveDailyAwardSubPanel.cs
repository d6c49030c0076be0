// Stand-in for the client's AchieveDailyAwardSubPanel: a UI component; its parts are filled on Awake. A click on the liveness
// chests claims the first prize reached and not yet taken, with src's liveness prize request (c3564, as HotAchieveDailyAwardSubPanel
// sends it).
using Dalnoro.App.Award;
using Dalnoro.App.Net;
using Dalnoro.App.Quest;
using Dalnoro.Defined;
using Qingame.Sproto;
using UnityEngine;

namespace Dalnoro.Module
{
    public class AchieveDailyAwardSubPanel : MonoBehaviour
    {
        public void Awake()
        {
        }

        public void OnItemClick(GameObject go)
        {
            foreach (AchieveLivenessPrizeDefinition def in AchieveLivenessPrizeDefined.GetInstance().list)
            {
                if (AwardManager.GetTimes(def.awardId) == 0 && QuestManager.liveness >= def.needLiveness)
                {
                    AchieveLivenessPrizeDefinition taken = def;
                    SocketConnection.SendDiscRetry("c3564", new SpTable(new object[] { "Liveness", def.needLiveness }), p => QuestManager.DispatchLivenessPrizeGet(taken), null);
                    return;
                }
            }
        }
    }
}
