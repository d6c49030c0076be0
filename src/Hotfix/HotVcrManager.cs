/*
 * Records the fight way type for HotFightBaseDecode whenever a single replay or a list of replays
 * is started.
 */
using Qingame.Utils;
using Dalnoro.App.Arena;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Vcr;
using Dalnoro.Defined;
using Dalnoro.App.Cache;
using Dalnoro.App.Login;
using Dalnoro.App.Util;
using Dalnoro.App.Global;
using Dalnoro.Enums;
using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(VcrManager))]
    class HotVcrManager
    {
        static wxb.Hotfix __Hotfix_PlayVcr;
        static wxb.Hotfix __Hotfix_PlayVcrList;

        [ReplaceFunction()]
        public static new void PlayVcr(uint vcrId, int fightWayType)
        {
            __Hotfix_PlayVcr.Invoke(null, vcrId, fightWayType);
            // The value is stored after the replaced PlayVcr returns, so code that runs inside
            // that call still sees the previous fightWayType.
            HotFightBaseDecode.fightWayType = fightWayType;
        }

        [ReplaceFunction()]
        public new static void PlayVcrList(uint[] vcrIds, int fightWayType)
        {
            __Hotfix_PlayVcrList.Invoke(null, vcrIds, fightWayType);
            // Same order as PlayVcr: the replaced PlayVcrList runs first, then fightWayType is
            // updated.
            HotFightBaseDecode.fightWayType = fightWayType;
        }
    }
}
