/*
 * Holds one node of a branching PVE path: its branch and sequence position, a type code, the
 * enemies to fight, shop items, heroes offered and whether it has been passed. Clear wipes the
 * node's content but not its position. HeroPathPVENodeType maps the type codes to colored,
 * localized labels for display.
 */
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Defined;

namespace Dalnoro.App.HeroPathPVE
{
    public class HeroPathPVENode
    {
        public uint group;//分支
        public uint idx;//序列
        public byte NodeType;//1:小怪，2boss
        public uint enmeyId = 0;
        public bool isPassed = false;
        public List<HeroPathPVEEnenmyInfo> enemyInfos;
        public List<uint> shopItems;
        public List<HeroInfo> addHero;

        /// <summary>
        /// Resets the content fields and sets the three lists to null, so readers must null-check
        /// them after a reset. group and idx are left as they are, so the node keeps its place in
        /// the path.
        /// </summary>
        public void Clear()
        {
            NodeType = 0;
            enmeyId = 0;
            isPassed = false;
            enemyInfos = null;
            shopItems = null;
            addHero = null;
        }
    }

    public class HeroPathPVEEnenmyInfo
    {
        public int pos;
        public uint id;
        public int hp;
        public int hpMax;
    }

    public static class HeroPathPVENodeType
    {
        public static byte EasyEnmey = 1;
        public static byte HardEnmey = 2;
        public static byte Store = 3;
        public static byte AddHero = 4;
        public static byte Heal = 5;
        public static byte Revive = 6;
        public static byte box = 7;

        public static string GetTypeDes(byte type)
        {
            // Codes 1 to 8 each get a localized label wrapped in a bracketed color tag that is
            // closed by "[-]". Code 0 gives an empty string, and any other code gives "---".
            switch (type)
            {
                case 0:
                    return "";
                case 1:
                    return string.Format("[43adf0]{0}[-]", LangDefined.GetText("初级敌人"));
                case 2:
                    return string.Format("[d15ddb]{0}[-]", LangDefined.GetText("高级敌人"));
                case 3:
                    return string.Format("[40db21]{0}[-]", LangDefined.GetText("商人"));
                case 4:
                    return string.Format("[40db21]{0}[-]", LangDefined.GetText("招募英雄"));
                case 5:
                    return string.Format("[40db21]{0}[-]", LangDefined.GetText("回复"));
                case 6:
                    return string.Format("[40db21]{0}[-]", LangDefined.GetText("复活"));
                case 7:
                    return string.Format("[dbb51f]{0}[-]", LangDefined.GetText("宝箱"));
                // Code 8 has no matching named constant in this class but still gets the BOSS
                // label.
                case 8:
                    return string.Format("[dbb51f]{0}[-]", LangDefined.GetText("BOSS"));
            }
            return "---";
        }
    }
}
