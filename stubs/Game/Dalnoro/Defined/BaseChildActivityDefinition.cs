// Stand-in for the client's BaseChildActivityDefinition: one child row of an activity (id, sub id and its claim limit).
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;

namespace Dalnoro.Defined
{
    public class BaseChildActivityDefinition
    {
        public uint id;
        public uint subId;
        public string des;
        public string name;
        public uint awardId;
        public uint bgImgId;
        public uint level;
        public long maxStep;
        public bool isFocus;
        public ActivityItemList itemList;
        public int processType;
        public Dictionary<string, string> passHotData = new Dictionary<string, string>();

        // [0]: how often the row may be claimed (0: no limit); [1]: the caller's second limit value.
        protected int[] _limitParams = new int[2];

        public bool IsGetAwardOver()
        {
            return Dalnoro.App.Activity.ActivityManager.IsGetAwardOver(this);
        }

        public virtual int[] GetLimit()
        {
            return _limitParams;
        }

        public virtual bool IsHaveAward(byte type, uint id)
        {
            return false;
        }

        public virtual void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }
    }
}
