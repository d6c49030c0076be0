/*
 * Holds the mutable state of one run: owned and shop cards, level progress, per-hero and per-enemy
 * health, and a before/after fight snapshot. NewMysteryAppendData is the shared container; reset
 * returns it to first-stage defaults, while NeedBanHero and Buff are recomputed from its fields on
 * every read.
 */
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
namespace Dalnoro.App
{
    public class NewMysteryAppendData
    {
        public bool isClear = false;
        
        /// <summary>
        /// True only when no hero is banned yet, Id is past 1 and the run is not cleared; right
        /// after reset (Id 1) it is false.
        /// </summary>
        public bool NeedBanHero { get { return !hasBanHero && Id > 1 && !isClear; } }
        /// <summary>
        /// Looked up by _buffId in the shared definition table on each read, so changing _buffId
        /// changes the result at once; after reset the lookup uses 0.
        /// </summary>
        public NewMysteryAppendPassiveDefintion Buff { get { return NewMysteryAppendDefined.GetInstance().GetPassive(_buffId); } }
        
        public Dictionary<uint, NewMysteryAppendHeroState> heroStateDic = new Dictionary<uint, NewMysteryAppendHeroState>();
        public Dictionary<uint, NewMysteryAppendEnemyState> enemyStateDic = new Dictionary<uint, NewMysteryAppendEnemyState>();
        public Dictionary<uint, NewMysteryAppendHeroState> addheroStateDic = new Dictionary<uint, NewMysteryAppendHeroState>();

        public List<NewMysteryCardInfo> selfCards = new List<NewMysteryCardInfo>();
        public List<NewMysteryCardInfo> cardShop = new List<NewMysteryCardInfo>();
        public List<NewMysteryAppendLevel> levelList = new List<NewMysteryAppendLevel>();
        public List<uint> fightHero = new List<uint>();

        public uint _buffId;
        public uint Id;
        public bool hasStart = false;
        public bool hasBanHero = false;
        public uint Point;
        public List<uint> Cards = new List<uint>();
        public List<uint> GetId = new List<uint>();
        /// <summary>
        /// Clears collections in place rather than replacing them, so references held elsewhere see
        /// them empty; Id goes back to 1 and Point is refilled from the configured card point
        /// value.
        /// </summary>
        public void reset()
        {
            isClear = false;
            _buffId = 0;
            heroStateDic.Clear();
            enemyStateDic.Clear();
            addheroStateDic.Clear();
            levelList.Clear();
            selfCards.Clear();
            cardShop.Clear();
            Cards.Clear();
            GetId.Clear();
            fightHero.Clear();
            hasStart = false;
            hasBanHero = false;
            Id = 1;
            Point = HotProjectDefined.newMysteryAppend_cardPoint;
        }
    }
    public class NewMysteryAppendLevel
    {
        public uint level;
        public bool isPass;
        public bool isCur;
    }
    public class NewMysteryCardInfo
    {
        public uint uid;
        public uint id;
        public bool hasGet;
        public bool isSet;
    }
    public class NewMysteryAppendHeroState
    {
        public uint uid;
        public float hpRadio;
        public bool isBan;
    }
    public class NewMysteryAppendEnemyState
    {
        public uint Pos;
        public uint Id;
        public long hp;
        public long HpMax;
        /// <summary>
        /// With HpMax 0 or less this reports 1 (full), avoiding a division by zero; hp 30 of HpMax
        /// 120 gives 0.25.
        /// </summary>
        public float HpRadio
        {
            get
            {
                if (HpMax > 0)
                    return (float)hp / HpMax;
                else
                    return 1;
            }
        }
    }
    public class NewMysteryAppendViewController
    {
        public FightEndDataTemp fightEndData;
        public bool isPlay = false;
        public bool isNeedPlayRefreshCard = true;
    }
    /// <summary>
    /// The start fields hold level, stage id, buff and cards before a fight and the end fields hold
    /// them after it; it is kept in NewMysteryAppendViewController.fightEndData.
    /// </summary>
    public class FightEndDataTemp
    {
        public List<uint> startLevel = new List<uint>();
        public uint startId;
        public uint startBuff;
        public List<uint> startCard = new List<uint>();

        public List<uint> endLevel = new List<uint>();
        public uint endId;
        public uint endBuff;
        public List<uint> endCard = new List<uint>();
    }
}
