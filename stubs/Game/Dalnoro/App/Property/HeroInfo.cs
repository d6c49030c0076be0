// Stand-in for the client's HeroInfo: holds the fields the hot-fix reads; a mirror hero's table keys (Uid, UnitId, Level, Rank, Advanced, FightPower) are the stand-in's own.
// Left empty: ParseExtend, ParseExtendHashTable (src's patches replace them and do not call them).
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame.Sproto;

namespace Dalnoro.App.Property
{
    public class HeroInfo : UnitInfo
    {
        public void ParseExtend(SpObject spObject, string commandId= null)
        { }
        public void ParseExtendHashTable(Hashtable table, string commandId= null)
        { }
        public bool isInLockTeam { get; set; }
        public string spineSkin { get; set; }
        public uint activeDrawId { get; set; }
        public uint cardId { get; set; }
        public uint drawId { get; set; }
        public uint iconId { get; set; }
        public uint modelId { get; set; }
        private uint _skinId;
        public uint skinId
        {
            get { return _skinId; }
            set { _skinId = value; }
        }
        private SkinDefinition _skinDef;
        public byte advanced;
        public object advancedShow;
        public int cellIndex;
        public static HeroInfo CopyValueOnly(HeroInfo p0)
        {
            return p0 == null ? null : (HeroInfo)p0.MemberwiseClone();
        }
        public static HeroInfo CreateFromHashtable(Hashtable table)
        {
            HeroInfo info = new HeroInfo();
            info.uid = Convert.ToUInt32(table["Uid"]);
            info.unitId = Convert.ToUInt32(table["UnitId"]);
            info.level = Convert.ToUInt32(table["Level"]);
            info.rank = Convert.ToByte(table["Rank"]);
            info.advanced = Convert.ToByte(table["Advanced"]);
            info.fightPower = Convert.ToInt32(table["FightPower"]);
            info.ParseExtendHashTable(table);
            return info;
        }
        // The hero at the rank's highest level and advance (level 0), or at the given level.
        public static HeroInfo CreateMaxValueInfo(uint unitId, byte rank, int level = 0)
        {
            HeroInfo info = new HeroInfo { unitId = unitId, rank = rank };
            info.rankDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(unitId, rank);
            info.level = level > 0 ? (uint)level : info.rankDef != null ? info.rankDef.levelMax : 0;
            info.advanced = HeroUpgradeDefined.GetInstance().GetMaxAdvancedByLevel(unitId, info.level, rank);
            return info;
        }
        public object dataDef;
        public UnitDefinition definition
        {
            get { return UnitDefined.GetInstance().GetUnitDefinition(unitId); }
        }
        public int degreeExp;
        public int degreeLevel;
        public Dictionary<string, object> emptyHotObject = new Dictionary<string, object>();
        public List<uint> energizeSkills = new List<uint>();
        public List<EquipInfo> equipTotalList = new List<EquipInfo>();
        public int fightPower;
        // The skill chosen at the star; energizeSkills holds one per star from HeroStar.EnergizeStar up.
        public uint GetEnergizeSkill(byte rank)
        {
            int index = rank - HeroStar.EnergizeStar;
            return index >= 0 && index < energizeSkills.Count ? energizeSkills[index] : 0;
        }
        public EquipInfo GetEquipInfoByPart(int part)
        {
            return equipTotalList.Find(p => p.definition != null && p.definition.part == part);
        }
        public bool isActive;
        public bool isEverActived;
        public bool isLock;
        public bool IsOpenEnergize()
        {
            return rank >= HeroStar.EnergizeStar;
        }
        public bool isSelect;
        public bool isShowTex;
        public bool isTeam;
        public MagicInfo magicInfo;
        public string name;
        public HeroRankUpDefinition rankDef;
        public SkinDefinition skinDef
        {
            get { return _skinDef; }
            set { _skinDef = value; }
        }
        public long sort;
        public List<int> team = new List<int>();
        public uint userId;
    }
}
