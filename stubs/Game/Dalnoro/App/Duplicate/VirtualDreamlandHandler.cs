// Stand-in for the client's virtual-dreamland fight handler: tells its listeners how a fight ended.
using System;
using Dalnoro.App.Net;
using Qingame.Sproto;

namespace Dalnoro.App.Duplicate
{
    public class VirtualDreamlandHandler
    {
        public Action<BattleResultInfo> OnFinish;

        // The command name is the stand-in's own; the host answers with IsWin.
        public void ReqFight(int levelId, bool isSkipFight)
        {
            SpTable table = new SpTable("LevelId", levelId, "IsSkip", isSkipFight);
            SocketConnection.SendAsync("virtualDreamland.fight", table, result =>
            {
                BattleResultInfo info = new BattleResultInfo();
                info.isWin = result.Data != null && result.Data["IsWin"] != null && result.Data["IsWin"].AsBoolean();
                DispatchFinish(info);
            });
        }

        public void DispatchFinish(BattleResultInfo resultInfo)
        {
            OnFinish?.Invoke(resultInfo);
        }
    }
}
