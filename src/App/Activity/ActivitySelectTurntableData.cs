/*
 * Per-activity state for the turntable handler: the activity, the chosen sub ids (null until the
 * server or a select reply sets them), the drawn ids and the last join time.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivitySelectTurntableData
    {
        public ActivityInfo info;

        public uint chooseCount;
        public System.Collections.Generic.List<uint> chooseSubId;
        public System.Collections.Generic.List<uint> haveGetedGroup1 = new List<uint>();

        /// <summary>
        /// MinValue means no join is known, so IsFirstFree treats the activity as free today.
        /// </summary>
        public System.DateTime lastJoinTime = DateTime.MinValue;
    }
}
