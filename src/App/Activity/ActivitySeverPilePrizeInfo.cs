/*
 * Holds public step values keyed by id and the time of the last request. isReqOpenPanel turns true
 * once over 50 seconds have passed; the default time counts as long past.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.TimeDate;

namespace Dalnoro.App.Activity
{
    public class ActivitySeverPilePrizeInfo
    {

        public DateTime time;
        public bool isReqOpenPanel {
            get {
                if ((TimeManager.GetServerLocalDateTime()-time).TotalSeconds > 50)
                {
                    return true;
                }
                return false;
            }
        }
        public Dictionary<uint,long> stepDict = new Dictionary<uint, long>();
    }
}
