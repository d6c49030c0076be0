/*
 * Hero advancement guide that starts only for accounts with at most 20 heroes, none of which has
 * an advanced value above 1.
 */
using System.Collections.Generic;
using Dalnoro.App.Award;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;
using Dalnoro.App;

namespace Dalnoro.App.Guide
{
    public class HeroUpFuncGuide : CommonFuncGuide
    {
        public HeroUpFuncGuide(uint id) : base(id)
        {
        }

        public override bool IsCheckCanStart()
        {
            List<HeroInfo> heroes = HeroManager.GetList();
            // With 21 heroes the guide is blocked; with 20 heroes it still needs every hero at
            // advanced 1 or below.
            if (heroes.Count > 20) { return false; }
            for (int i = 0; i < heroes.Count; i++)
            {
                if (heroes[i].advanced > 1)
                {
                    return false;
                }
            }
            return base.IsCheckCanStart();
        }
    }
}
