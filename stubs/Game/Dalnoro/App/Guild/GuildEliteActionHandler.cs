// Stand-in for the client's GuildEliteActionHandler: the guild elite run of today.
using System;
using System.Collections.Generic;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Qingame.Sproto;

namespace Dalnoro.App.Guild
{
    public class GuildEliteActionHandler
    {
        public class EliteInfo
        {
            public int useTimes;
        }

        public Action OnEliteActionEnd;
        public Action OnEliteActionZeroTime;
        public EliteInfo currentInfo;
        public BattleResultInfo adresult;
        public long hurtNum;
        public List<SpObject> rankList;
        public FightParam fightParam;

        public void RequestEliteAction(SpRpcResult result)
        {
        }

        public void RequestEliteRank()
        {
        }

        public bool HasRankListData()
        {
            return rankList != null;
        }

        public void Enter(FightParam param)
        {
            fightParam = param;
        }
    }
}
