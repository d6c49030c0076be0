/*
 * Holds one camp's view of an area: the player entries and fight log entries shown for it, each
 * list with its own cache timestamp, plus the camp and area ids.
 */
using Qingame.Sproto;
using System.Collections.Generic;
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
    public class ImmortalArrayAreaSubData
    {
        public int camp;
        public uint areaId;
        public DateTime PlayerCacheTime;
        public DateTime fightLogCacheTime;
        public List<ImmortalArrayPlayerData> players = new List<ImmortalArrayPlayerData>();
        public List<ImmortalArrayFightLog> fightLog = new List<ImmortalArrayFightLog>();
    }
}
