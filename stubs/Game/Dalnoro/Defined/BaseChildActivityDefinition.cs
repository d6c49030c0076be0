// Stand-in for the client's BaseChildActivityDefinition: one child row of an activity (id, sub id and its claim limit).
// Left empty: IsHaveAward, ParseExtend (virtual: the child definitions, src's among them, override them).
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class BaseChildActivityDefinition : BaseGameHotfixBsDefineExtend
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

        // [0]: how often the row may be claimed (0: no limit); [1]: the caller's second limit value.
        protected int[] _limitParams = new int[2];
        // How often the row may be claimed, as configured (0: no limit); read by the children's GetLimit.
        protected internal int _limit;

        public bool IsGetAwardOver()
        {
            return Dalnoro.App.Activity.ActivityManager.IsGetAwardOver(this);
        }

        // The configured limit; a child with its own rule overrides this.
        public virtual int[] GetLimit()
        {
            _limitParams[0] = _limit;
            return _limitParams;
        }

        public virtual bool IsHaveAward(byte type, uint id)
        {
            return false;
        }

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }
    }
}
