/*
 * Holds shared constants for activity and fight screens: string keys for activity subtypes,
 * integer fight type ids, and a static table from fight type to a display-name key.
 * SetGameplayDict fills the table, which GetGameplayName then reads and passes through
 * LangDefined.GetText, so names are empty until it has run. GetRobotName maps a fight type to the
 * robot definition table for that mode and looks up a robot's name by user id. The id constants
 * serve as both switch labels and dictionary keys, which ties the three together.
 */
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using Hotfix.src.ScriptAssets.Defined;

namespace Dalnoro.Enum
{
    /// <summary>
    /// String keys for activity subtypes. CarinvalMain is "Main" while GemMain is "main", and C#
    /// string equality is case-sensitive by default, so the two are distinct keys.
    /// </summary>
    internal class HotfixActivitySubType
    {
        public const string dayShop = "dayShop";
        public const string FirstPay = "firstPay";
        public const string oldNovice = "oldNovice";
        public const string newNovice = "newNovice";

        //自选礼包
        public const string independentValueGift = "independentValueGift";

        /// <summary>
        /// 神器商店
        /// </summary>
        public const string geneShop = "geneShop";

        /// <summary>
        /// 抽卡商店
        /// </summary>
        public const string gachaShop = "gachaShop";

        /// <summary>
        /// 抽卡商店new
        /// </summary>
        public const string newGachaShop = "newgachaShop";

        /// <summary>
        /// 嘉年华签到主页
        /// </summary>
        public const string CarinvalMain = "Main";

        /// <summary>
        /// 嘉年华单次签到
        /// </summary>
        public const string CarinvalSingle = "Single";

        /// <summary>
        /// 嘉年华商城
        /// </summary>
        public const string CarinvalOrder = "carinvalOrder";
        //全服英雄
        public const string GemMain = "main";

        /// <summary>
        /// ShopCat, HeroModelNew and SnowZone are plain keys. SnowZone here is a string, separate
        /// from the integer HotfixFightWayType.SnowZone.
        /// </summary>
        public const string ShopCat = "cat";
        public const string HeroModelNew = "new";
        public const string SnowZone = "snowZone";

    }



    /// <summary>
    /// Every id that appears as a case in GetRobotName must stay distinct from the others in that
    /// switch, or the switch no longer compiles.
    /// </summary>
    public class HotfixFightWayType
    {
        /// <summary>
        /// Ids 102 to 109 sit above the 1 to 101 range that SetGameplayDict fills with bare
        /// numbers. SnowZone and SnowZoneFight share one name, as do SandGreen and SandGreenFight.
        /// </summary>
        public const int SnowZone = 102;
        public const int SnowZoneFight = 103;
        public const int SandGreen = 106;
        //单人昆仑仙境
        public const int SandGreenFight = 107;
        public const int HeroPathPVE = 108;
        public const int TopAreanaScoreVcr = 200;
        public const int heroLegend = 202;

        public const int NewMysteryAppend = 109;

        /// <summary>
        /// The eight TopAreana ids from 37 to 44, together with TopAreanaScoreVcr at 200, all map
        /// to one display name and one TopArenaDefined robot lookup.
        /// </summary>
        public const int TopAreanaFight = 40; //1V1       
        public const int TopAreanaFight2 = 41; //2V2
        public const int TopAreanaFight3 = 42; //3V3

        //抵御敌人侵略的玩法类型只有这两个
        public const int TopAreanaFightDefend = 37;//1V1
        public const int TopAreanaFightDefend2 = 38;//2V2
        public const int TopAreanaFightDefend3 = 39;//3V3

        public const int TopAreanaFightSingle = 44; //1V1单侵
        public const int TopAreanaFightDefendSingle = 43;//1V1守御

        public const int TaiXuFight = 45;

        /// <summary>
        /// The eight FairArena ids from 46 to 53 share one display name and the FairArenaDefined
        /// robot lookup.
        /// </summary>
        public const int FairArenaDefend = 46;
        public const int FairArenaDefend3_1 = 47;
        public const int FairArenaDefend3_2 = 48;
        public const int FairArenaDefend3_3 = 49;

        public const int FairArenaFight = 50;
        public const int FairArenaFight3_1 = 51;
        public const int FairArenaFight3_2 = 52;
        public const int FairArenaFight3_3 = 53;

        public const int StrongestFormation = 54;

        public const int GuildWarNewDefence = 55;
        public const int GuildWarNewAttack = 56;

        /// <summary>
        /// ActivityTimeLimitBossTest is 104 while ActivityTimeLimitBoss is 57; both get the same
        /// display name and no robot lookup.
        /// </summary>
        public const int ActivityTimeLimitBossTest = 104;
        public const int ActivityTimeLimitBoss = 57;
        public const int AncientWars = 58;

        public const int FriendTeam = 59;

        /// <summary>
        /// NewTeamArena and NewTeamArenaVcr at 201 share a name and the NewTeamArenaDefined robot
        /// lookup.
        /// </summary>
        public const int NewTeamArena = 60;
        public const int NewTeamArenaVcr = 201;

        /// <summary>
        /// Both mine ids use MineRobotDefined in GetRobotName and share one display name.
        /// </summary>
        public const int TaixuMirageMineDef = 61;
        public const int TaixuMirageMineAtk = 62;

        public const int GemDup = 63;

        public const int VirtualDreamlandTeam = 64;

        /// <summary>
        /// 三清王座战1军玉清1
        /// </summary>
        public const int Throne_A_YuQin_1 = 65;
        public const int Throne_A_YuQin_2 = 66;
        public const int Throne_A_YuQin_3 = 67;

        public const int Throne_B_ShangQin_1 = 68;
        public const int Throne_B_ShangQin_2 = 69;
        public const int Throne_B_ShangQin_3 = 70;

        /// <summary>
        /// The TaiQin ids of both generations use the single-robot lookup with camp 0, unlike the A
        /// and B ids, which use the team lookup.
        /// </summary>
        public const int Throne_C_TaiQin = 71;
        /// <summary>
        /// 三清王座战2军玉清1
        /// </summary>
        public const int Throne2_A_YuQin_1 = 72;
        public const int Throne2_A_YuQin_2 = 73;
        public const int Throne2_A_YuQin_3 = 74;

        public const int Throne2_B_ShangQin_1 = 75;
        public const int Throne2_B_ShangQin_2 = 76;
        public const int Throne2_B_ShangQin_3 = 77;

        public const int Throne2_C_TaiQin = 78;

        public const int MonsterIntrude = 79;
        public const int MonsterIntrudeWorld = 80;

        public const int Gear1 = 81;
        public const int Gear2 = 82;
        public const int Gear3 = 83;

        /// <summary>
        /// Camp ids run from 84 to 95. The first six and the second six get different display names
        /// but share robot lookups camp by camp.
        /// </summary>
        public const int SixThrone_Camp1 = 84;
        public const int SixThrone_Camp2 = 85;
        public const int SixThrone_Camp3 = 86;
        public const int SixThrone_Camp4 = 87;
        public const int SixThrone_Camp5 = 88;
        public const int SixThrone_Camp6 = 89;
        public const int SixThrone2_Camp1 = 90;
        public const int SixThrone2_Camp2 = 91;
        public const int SixThrone2_Camp3 = 92;
        public const int SixThrone2_Camp4 = 93;
        public const int SixThrone2_Camp5 = 94;
        public const int SixThrone2_Camp6 = 95;
        /// <summary>
        /// 神兽降临
        /// </summary>
        public const int Plant_Fight = 96;

        /// <summary>
        /// 仙阵斗法类型
        /// </summary>
        public const int ImmortalDefend_Single = 110;
        /// <summary>
        /// Defend ids 110 to 113 and attack ids 114 to 117 share one display name and have no case
        /// in GetRobotName, so it returns an empty string for them.
        /// </summary>
        public const int ImmortalDefend_1 = 111;
        public const int ImmortalDefend_2 = 112;
        public const int ImmortalDefend_3 = 113;

        /// <summary>
        /// 异界寻宝类型
        /// </summary>
        public const int OtherWorld = 118;
        /// <summary>
        /// 异界降临回放类
        /// </summary>
        public const int ImmortalVcr = 203;

        public const int ImmortalAttack_Single = 114;
        public const int ImmortalAttack_1 = 115;
        public const int ImmortalAttack_2 = 116;
        public const int ImmortalAttack_3 = 117;

        /// <summary>
        /// 肉鸽玩法
        /// </summary>
        public const int FightPlay = 204;

        /// <summary>
        /// Filled only by SetGameplayDict. Until it runs, GetGameplayName returns an empty string
        /// for every id.
        /// </summary>
        public static System.Collections.Generic.Dictionary<int, string> gameplayDict = new System.Collections.Generic.Dictionary<int, string>();

        /// <summary>
        /// Clears the table and rebuilds it, so repeated calls give the same content. Ids 1 to 33
        /// and 101 have no constants and are written as bare numbers, while ids such as 11 to 13
        /// are absent and give an empty name.
        /// </summary>
        public static void SetGameplayDict()
        {
            gameplayDict.Clear();
            gameplayDict[1] = "主线副本";
            gameplayDict[2] = "家园探索";
            gameplayDict[3] = "每日挑战";
            gameplayDict[4] = "每日挑战";
            gameplayDict[5] = "每日挑战";
            gameplayDict[6] = "公会副本";
            gameplayDict[7] = "虚空之境";
            gameplayDict[8] = "虚空之境";
            gameplayDict[9] = "开天辟地";
            gameplayDict[10] = "公会战";
            gameplayDict[14] = "武道联赛";
            gameplayDict[15] = "武道联赛";
            gameplayDict[16] = "过关斩将";
            gameplayDict[19] = "世界boss";
            gameplayDict[20] = "公会boss";
            gameplayDict[21] = "虚拟时空";
            gameplayDict[22] = "武道大会";
            gameplayDict[23] = "武道试炼";
            gameplayDict[24] = "武道试炼";
            gameplayDict[25] = "武道试炼";
            gameplayDict[26] = "元气封印";
            gameplayDict[27] = "元气封印";
            gameplayDict[28] = "元气封印";
            gameplayDict[29] = "元气封印";
            gameplayDict[30] = "元气封印";
            gameplayDict[31] = "元气封印";
            gameplayDict[32] = "精英试炼";
            gameplayDict[33] = "永恒梦魇";
            gameplayDict[101] = "好友切磋";

            // Indexer writes overwrite earlier ones, so a duplicate key keeps only its last name.
            // Many ids also share one text, so a name alone cannot tell the modes apart.
            gameplayDict[SnowZone] = "雪域迷踪";
            gameplayDict[SnowZoneFight] = "雪域迷踪";
            gameplayDict[SandGreen] = "昆仑仙境";
            gameplayDict[SandGreenFight] = "昆仑仙境";
            gameplayDict[HeroPathPVE] = "神秘幽径";
            gameplayDict[TopAreanaScoreVcr] = "武道巅峰";
            gameplayDict[heroLegend] = "英雄传奇";
            gameplayDict[NewMysteryAppend] = "暗径轮回";
            gameplayDict[TopAreanaFight] = "武道巅峰";
            gameplayDict[TopAreanaFight2] = "武道巅峰";
            gameplayDict[TopAreanaFight3] = "武道巅峰";
            gameplayDict[TopAreanaFightDefend] = "武道巅峰";
            gameplayDict[TopAreanaFightDefend2] = "武道巅峰";
            gameplayDict[TopAreanaFightDefend3] = "武道巅峰";
            gameplayDict[TopAreanaFightSingle] = "武道巅峰";
            gameplayDict[TopAreanaFightDefendSingle] = "武道巅峰";
            gameplayDict[TaiXuFight] = "游离三界";
            gameplayDict[FairArenaDefend] = "天界试炼";
            gameplayDict[FairArenaDefend3_1] = "天界试炼";
            gameplayDict[FairArenaDefend3_2] = "天界试炼";
            gameplayDict[FairArenaDefend3_3] = "天界试炼";
            gameplayDict[FairArenaFight] = "天界试炼";
            gameplayDict[FairArenaFight3_1] = "天界试炼";
            gameplayDict[FairArenaFight3_2] = "天界试炼";
            gameplayDict[FairArenaFight3_3] = "天界试炼";
            gameplayDict[StrongestFormation] = "最强阵容";
            gameplayDict[GuildWarNewDefence] = "公会战";
            gameplayDict[GuildWarNewAttack] = "公会战";
            gameplayDict[ActivityTimeLimitBossTest] = "阴阳两行";
            gameplayDict[ActivityTimeLimitBoss] = "阴阳两行";
            gameplayDict[AncientWars] = "洪荒天道";
            gameplayDict[FriendTeam] = "好友小队";
            gameplayDict[NewTeamArena] = "武道大会";
            gameplayDict[NewTeamArenaVcr] = "武道大会";
            gameplayDict[TaixuMirageMineDef] = "黄金矿场";
            gameplayDict[TaixuMirageMineAtk] = "黄金矿场";
            gameplayDict[GemDup] = "每日挑战";
            gameplayDict[VirtualDreamlandTeam] = "虚空之境";
            gameplayDict[Throne_A_YuQin_1] = "三清王座全服";
            gameplayDict[Throne_A_YuQin_2] = "三清王座全服";
            gameplayDict[Throne_A_YuQin_3] = "三清王座全服";
            gameplayDict[Throne_B_ShangQin_1] = "三清王座全服";
            gameplayDict[Throne_B_ShangQin_2] = "三清王座全服";
            gameplayDict[Throne_B_ShangQin_3] = "三清王座全服";
            gameplayDict[Throne_C_TaiQin] = "三清王座全服";
            gameplayDict[Throne2_A_YuQin_1] = "三清王座分区";
            gameplayDict[Throne2_A_YuQin_2] = "三清王座分区";
            gameplayDict[Throne2_A_YuQin_3] = "三清王座分区";
            gameplayDict[Throne2_B_ShangQin_1] = "三清王座分区";
            gameplayDict[Throne2_B_ShangQin_2] = "三清王座分区";
            gameplayDict[Throne2_B_ShangQin_3] = "三清王座分区";
            gameplayDict[Throne2_C_TaiQin] = "三清王座分区";
            gameplayDict[MonsterIntrude] = "魔物入侵";
            gameplayDict[MonsterIntrudeWorld] = "魔物入侵";
            gameplayDict[Gear1] = "机关破阵";
            gameplayDict[Gear2] = "机关破阵";
            gameplayDict[Gear3] = "机关破阵";
            gameplayDict[SixThrone_Camp1] = "六界王座全服";
            gameplayDict[SixThrone_Camp2] = "六界王座全服";
            gameplayDict[SixThrone_Camp3] = "六界王座全服";
            gameplayDict[SixThrone_Camp4] = "六界王座全服";
            gameplayDict[SixThrone_Camp5] = "六界王座全服";
            gameplayDict[SixThrone_Camp6] = "六界王座全服";
            gameplayDict[SixThrone2_Camp1] = "六界王座分区";
            gameplayDict[SixThrone2_Camp2] = "六界王座分区";
            gameplayDict[SixThrone2_Camp3] = "六界王座分区";
            gameplayDict[SixThrone2_Camp4] = "六界王座分区";
            gameplayDict[SixThrone2_Camp5] = "六界王座分区";
            gameplayDict[SixThrone2_Camp6] = "六界王座分区";
            gameplayDict[Plant_Fight] = "";
            gameplayDict[ImmortalAttack_Single] = "仙阵斗法";
            gameplayDict[ImmortalAttack_1] = "仙阵斗法";
            gameplayDict[ImmortalAttack_2] = "仙阵斗法";
            gameplayDict[ImmortalAttack_3] = "仙阵斗法";
            gameplayDict[ImmortalDefend_Single] = "仙阵斗法";
            gameplayDict[ImmortalDefend_1] = "仙阵斗法";
            gameplayDict[ImmortalDefend_2] = "仙阵斗法";
            gameplayDict[ImmortalDefend_3] = "仙阵斗法";
            // ImmortalVcr and FightPlay are not entered, so GetGameplayName returns an empty
            // string for them.
            gameplayDict[OtherWorld] = "异界寻宝";
        }

        /// <summary>
        /// Picks the robot definition table by fight type and returns that robot's name for the
        /// given user id. An unknown type, or an id not found in the chosen table, yields an empty
        /// string.
        /// </summary>
        public static string GetRobotName(uint userId, int serverFightType)
        {
            switch (serverFightType)
            {
                // 14 and 15 have no named constant here; they use the arena robot table.
                case 14:
                case 15:
                    ArenaRobotDefinition def0 = ArenaRobotDefined.GetInstance().GetInfo(userId);
                    if (def0 != null) return def0.name;
                    break;

                case TopAreanaFightSingle:
                case TopAreanaFightDefendSingle:
                case TopAreanaFight:
                case TopAreanaFight2:
                case TopAreanaFight3:
                case TopAreanaFightDefend:
                case TopAreanaFightDefend2:
                case TopAreanaFightDefend3:
                case TopAreanaScoreVcr:
                    TopArenaRobotDefinition def1 = TopArenaDefined.GetInstance().GetRobotDefById(userId);
                    if (def1 != null) return def1.name;
                    break;

                case FairArenaDefend:
                case FairArenaDefend3_1:
                case FairArenaDefend3_2:
                case FairArenaDefend3_3:
                case FairArenaFight:
                case FairArenaFight3_1:
                case FairArenaFight3_2:
                case FairArenaFight3_3:
                    FairArenaRobotDefinition def2 = FairArenaDefined.GetInstance().GetRobotDef(userId);
                    if (def2 != null) return def2.name;
                    break;

                case TaixuMirageMineDef:
                case TaixuMirageMineAtk:
                    MineRobotDefinition def3 = MineRobotDefined.GetInstance().GetDef(userId);
                    if (def3 != null) return def3.name;
                    break;

                case NewTeamArena:
                case NewTeamArenaVcr:
                    NewTeamArenaRobotDefinition def4 = NewTeamArenaDefined.GetInstance().GetRobotDefById(userId);
                    if (def4 != null) return def4.name;
                    break;
                // Both generations of the A and B throne ids share the ThreeThroneDefined team
                // lookup.
                case Throne_A_YuQin_1:
                case Throne_A_YuQin_2:
                case Throne_A_YuQin_3:
                case Throne_B_ShangQin_1:
                case Throne_B_ShangQin_2:
                case Throne_B_ShangQin_3:
                case Throne2_A_YuQin_1:
                case Throne2_A_YuQin_2:
                case Throne2_A_YuQin_3:
                case Throne2_B_ShangQin_1:
                case Throne2_B_ShangQin_2:
                case Throne2_B_ShangQin_3:
                    ThroneRobotDefintion def5 = ThreeThroneDefined.GetInstance().GetRobotTeamDef(userId);
                    if (def5 != null) return def5.name;

                    break;
                case Throne_C_TaiQin:
                case Throne2_C_TaiQin:
                    ThroneRobotDefintion def6 = ThreeThroneDefined.GetInstance().GetRobotDef(userId, 0);
                    if (def6 != null) return def6.name;
                    break;

                // The camp index passed is the N of CampN, from 1 to 6, for both generations; 0 is
                // used by the TaiQin ids above.
                case SixThrone_Camp1:
                case SixThrone2_Camp1:
                    ThroneRobotDefintion def7 = ThreeThroneDefined.GetInstance().GetRobotDef(userId, 1);
                    if (def7 != null) return def7.name;
                    break;

                case SixThrone_Camp2:
                case SixThrone2_Camp2:
                    ThroneRobotDefintion def8 = ThreeThroneDefined.GetInstance().GetRobotDef(userId, 2);
                    if (def8 != null) return def8.name;
                    break;

                case SixThrone_Camp3:
                case SixThrone2_Camp3:
                    ThroneRobotDefintion def9 = ThreeThroneDefined.GetInstance().GetRobotDef(userId, 3);
                    if (def9 != null) return def9.name;
                    break;

                case SixThrone_Camp4:
                case SixThrone2_Camp4:
                    ThroneRobotDefintion def10 = ThreeThroneDefined.GetInstance().GetRobotDef(userId, 4);
                    if (def10 != null) return def10.name;
                    break;

                case SixThrone_Camp5:
                case SixThrone2_Camp5:
                    ThroneRobotDefintion def11 = ThreeThroneDefined.GetInstance().GetRobotDef(userId, 5);
                    if (def11 != null) return def11.name;
                    break;

                case SixThrone_Camp6:
                case SixThrone2_Camp6:
                    ThroneRobotDefintion def12 = ThreeThroneDefined.GetInstance().GetRobotDef(userId, 6);
                    if (def12 != null) return def12.name;
                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Looks up the stored name and passes it through LangDefined.GetText. Ids missing from the
        /// table return an empty string without that call.
        /// </summary>
        public static string GetGameplayName(int type)
        {
            string origName;
            if (gameplayDict.TryGetValue(type, out origName))
            {
                return LangDefined.GetText(origName);
            }
            return string.Empty;
        }
    }
}
