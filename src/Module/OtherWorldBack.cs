/*
 * Holds four public fields and has no behaviour: a position record, fight parameters, a list of
 * map position definitions, and a callback that receives the holder itself. One object can
 * therefore be passed around and invoked as a unit.
 */
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.App.Cache;
using Dalnoro.App.Fight;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.Property;
using Dalnoro.App.Rank;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame;
using Qingame.Sproto;
using System;
using System.Reflection;
using Dalnoro.App;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class OtherWorldBack
    {
        public OtherWorldPosInfo posInfo;
        public Action<OtherWorldBack> OnFightBack;
        public FightParam fightParam;
        public List<OtherWorldMapPosDefinition> defList;
    }
}
