/*
 * Lazily builds and caches a melee info's selectList from the FightHpChangeInfo entries in its
 * subList.
 */
using Dalnoro.App.Fight;
using System;
using System.Collections.Generic;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightMeleeInfo))]
    class HotFightMeleeInfo
    {
        [wxb.ReplaceFunction]
        public static List<FightHpChangeInfo> get_selectList(FightMeleeInfo info)
        {
            if (info._selectList == null)
            {
                if (info.subList != null)
                {
                    var temp = new List<FightHpChangeInfo>();
                    var subList = info.subList.FindAll(p => p is FightHpChangeInfo);
                    for (int i = 0; i < subList.Count; i++)
                    {
                        temp.Add(subList[i] as FightHpChangeInfo);
                    }
                    // Entries whose sourceCellIndex equals the info's cellIndex are preferred; if
                    // none match, every hp-change entry is kept. A null subList caches an empty
                    // list. Because the result is cached, later subList changes are not picked up.
                    info._selectList = temp.FindAll(p => p.sourceCellIndex == info.cellIndex);
                    if (info._selectList.Count <= 0)
                    {
                        info._selectList = temp;
                    }
                }
                else
                {
                    info._selectList = new List<FightHpChangeInfo>();
                }
            }
            return info._selectList;
        }
    }
}
