// Stand-in for the client's ActivityDefinition: one main activity's config row and its child rows.
// Left empty: ParseExtend (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityDefinition : BaseGameHotfixBsDefineExtend
    {
        public uint id;
        public string type;
        public string subType;
        public string name;
        public string des;
        public string panelName;
        public CenterType centerFlag;
        public bool unInShowPanel;
        public bool isOpenServer;
        public bool isCreateRole;
        public string subName;
        public string paramString;
        public int param;
        public byte flagType;
        public byte clearType2;
        public uint bgImgId;
        public uint titleImgId;
        public uint iconId;
        public uint unitImgId;
        public int dynamicBg;
        public uint panelGoToId;
        public ShopType shopType;
        public int joinTime;
        public long keepDayStart;
        public double openServerTimeStart;
        public uint[] titleItemId;
        public DateTime startDt = DateTime.MinValue;
        public uint[] relationIds;
        public uint[] serverLimits;
        public List<BaseChildActivityDefinition> childList = new List<BaseChildActivityDefinition>();

        // The extra columns; the hot-fix patches this to keep them in passHotData.
        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
        }
    }
}
