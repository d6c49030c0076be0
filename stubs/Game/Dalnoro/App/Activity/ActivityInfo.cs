// Stand-in for the client's ActivityInfo: one activity's definition plus the state the server reported for it.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivityInfo
    {
        public uint id;
        public ActivityDefinition definition;
        public DateTime startTime;
        public DateTime endTime;
        public DateTime severStartTime;
        public DateTime severEndTime;
        public long step;
        public string json;
        public string gotJson;
        public int notifyType;
        public int multiNotifyType;
        public int redIndex;
        public ActivityInfo relationInfo;
        public Dictionary<uint, int> getAwardDict = new Dictionary<uint, int>();
        public Dictionary<string, string> passHotData = new Dictionary<string, string>();

        public ActivityInfo()
        {
        }

        public ActivityInfo(ActivityDefinition definition)
        {
            this.definition = definition;
            if (definition != null)
            {
                id = definition.id;
            }
        }

        public ActivityOpenState GetActivityOpenState()
        {
            return ActivityManager.GetActivityOpenState(this);
        }

        public int GetSequence()
        {
            return ActivityManager.list.IndexOf(this);
        }

        public void TryAddGetAwardRecord(uint subId)
        {
            int count;
            getAwardDict.TryGetValue(subId, out count);
            getAwardDict[subId] = count + 1;
        }
    }
}
