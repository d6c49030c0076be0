using Qingame;
using Qingame.Sproto;
using System;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Common;
using Dalnoro.App.Deco;
using Dalnoro.App.Fight;
using Dalnoro.App.Item;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.App.Utility;
using Dalnoro.Defined;
using Dalnoro.StdLib;
using Dalnoro.World;
using Dalnoro.View;
using Dalnoro.Tools;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Cliops;
using Dalnoro.App.Cliops.Container;

namespace Dalnoro.App
{
    /// <summary>
    /// Support counts per camp, with the time they were cached.
    /// </summary>
    public class ImmortalArraySupportInfo
    {
        public DateTime cacheTime;
        public long number1;
        public long number2;
    }
}
