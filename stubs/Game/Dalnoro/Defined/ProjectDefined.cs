// Stand-in for the client's project settings definition: one instance read from the project XML, section by section. The
// client reads it at its start from the config file Table, "project" (src's messages name it project.xml).
// Its setting vcrUpLoadHost (where replays are downloaded from: VcrManager.vcrUpLoadHost) is named by the stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Dalnoro.Defined
{
    public class ProjectDefined
    {
        public const string Table = "project";

        private static ProjectDefined _instance;

        public uint headBorderId;
        public uint headImgId;
        public uint titleId;
        public uint heroPathHeroLevelLimit;
        public uint[] equipBoxIdList = new uint[0];
        public uint duplicateItemId;
        public float[] dialogColor;
        public uint[] shopMonthCardId = new uint[0];
        public uint[] shopMonthCardLimit = new uint[0];
        public int duplicateMaxTime;
        public uint duplicateOfflineTime;
        public int duplicateFreeTimes;
        public List<int> customerQuestType;
        public uint arenaAwardId;
        public uint arenaFreeTimes;
        public uint dreamlandAwardId;
        public uint guildResetId;
        public uint guildResetNum;
        public uint guildRejoinCD;
        public int guildMaxVicePresident;
        public uint guildObtainOrder;
        public uint fightSkipLevel;
        public uint fightSkipTime;
        public uint labRefreshDiamond;
        public uint heroPathLastTime;
        public uint heroPathSupportRoundLimit;
        public uint heroPathSupportLevelLimit;
        public int[] friendFightScene = new int[0];
        public uint[] exchangeAwardIds = new uint[0];
        public float dialogAutoTime;
        public uint chatWorldCD;
        public uint chatRecruitCD;
        public uint chatWeddingCD;
        public float chatPadding;
        public int chatCountenance;
        public uint teamDefault;
        public uint systemMailExpireTime;
        public uint sealLandFightTimes;
        public bool hideShowTex;
        public int geneLimitRankMin;
        public int geneLimitRankMax;
        public uint eliteFreeTimes;
        public int bagMaxOpenCount;
        public string vcrUpLoadHost = "";

        public List<List<int>> heroFilterRank = new List<List<int>>();
        public uint heroFallbackItemId;
        public byte heroFallbackLevelLimit;
        public byte heroFallbackRankMinLimit;
        public byte heroFallbackRankMaxLimit;
        public uint heroRebirthItemCount;
        public uint heroRebirthItemId;
        public byte heroRebirthLevelLimit;
        public byte heroRebirthRankLimit;
        public byte heroSuitRankStyle;
        public uint[] recycalMagicBaseNum;
        public uint[] recycalMagicBaseId;
        public float recycalAdvancedRatio;
        public float recycalLevelRatio;
        public uint heroAuraIcon;
        public int heroNameMax;
        public int heroNameMin;
        public byte heroMainHideRank;
        public uint heroShowMergeUnitLimit;
        public uint heroShowUnitLimit;
        public uint[] heroRarityMain;
        public byte[] heroRarityShow;
        public byte[] heroRankFrame;
        public byte[] heroRankEffect;
        public string[] heroEffectName;
        public double heroLevelFight;
        public int heroSortFightSafe;
        public int heroBagLimit;
        public int heroAddBag;
        public uint heroMagicId;
        public uint heroMagicOpenLevel;
        public int heroSkillMax;

        // Advance levels at which each skill slot opens, in slot order.
        public byte[] skillOpenAdvanced = new byte[0];
        // Default energize skill per rank.
        public uint[] energizeDefaultSkill = new uint[0];
        // Advance level per rank index.
        public byte[] advanceByIndex = new byte[0];
        // Elite hurt thresholds, rising, and the ratio reached at each.
        public long[] eliteHurtExp = new long[0];
        public float[] eliteHurtRatio = new float[0];

        private int _energyCeiling;
        private uint _heroMinId;
        private uint _heroMaxId;
        private byte[] _qualityAdvancedList;
        private int[] _heroShowRarityBg;
        private string _heroRebirthDes;
        private string _heroFallbackDes;
        private Dictionary<byte, HeroIconRankRarityDef> _heroRankQuality = new Dictionary<byte, HeroIconRankRarityDef>();

        public static ProjectDefined GetInstance()
        {
            return _instance ?? (_instance = new ProjectDefined());
        }

        // Reads the project XML: every element goes to ParseXmlReaderNode.
        public void Initialize(string xml)
        {
            using (XmlReader xr = XmlReader.Create(new StringReader(xml)))
            {
                while (xr.Read())
                {
                    if (xr.NodeType == XmlNodeType.Element)
                    {
                        ParseXmlReaderNode(xr);
                    }
                }
            }
        }

        private void ParseXmlReaderNode(XmlReader xr)
        {
            switch (xr.Name)
            {
                case "system": ParseSystem(xr); break;
                case "fight": ParseFight(xr); break;
                case "sealLand": ParseSealLand(xr); break;
                case "arena": ParseArena(xr); break;
                case "chat": ParseChat(xr); break;
                case "unit":
                    using (XmlReader unit = xr.ReadSubtree())
                    {
                        ParseUnit(unit);
                    }
                    break;
                case "guild": ParseGuild(xr); break;
                case "guildBoss": ParseGuildBoss(xr); break;
                case "duplicate": ParseDuplicate(xr); break;
                case "role": ParseRole(xr); break;
                case "guildWar": ParseGuildWar(xr); break;
                case "dreamland": ParseDreamland(xr); break;
                case "friends": ParseFriends(xr); break;
            }
        }

        // The client's own sections; the hot-fix patches these readers. Which setting sits in which section is not
        // known here, so each section sets the fields its attributes name.
        private void ParseSystem(XmlReader xr)
        {
            ReadFields(xr);
        }

        private void ParseFight(XmlReader xr)
        {
            ReadFields(xr);
        }

        private void ParseSealLand(XmlReader xr)
        {
            ReadFields(xr);
        }

        private void ParseArena(XmlReader xr)
        {
            ReadFields(xr);
        }

        private void ParseChat(XmlReader xr)
        {
            ReadFields(xr);
        }

        // The unit section comes with its child elements: xr is its subtree.
        private void ParseUnit(XmlReader xr)
        {
            while (xr.Read())
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    ReadFields(xr);
                }
            }
        }

        public void ParseGuild(XmlReader xr)
        {
            ReadFields(xr);
        }

        private void ParseGuildBoss(XmlReader xr)
        {
            ReadFields(xr);
        }

        private void ParseDuplicate(XmlReader xr)
        {
            ReadFields(xr);
        }

        private void ParseRole(XmlReader xr)
        {
            ReadFields(xr);
        }

        private void ParseGuildWar(XmlReader xr)
        {
            ReadFields(xr);
        }

        private void ParseDreamland(XmlReader xr)
        {
            ReadFields(xr);
        }

        private void ParseFriends(XmlReader xr)
        {
            ReadFields(xr);
        }

        // Each attribute of the element that names a field of this class sets it: a number, flag or text, or a
        // comma-separated array of them.
        private void ReadFields(XmlReader xr)
        {
            foreach (System.Reflection.FieldInfo field in GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                string value = xr.GetAttribute(field.Name);
                Type type = field.FieldType;
                if (value == null || !(type.IsPrimitive || type == typeof(string) || (type.IsArray && type.GetElementType().IsPrimitive)))
                {
                    continue;
                }
                if (type.IsArray)
                {
                    string[] parts = value.Length == 0 ? new string[0] : value.Split(',');
                    Array array = Array.CreateInstance(type.GetElementType(), parts.Length);
                    for (int i = 0; i < parts.Length; i++)
                    {
                        array.SetValue(ReadValue(parts[i], type.GetElementType()), i);
                    }
                    field.SetValue(this, array);
                }
                else
                {
                    field.SetValue(this, ReadValue(value, type));
                }
            }
        }

        private static object ReadValue(string value, Type type)
        {
            return type == typeof(bool) ? value == "1" || value == "true" : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        public int GetSkillOpenIndexAdvanced(byte advanced)
        {
            int count = 0;
            foreach (byte open in skillOpenAdvanced)
            {
                if (open <= advanced)
                {
                    count++;
                }
            }
            return count;
        }

        public uint GetEnergizeDefaultSkill(byte rank)
        {
            return rank < energizeDefaultSkill.Length ? energizeDefaultSkill[rank] : 0;
        }

        public byte GetAdvanceByIndex(int index)
        {
            return index >= 0 && index < advanceByIndex.Length ? advanceByIndex[index] : (byte)0;
        }

        // The ratio of the highest threshold reached; needExp is the next threshold, 0 past the last.
        public float GetEliteHurtRatio(long hurt, ref long needExp)
        {
            float ratio = 0;
            needExp = 0;
            for (int i = 0; i < eliteHurtExp.Length; i++)
            {
                if (hurt >= eliteHurtExp[i])
                {
                    ratio = i < eliteHurtRatio.Length ? eliteHurtRatio[i] : 0;
                }
                else
                {
                    needExp = eliteHurtExp[i];
                    break;
                }
            }
            return ratio;
        }
    }
}
