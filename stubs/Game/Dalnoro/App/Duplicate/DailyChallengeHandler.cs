// Stand-in for the client's DailyChallengeHandler: runs a daily challenge fight and reports its result.
using System;
using Dalnoro.App.DailyChallenge;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Duplicate
{
    public class DailyChallengeHandler
    {
        // The daily challenge's fight way type, as src's HotFightManager and InitFightHandler name it.
        public const int FightWayType = 63;
        public Action<BattleResultInfo> OnFinish;
        public bool isRequesting;

        // The settlement of the fight of DailyChallengesManager.fightLevelDefinition: a won level is passed (the
        // daily challenge panel shows it so), the listeners hear the result and the fight settles. The command name
        // is the stand-in's own; the host answers with IsWin and AwardList.
        public void ReqFinish()
        {
            isRequesting = true;
            LevelDefinition def = DailyChallengesManager.fightLevelDefinition;
            SocketConnection.SendAsync("dailyChallenge.finish", new SpTable("SectionId", def.sectionId, "LevelId", def.id), result =>
            {
                BattleResultInfo info = new BattleResultInfo { sceneType = FightWayType, sectionId = def.sectionId, levelId = def.id };
                info.isWin = result.Data["IsWin"] != null && result.Data["IsWin"].AsBoolean();
                SpObject[] awards = SpUtil.ToSpObjectArray(result.Data["AwardList"]);
                if (awards != null)
                {
                    foreach (SpObject award in awards)
                    {
                        info.drops.Add(DuplicateDropBoxInfo.CreateFromPropProto(award));
                    }
                }
                DailyChallengesManager.GetDailyChallengesRatio(info, (int)def.sectionId, (int)def.id);
                if (info.isWin)
                {
                    DailyChallengesManager.passLevels.Add(def.id);
                }
                Finish(info);
                FightManager.DispatchFightSubSettlement(FightWayType, info);
            });
        }

        public void Finish(BattleResultInfo info)
        {
            isRequesting = false;
            OnFinish?.Invoke(info);
        }
    }
}
