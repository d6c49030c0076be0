// Stand-in for the client's AchieveDefinition: one row of its config table, as loaded.
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class AchieveDefinition : BaseGameHotfixBsDefineExtend
    {
        public AchieveShowType showTag;
        public uint stepMax;
        public int processType;
        public string para2;
        public uint id;
        public List<float> levelNum = new List<float>();
        public uint tranType;
        public List<AwardInfoDefinition> awards = new List<AwardInfoDefinition>();
        public uint group;
        public string preIds;
        public int liveness;
        public string des;
        public int sort;
        public uint grade;
        public int growth;
        public AchieveDailyQuestType dailyQuest;
        public string para1;
        public uint guildLevel;

        public override void ParseExtend(BS2Info bS2Info, int[] node)
        {
            base.ParseExtend(bS2Info, node);
        }
    }
}
