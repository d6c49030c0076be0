/*
 * After the held RefreshHero builds the icons, each non-null icon in the private
 * _fightHeroItemList is moved under the child "Hero"+index of the private _fightHeroContainer and
 * set to local position zero. Icon 0 sits in Hero0, icon 1 in Hero1, and so on. The container is
 * read again by reflection on every pass of the loop.
 */
using UnityEngine;
using Dalnoro.App.UI;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.Arena;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using wxb;

namespace Hotfix.src.Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(TeamArenaFightItem))]
    internal class HotTeamArenaFightItem
    {
        private static wxb.Hotfix __Hotfix_RefreshHero;

        [ReplaceFunction]
        public static void RefreshHero(TeamArenaFightItem source, List<HeroInfo> heros)
        {
            __Hotfix_RefreshHero.Invoke(source, heros);
            var listIcons = (ClassPrivateTool.GetPrivateField(source, "_fightHeroItemList") as ListCache<CommonIcon>).GetList();
            for (int i = 0; i < listIcons.Count; i++)
            {
                if (listIcons[i] != null)
                {
                    var fightHeroObj = (ClassPrivateTool.GetPrivateField(source, "_fightHeroContainer") as GameObject).transform.Find("Hero" + i.ToString());
                    listIcons[i].transform.parent = fightHeroObj;
                    listIcons[i].transform.localPosition = Vector3.zero;
                }
            }
        }
    }
}
