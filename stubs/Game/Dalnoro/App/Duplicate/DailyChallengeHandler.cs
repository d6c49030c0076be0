// Stand-in for the client's DailyChallengeHandler: runs a daily challenge fight and reports its result.
using System;

namespace Dalnoro.App.Duplicate
{
    public class DailyChallengeHandler
    {
        public Action<BattleResultInfo> OnFinish;
        public bool isRequesting;

        public void ReqFinish()
        {
            isRequesting = true;
        }

        public void Finish(BattleResultInfo info)
        {
            isRequesting = false;
            OnFinish?.Invoke(info);
        }
    }
}
