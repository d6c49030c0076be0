/*
 * Holds hero legend state for one cycle id: level progress, per-day counters and hero hp, and help
 * hero choices. HeroLegendData keys everything on TimeId. It forwards progress to levelData and
 * finds its time, level and story definitions by matching id to TimeId. It takes otherData from
 * HeroLegendManager, choosing the current-cycle or past object by whether TimeId is the current
 * cycle.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.App
{
    public class HeroLegendLevelData
    {
        public uint curDiffcut;//挑战到的档位
        public List<HeroLegendNode> LevelDatas = new List<HeroLegendNode>();//关卡数据
    }
    public class FriendHero
    {        
        public HeroInfo heroInfo;   
        public uint roleId;
        public string NickName;
        public uint uid;

    }

    public class HeroLegendOtherData
    {
        public List<HeroPathHeroInfo> selfHeroHpInfo = new List<HeroPathHeroInfo>();//自己每个英雄的血量
        public Dictionary<uint, HeroPathHeroInfo> selfHeroHpInfoDic = new Dictionary<uint, HeroPathHeroInfo>();//自己每个英雄的血量

        public uint usedReliveTime;//今天用了几次复活
        public DateTime lastFightTime;//上次战斗时间
        public bool isCover;//是否覆盖
        public uint fightTime;
        public List<HomeworldShopInfo> shopInfo = new List<HomeworldShopInfo>();

        public DateTime ShopLastTime;
        public int _useShopTime;//记录次数
        /// <summary>
        /// Returns the stored count only when ShopLastTime is after today's server local start. A
        /// count of 3 last set yesterday therefore reads as 0 without the field being cleared.
        /// </summary>
        public int UseShopTime
        {
            get
            {
                if(ShopLastTime > TimeManager.serverLocalTodayStart)
                {
                    return _useShopTime;
                }
                return 0;
            }
        }
    }
    
    public class HeroLegendHelpHeroData
    {
        public List<FriendHero> friendHeroInfo = new List<FriendHero>();//好友英雄信息
        public uint helpHeroUid;//助战英雄Uid
        public uint award;//助战输赢次数
        public List<uint> usedFirend = new List<uint>();//用过的好友
    }
    public class HeroLegendData
    {

        public uint curDiffcut { get { return levelData.curDiffcut; } }
        public List<HeroLegendNode> LevelDatas { get { return levelData.LevelDatas; } }
        /// <summary>
        /// Not stored per instance: every HeroLegendData whose TimeId is not the current cycle
        /// reads the same HeroLegendManager.pastOtherData.
        /// </summary>
        public HeroLegendOtherData otherData
        {
            get
            {
                if (HeroLegendManager.IsCurCycle(TimeId))
                {
                    return HeroLegendManager.curOtherData;
                }
                else
                {
                   
                    return HeroLegendManager.pastOtherData;
                }
            }

        }
        //调试
        public void Reset()
        {
            // lastFightTime is written on whichever shared otherData the cycle check selects.
            levelData.curDiffcut = 1;
            otherData.lastFightTime = DateTime.MinValue;
        }

        public uint TimeId;
        public HeroLegendData(uint timeId)
        {
            this.TimeId = timeId;
        }
        public HeroLegendLevelData levelData = new HeroLegendLevelData();
        public HeroLegendTimeDefintion timeDef
        {
            get
            {
                // List.Find returns null when no definition has this id, and levelDef and storyDef
                // below behave the same way.
                return HeroLegendTimeDefined.GetInstance().defs.Find(p => p.id == TimeId);
            }
        }
        public HeroLegendLevelDefintion levelDef
        {
            get {               
                return HeroLegendLevelDefined.GetInstance().defs.Find(p => p.id == TimeId);
            }            
          
    }
        public HeroLegendDiffcultDefintion diffcultDef
        {
            get
            {
                // Falls back one difficulty when curDiffcut has no definition. For example,
                // curDiffcut 5 with definitions 1 to 4 yields definition 4.
                var p =  levelDef.GetDiffcultDef(curDiffcut);
                if(p == null)
                {
                    return levelDef.GetDiffcultDef(curDiffcut - 1);
                }
                else
                {
                    return p;
                }
            }
        }
        public HeroLegendStoryGroupDefintion storyDef
        {
            get
            {
                return HeroLegendLevelDefined.GetInstance().storyDefs.Find(p => p.id == TimeId);
            }
        }

      

        /// <summary>
        /// Remaining attempts are the cap minus otherData.fightTime. The cap is
        /// heroLegend_maxFightTime in the current cycle and heroLegend_residentChallengeLimit
        /// otherwise, so a cap of 5 with 2 fights gives 3.
        /// </summary>
        public int GetFightTime()
        {
            if(HeroLegendManager.IsCurCycle(TimeId))
            {
                return (int)(HotProjectDefined.heroLegend_maxFightTime - otherData.fightTime);
            }
            else
            {
                return (int)(HotProjectDefined.heroLegend_residentChallengeLimit - otherData.fightTime);
               
            }
            
        }
    }
}
