/*
 * Record of a single fight in the event: its time, both sides, the result, camp score and damage,
 * whether the target was the boss, and camp and type values.
 */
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
    public class ImmortalArrayFightLog
    {
        public DateTime time;
        public ImmortalPlayerInfo attacker;
        public ImmortalPlayerInfo target;
        public uint roleId;
        public bool isWin;
        public long campScore;
        public long damage;
        public uint[] vcr;
        public bool isBoss;
        public uint camp;
        public uint type;
    }
}
