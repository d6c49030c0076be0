/*
 * After the held RefreshHero builds the icons, each non-null icon from the private
 * _fightHeroItemList is placed at the local origin of the child "Hero"+index in the private
 * _fightHeroContainer. A null entry is skipped but still uses up its index: with index 1 null,
 * Hero1 stays empty and icon 2 still goes to Hero2.
 */
using Qingame.Utils;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Global;
using Dalnoro.App.MainCity;
using Dalnoro.App.Property;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Lab;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Hotfix.src.Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(TeamArenaInfoItem))]
    internal class HotTeamArenaInfoItem
    {
        private static wxb.Hotfix __Hotfix_RefreshHero;

        [ReplaceFunction]
        public static void RefreshHero(TeamArenaInfoItem source, List<HeroInfo> heros)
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
