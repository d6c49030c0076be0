/*
 * Builds one arena robot's data from a parsed config node and works out its hero lineup and fight
 * power on demand. Create reads the scalar fields, falling back to 0 or an empty string when a key
 * is absent. It then reads four parallel per-slot arrays. If no head border is given, it uses the
 * project default. HeroList later turns those arrays into HeroInfo objects, and FightPower sums
 * their power. Both results are cached after their first read.
 */
using Qingame.Utils;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.Util;

namespace Hotfix.src.ScriptAssets.Defined
{
    /// <summary>
    /// 客户端机器人宣亲队数据
    /// </summary>
    public class NewTeamArenaRobotDefinition
    {
        /// <summary>
        /// Read from the node keys "id", "teamId" and "level"; each is 0 when its key is absent.
        /// </summary>
        public uint id;
        public uint teamId;
        public uint level;
        /// <summary>
        /// 姓名
        /// </summary>
        public string name;
        /// <summary>
        /// 战队名称
        /// </summary>
        public string teamName;
        /// <summary>
        /// 头像id
        /// </summary>
        public uint headImgId;
        /// <summary>
        /// 头像边框
        /// </summary>
        public uint headBorder;
        /// <summary>
        /// 宣亲队积分
        /// </summary>
        public uint score;

        /// <summary>
        /// Unit id per formation slot; a 0 marks an empty slot. Index i lines up with heroLevel,
        /// heroAdvanced and heroRank.
        /// </summary>
        private uint[] unitList;
        /// <summary>
        /// 英雄等级
        /// </summary>
        private uint[] heroLevel;
        /// <summary>
        /// 英雄的突破等级
        /// </summary>
        private byte[] heroAdvanced;
        /// <summary>
        /// 等阶
        /// </summary>
        private byte[] heroRank;
        /// <summary>
        /// Zero means "not yet summed", so the total is built on the first read that finds it 0 and
        /// then reused.
        /// </summary>
        private int fightPower;

        public int FightPower
        {
            get
            {
                // Summing over HeroList forces the hero list to be built first if it has not been
                // already.
                if (fightPower == 0)
                {
                    for (int i = 0, max = this.HeroList.Count; i < max; i++)
                    {
                        fightPower += UnitCalculateUtil.GetFightPower(this.HeroList[i]);
                    }
                }
                return fightPower;
            }
        }
        private List<HeroInfo> heros;
        public List<HeroInfo> HeroList
        {
            get
            {
                // Built once from the slot arrays on the first read; later reads return the same
                // list instance.
                if (heros == null)
                {
                    heros = new List<HeroInfo>();
                    // Every slot with a nonzero id also reads index i from heroAdvanced, heroLevel
                    // and heroRank, so those arrays must be at least that long. For example,
                    // unitList {5,0,9} yields two heroes, from slots 0 and 2.
                    for (int i = 0; i < unitList.Length; i++)
                    {
                        var id = unitList[i];
                        if (id != 0)
                        {
                            var info = new HeroInfo();
                            info.unitId = id;
                            info.advanced = System.Convert.ToByte(heroAdvanced[i]);
                            info.level = heroLevel[i];
                            info.rank = System.Convert.ToByte(this.heroRank[i]);
                            // The slot's array index is passed through GetCellIndexByUIIndex, so
                            // cellIndex is the converted position rather than i itself.
                            info.cellIndex = HotfixUIUtil.GetCellIndexByUIIndex(i);
                            heros.Add(info);
                        }
                    }
                }
                return heros;
            }
        }
        public static NewTeamArenaRobotDefinition Create(BS2Info bS2Info,int[] node)
        {
            NewTeamArenaRobotDefinition def = new NewTeamArenaRobotDefinition();
            string value;
            def.id = bS2Info.TryGetValue(node, "id", out value) ? value.ToUInt32() : 0;
            def.teamId = bS2Info.TryGetValue(node, "teamId", out value) ? value.ToUInt32() : 0;
            def.level = bS2Info.TryGetValue(node, "level", out value) ? value.ToUInt32() : 0;
            // Note the key is "headImg", not the field name.
            def.headImgId = bS2Info.TryGetValue(node, "headImg", out value) ? value.ToUInt32() : 0;
            def.headBorder = bS2Info.TryGetValue(node, "headBorder", out value) ? value.ToUInt32() : 0;
            def.score = bS2Info.TryGetValue(node, "score", out value) ? value.ToUInt32() : 0;
            def.name = bS2Info.TryGetValue(node, "name", out value) ? value.ToString() : string.Empty;
            def.teamName = bS2Info.TryGetValue(node, "teamName", out value) ? value.ToString() : string.Empty;

            // The TryGetValue result is ignored here, so a missing key passes whatever value holds
            // into ToUintArray.
            bS2Info.TryGetValue(node, "unitList", out value);
            def.unitList = value.ToUintArray();

            bS2Info.TryGetValue(node, "rank", out value);
            def.heroRank = value.ToByteArray();

            bS2Info.TryGetValue(node, "heroLevel", out value);
            def.heroLevel = value.ToUintArray();

            bS2Info.TryGetValue(node, "advanced", out value);
            def.heroAdvanced = value.ToByteArray();

            // A zero border, whether absent or explicitly 0, is replaced with the project-wide
            // default headBorderId.
            if (def.headBorder == 0)
            {
                def.headBorder = global::Dalnoro.Defined.ProjectDefined.GetInstance().headBorderId;
            }

            return def;
        }


    }
}
