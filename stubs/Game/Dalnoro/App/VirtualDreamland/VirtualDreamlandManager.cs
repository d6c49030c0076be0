// Stand-in for the client's virtual-dreamland manager: the state the server last reported and the level being fought.
// Left empty: SetFightLevelDefinition (src's patches replace them and do not call them).
using System;
using Dalnoro.App.Net;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.VirtualDreamland
{
    public static class VirtualDreamlandManager
    {
        public static VirtualDreamlandInfo info;
        public static uint maxPassLevel;
        public static LevelDefinition fightLevelDefinition;
        public static bool remind = true;

        public static Action OnGetInfoEvent;

        // The command name is the stand-in's own; the host answers it with LevelId and MaxPassLevel.
        public static void ReqGetInfo()
        {
            SocketConnection.SendAsync("virtualDreamland.info", null, OnGetInfo);
        }

        private static void OnGetInfo(SpRpcResult result)
        {
            VirtualDreamlandInfo got = new VirtualDreamlandInfo();
            if (result.Data != null)
            {
                got.levelId = result.Data["LevelId"] != null ? result.Data["LevelId"].AsInt() : 0;
                maxPassLevel = result.Data["MaxPassLevel"] != null ? result.Data["MaxPassLevel"].AsUint() : maxPassLevel;
                got.ParseExtend(result.Data);
            }
            info = got;
            OnGetInfoEvent?.Invoke();
        }

        public static bool ShowRemind(bool check = false)
        {
            return remind;
        }

        public static void SetFightLevelDefinition(uint sectionId, uint levelId)
        {
        }
    }
}
