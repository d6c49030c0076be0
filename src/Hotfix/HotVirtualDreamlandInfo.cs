/*
 * Replaces ParseExtend so that only the team level id is read from the server object; this body
 * does not call into the replaced method.
 */
using Qingame.Sproto;
using wxb;
using Dalnoro.App.VirtualDreamland;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(VirtualDreamlandInfo))]
    class HotVirtualDreamlandInfo
    {
        /// <summary>
        /// 解析服务器下发的数据，设置至本地数据记录
        /// </summary>
        /// <param name="info"></param>
        /// <param name="obj"></param>
        /// <param name="commandId"></param>
        [ReplaceFunction]
        public static void ParseExtend(VirtualDreamlandInfo info, SpObject obj, string commandId = null)
        {
            if (obj != null)
            {
                if (obj["TeamLevelId"] != null)
                {
                    // Stored one past the server value, so TeamLevelId 4 gives 5. A missing field
                    // resets it to 1, and a null object leaves it unchanged.
                    VirtualDreamlandTeamManager.levelId = obj["TeamLevelId"].AsUint() + 1;
                }
                else
                {
                    VirtualDreamlandTeamManager.levelId = 1;
                }
            }
        }
    }
}
