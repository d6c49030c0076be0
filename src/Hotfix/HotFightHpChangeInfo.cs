/*
 * Extends both FightHpChangeInfo factories. After the original parses a proto object or a
 * hashtable, the shown hp values are recomputed from the parsed fields.
 */
using Dalnoro.App.Fight;

namespace Dalnoro.Hotfix
{
    using Qingame.Sproto;
    using System.Collections;

    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightHpChangeInfo))]
    class HotFightHpChangeInfo
    {
        static wxb.Hotfix __Hotfix_CreateFromProto;
        static wxb.Hotfix __Hotfix_CreateFromTable;

        [wxb.ReplaceFunction]
        public static FightHpChangeInfo CreateFromProto(SpObject data)
        {
            var target = __Hotfix_CreateFromProto.Invoke(null, data) as FightHpChangeInfo;
            // hpShowSever and hpShow both become hpChange plus shieldHurt, so 300 and 50 give 350.
            // CreateFromTable repeats this so both sources agree.
            target.hpShowSever = target.hpChange + target.shieldHurt;
            target.hpShow = target.hpShowSever;
            return target;
        }

        [wxb.ReplaceFunction]
        public static FightHpChangeInfo CreateFromTable(Hashtable table)
        {
            var target = __Hotfix_CreateFromTable.Invoke(null, table) as FightHpChangeInfo;
            target.hpShowSever = target.hpChange + target.shieldHurt;
            target.hpShow = target.hpShowSever;
            return target;
        }
    }
}
