/*
 * Holds support totals as two counters, together with the time at which they were cached.
 */
using Qingame;
using Qingame.Sproto;
using System;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Item;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;

namespace Dalnoro.App
{
    public class ImmortalArraySupportInfo
    {
        public DateTime cacheTime;
        public long number1;
        public long number2;
    }
}
