/*
 * Integer quest process type codes for C# and Lua code, mostly in the 75 to 141 range, with
 * SeniorGacha far above at 10001. The constants are grouped by feature rather than sorted, and
 * every value in the class is distinct.
 */
using XLua;

namespace Dalnoro.Enums
{
    [LuaCallCSharp]
    public class HotfixQuestProcessType
    {
        /// <summary>
        /// ActivityExtra (76) is declared before InviteMoney (75); as with the rest of this class,
        /// declaration order has no effect on the values.
        /// </summary>
        public const int ActivityExtra = 76;
        public const int InviteMoney = 75;

        //宗门研究寻找
        public const int CommunityResearch = 80;

        //巅峰竞技场最高排名
        public const int StrongestFight = 86;

        //英雄收集
        public const int CollectHeroNum = 87;
        
        //虚拟试炼闯关到达关卡数
        public const int VirtualFightLevel = 78;
        
        /// <summary>
        /// Numerically, 79 falls between VirtualFightLevel (78) and CommunityResearch (80), though
        /// it is declared after both.
        /// </summary>
        public const int EquipMentLevelUp = 79;
        
         //英雄碎片兑换
        public const int ChipHero = 81;
        
        //英雄装备上阵
        public const int HeroWearEquip = 82;
        
        //英雄替换
        public const int HeroChange = 83;
        
        //英雄融合
        public const int FuseHero = 84;
        
        //日常任务
        public const int DailyLiveness = 85;
        
        //宗门手动签到
        public const int GuildSignIn = 88;
        
        //宗门精英动态
        public const int GuildEliteAction = 89;
        
        //宗门副本任务
        public const int GuildDuplicate = 90;
        
        //精英镖车战斗
        public const int DeadlyTrainFight = 91;

        //每日挑战buff关卡  
        public const int DailyChallengesFight = 92;
         //宗门副本buff
        public const int GuildDuplicateBuff = 93;
         //英雄传说副本
        public const int HeroPathChallenge = 94;
        /// <summary>
        /// 95 continues the run from HeroPathChallenge (94) to GuildCompleteAll (96).
        /// </summary>
        public const int VirtualDreamland = 95;
        
        //完成所有任务
        public const int GuildCompleteAll = 96;
        /// <summary>
        /// Invitation (97) is declared right after GuildCompleteAll (96), which keeps this stretch
        /// in ascending order.
        /// </summary>
        public const int Invitation = 97;

        /// <summary>
        /// 98 through 101 follow directly from Invitation (97) and lead into the AncientWars codes
        /// 102 to 108.
        /// </summary>
        public const int GachaAndGene = 98;
        public const int ActivityTimeLimitBossDamage = 99;
        public const int AncientWarsSign = 100;
        public const int AncientWarsFight = 101;


         // 古战场开启
        public const int AncientWarsOpen = 102;

        // 败方伤害量 
        public const int AncientWarsHurt = 103;

        // 重新激活
        public const int AncientWarsBuff = 104;

         // 挖矿
        public const int AncientWarsMine = 105;

          // 图腾次数
        public const int AncientWarsTotems = 106;

        // mvp
        public const int AncientWarsMvp = 107;

        // 排名
        public const int AncientWarsRank = 108;


        //现世怪物出现
        public const int MonterIntrude = 127;
        //现世怪物
        public const int MonterIntrudeKill = 128;
        //装备达到数量（装备和攻防有关）
        public const int Gear = 129;
        
        //装备精炼数量
        public const int GearScore = 130;
         //  古战场参与场次
        public const int AcientWarJoin = 131;
        //和战队进行好友互动
        public const int FriendTeamLivenessDay=109;
        /// <summary>
        /// FairArenaLevel and the three TopArenaRank codes take 110 to 113. They come right after
        /// FriendTeamLivenessDay (109), which is itself declared after the codes 127 to 131.
        /// </summary>
        public const int FairArenaLevel=110;
        public const int TopArenaRank16=111;
        public const int TopArenaRank4=112;
        public const int TopArenaRank1=113;
        //已拥有指定品阶指定ID英雄
        public const int HaveHeroByIdAndRank=114;
        //已拥有指定绑定ID的灵宠
        public const int HavePetById=115;
        //将指定的灵宠喂养满
        public const int PetFullById=116;
        /// <summary>
        /// 117 to 119 sit between PetFullById (116) and HeroPathPVE (120).
        /// </summary>
        public const int TaixuMineTotalSlave=117;
        public const int TaixuMineTotalEscape=118;
        public const int TaixuMineTotalSave=119;
        //	通关英雄修为之路普通难度关卡
        public const int HeroPathPVE=120;
        //	参与三王争霸
        public const int ThreeThrone=121;
        //	参与六王争霸
        public const int ThreeThrone2=122;
        //	拥有一定数量的英雄
        public const int GetHero=123;
        //雪原庆典关卡
        public const int SnowZoneLevel=133;
        //沙绿庙会关卡
        public const int SandGreenLevel=134;
        //虚拟试炼关卡
        public const int VirtualTeamLevel=135;
        // 英雄传说关卡
        public const int HeroLegendLevel=136;
        //封禁之地关卡
        public const int SealLandLevel=137;
        // 巅峰竞技排名关卡
        public const int FairArenaRankLevel=138;
        //面允衡鉴排名关卡
        public const int TopArenaRankLevel=139;
        //三王争霸最终名次
        public const int ThreeThroneEndRank=140;
        //六王争霸最终名次
        public const int SixThroneEndRank=141;
        /// <summary>
        /// SeniorGacha is the only code at 10001, far outside the 75 to 141 span of the others.
        /// Because it is const, its value is compiled into C# callers.
        /// </summary>
        public const int SeniorGacha=10001;
    }
}
