// Stand-in for the client's HeroInfo: holds the fields the hot-fix reads.
using System.Collections;
using System.Collections.Generic;
using Dalnoro;
using Dalnoro.Defined;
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
        public static HeroInfo CreateFromHashtable(Hashtable p0)
        { return default; }
        public static HeroInfo CreateMaxValueInfo(object p0, byte p1, int p2 = default)
        { return default; }
        public object dataDef;
        public UnitDefinition definition;
        public int degreeExp;
        public int degreeLevel;
        public Dictionary<string, object> emptyHotObject = new Dictionary<string, object>();
        public List<uint> energizeSkills = new List<uint>();
        public List<EquipInfo> equipTotalList = new List<EquipInfo>();
        public int fightPower;
        public byte GetEnergizeSkill(byte p0)
        { return default; }
        public EquipInfo GetEquipInfoByPart(int p0)
        { return default; }
        public bool isActive;
        public bool isEverActived;
        public bool isLock;
        public bool IsOpenEnergize()
        { return default; }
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
