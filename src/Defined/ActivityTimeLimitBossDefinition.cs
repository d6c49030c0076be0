/*
 * Holds a time-limited boss definition and its line-up of hero definitions. The boss Create reads
 * the pet, section, level ids, challenge count and first-pass prize lists from a row, and the
 * loader appends one hero per row to heroDefs. The hero Create reads the same row's hero cells and
 * normalizes position so that a missing or zero position becomes -1.
 */
using Qingame.Utils;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ActivityTimeLimitBossDefinition
    {
        public uint id;
        public uint petId;
        public uint petLevel;
        public uint sectionId;
        public uint testLevelId;
        public uint ChallengeLevelId;
        // -1没有限制
        public int challengeTimes;
        public uint[] firstPassprizeId;
        public uint[] firstPassprizeNum;
        public bool recommend;

        public static ActivityTimeLimitBossDefinition Create(BS2Info bS2Info, int[] node)
        {
            var r = new ActivityTimeLimitBossDefinition();

            string tmp;
            bS2Info.TryGetValue(node, "id", out tmp);
            r.id = tmp.ToUInt32();
            bS2Info.TryGetValue(node, "petId", out tmp);
            r.petId = tmp.ToUInt32();
            bS2Info.TryGetValue(node, "petLevel", out tmp);
            r.petLevel = tmp.ToUInt32();
            bS2Info.TryGetValue(node, "sectionId", out tmp);
            r.sectionId = tmp.ToUInt32();
            bS2Info.TryGetValue(node, "testLevelId", out tmp);
            r.testLevelId = tmp.ToUInt32();
            bS2Info.TryGetValue(node, "ChallengeLevelId", out tmp);
            r.ChallengeLevelId = tmp.ToUInt32();
            bS2Info.TryGetValue(node, "challengeTimes", out tmp);
            r.challengeTimes = tmp.ToInt32();
            // The prize ids and prize counts are separate comma lists. Nothing here checks that
            // their lengths match.
            bS2Info.TryGetValue(node, "firstPassprizeId", out tmp);
            r.firstPassprizeId = tmp.ToUintArray(',');
            bS2Info.TryGetValue(node, "firstPassprizeNum", out tmp);
            r.firstPassprizeNum = tmp.ToUintArray(',');
            return r;
        }

        /// <summary>
        /// Starts empty. The loader appends heroes to it after Create returns.
        /// </summary>
        public List<ActivityTimeLimitBossHeroDefiniton> heroDefs = new List<ActivityTimeLimitBossHeroDefiniton>();
    }

    public class ActivityTimeLimitBossHeroDefiniton
    {
        //这个ID不是活动ID
        public uint id;
        //位置-1 代表活动类型需要从玩家武将上读取
        public int position = -1;
        public uint heroId;
        public uint heroRank;
        public uint heroLevel;
        public uint magicWeapon;
        public uint magicWeaponAttr;
        public uint godWeapon;
        public uint[] awakenSkill;
        public uint[] equip;
        public bool recommend;

        public static ActivityTimeLimitBossHeroDefiniton Create(BS2Info bS2Info, int[] node)
        {
            var r = new ActivityTimeLimitBossHeroDefiniton();

            string tmp;
            // Read from the same "id" cell that the boss Create and the loader's grouping use.
            bS2Info.TryGetValue(node, "id", out tmp);
            r.id = tmp.ToUInt32();
            // A missing cell gives -1, and 0 is also turned into -1. For example, 3 stays 3, while
            // 0 and a missing cell both end as -1.
            r.position = bS2Info.TryGetValue(node, "position", out tmp) ? tmp.ToInt32() : -1;
            if (r.position == 0)
            {
                r.position = -1;
            }

            bS2Info.TryGetValue(node, "heroId", out tmp);
            r.heroId = tmp.ToUInt32();
            bS2Info.TryGetValue(node, "heroRank", out tmp);
            r.heroRank = tmp.ToUInt32();
            bS2Info.TryGetValue(node, "heroLevel", out tmp);
            r.heroLevel = tmp.ToUInt32();
            bS2Info.TryGetValue(node, "magicWeapon", out tmp);
            r.magicWeapon = tmp.ToUInt32();
            bS2Info.TryGetValue(node, "godWeapon", out tmp);
            r.godWeapon = tmp.ToUInt32();
            bS2Info.TryGetValue(node, "magicWeaponAttr", out tmp);
            r.magicWeaponAttr = tmp.ToUInt32();
            bS2Info.TryGetValue(node, "awakenSkill", out tmp);
            r.awakenSkill = tmp.ToUintArray(',');
            bS2Info.TryGetValue(node, "equip", out tmp);
            r.equip = tmp.ToUintArray(',');
            bS2Info.TryGetValue(node, "recommend", out tmp);
            // recommend is true only when the cell text is exactly "1". Any other text, such as
            // "2", gives false.
            r.recommend = tmp == "1";
            return r;
        }
    }
}
