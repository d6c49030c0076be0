// Stand-in for the client's GlobalLogic: holds what it is given, the client's start sequence of the hot-fix with the reading of
// its tables (from the config files the host gave DefinedManager), and what a later login runs again. The client starts in its
// login scene: its LoginScene is made once, at the first start, and lives for the client's run. The start and each later login
// ask the server for the player's quests and heroes.
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.DailyChallenge;
using Dalnoro.App.Fight;
using Dalnoro.App.Gacha;
using Dalnoro.App.Guide;
using Dalnoro.App.Login;
using Dalnoro.App.Notify;
using Dalnoro.App.Property;
using Dalnoro.App.Quest;
using Dalnoro.App.Version;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.App
{
    public class GlobalLogic
    {
        public static object initHotfix;
        // The hot-fix's entry, once started; the client's managers ask it where the client does.
        public static IGameHotFixInterface hotfix;
        // The client's login scene.
        private static LoginScene _loginScene;

        // Stand-in only: the host hands over the hot-fix's loop once, and the client's start sequence runs through it.
        public static void StartHotfix(IGameHotFixInterface loop)
        {
            hotfix = loop;
            if (_loginScene == null)
            {
                _loginScene = new GameObject("LoginScene").AddComponent<LoginScene>();
            }
            loop.Start();
            ReadTables();
            loop.InitAppHandler(true);
            loop.InitAppInvoke();
            loop.SetChannelStatistics(new Hashtable());
            ActivityManager.InitializeHandlers(loop);
            FightManager.InitializeHandlers(loop);
            NotifyManager.InitializeHandlers(loop);
            GuideManager.InitializeFuncGuides(loop);
            GachaManager.Initialize();
            QuestManager.RequestQuestList();
            HeroManager.ReqInitialize();
            loop.EnterMainSceneInvoke(true);
        }

        // A later login (after the hot-fix's ReLogining): its per-login set-up runs again, and the client asks the server again
        // for the activity list, the notify init, the draw pools' state, the quests and the heroes.
        public static void OnGameLogin()
        {
            if (hotfix == null)
            {
                return;
            }
            hotfix.InitAppHandler(false);
            ActivityManager.RequestActivityList();
            NotifyManager.RequestInit();
            GachaManager.Initialize();
            QuestManager.RequestQuestList();
            HeroManager.ReqInitialize();
            hotfix.EnterMainSceneInvoke(false);
        }

        // The client's tables, each read from the config the host gave (by the table's file name) through its own reader.
        private static void ReadTables()
        {
            // Tables read whole (a class whose readers are its own private methods reads its tables in its Load).
            DefinedManager.ReadXml(ProjectDefined.Table, ProjectDefined.GetInstance().Initialize);
            DefinedManager.ReadXml(PlatSettingDefined.Table, PlatSettingDefined.GetInstance().Initialize);
            SystemTimeDefined.GetInstance().Load();
            ServerDefined.GetInstance().Load();
            NotifyControllerDefined.GetInstance().Load();
            SpaceShipDefined.GetInstance().Load();
            SpaceShipDuplicateDefined.GetInstance().Load();
            DefinedManager.Read(GachaDefined.DropTable, GachaDefined.GetInstance().InitialzieDrop);
            DefinedManager.Read(ActivityExtendDefined.DoctorExtendTable, ActivityExtendDefined.GetInstance().Initializeactivity_doctorExtend);
            DefinedManager.Read(ArenaTeamDailyPrizeDefined.Table, ArenaTeamDailyPrizeDefined.GetInstance().Initialize);
            DefinedManager.Read(BlackBackIntroduceDefined.Table, BlackBackIntroduceDefined.GetInstance().Initialize);
            DefinedManager.Read(CountenanceDefined.ReplaceTable, CountenanceDefined.GetInstance().InitializeReplace);
            DefinedManager.Read(DuplicateCardDefined.Table, DuplicateCardDefined.GetInstance().Initialize);
            DefinedManager.Read(GuildDefined.MedalTable, GuildDefined.GetInstance().InitializeMedal);
            DefinedManager.Read(GuildWorkShopDefined.Table, GuildWorkShopDefined.GetInstance().Initialize);
            DefinedManager.Read(GuildWorkShopDefined.OrderTable, GuildWorkShopDefined.GetInstance().InitializeOrder);
            DefinedManager.Read(GuildWorldFBossDefined.Table, GuildWorldFBossDefined.GetInstance().Initialize);
            DefinedManager.Read(HarmoniousDefined.Table, HarmoniousDefined.GetInstance().Initialize);
            DefinedManager.Read(ImgNotifyDefined.Table, ImgNotifyDefined.GetInstance().Initialize);
            DefinedManager.Read(ImgNotifyDefined.ToolBarTable, ImgNotifyDefined.GetInstance().InitializeToolBar);
            DefinedManager.Read(InteractionDefined.Table, InteractionDefined.GetInstance().Initialize);
            DefinedManager.Read(OfflineModelDefined.Table, OfflineModelDefined.GetInstance().Init);
            DefinedManager.Read(StoryInBattleDefined.Table, StoryInBattleDefined.GetInstance().Initialize);
            // Tables of rows.
            ActivityDefined activity = ActivityDefined.GetInstance();
            DefinitionColumns.ReadTable<ActivityDefinition>(ActivityDefined.Table, activity.activityMap.Clear, activity.Add);
            activity.ReadChildren<ActivityCardDayDefinition>(ActivityDefined.CardDayTable);
            activity.ReadChildren<ActivityCarnivalDefinition>(ActivityDefined.CarnivalTable);
            activity.ReadChildren<ActivityDoctorLabDefinition>(ActivityDefined.DoctorLabTable);
            activity.ReadChildren<ActivityFundLevelDefinition>(ActivityDefined.FundLevelTable);
            activity.ReadChildren<ActivityGachaDefinition>(ActivityDefined.GachaTable);
            activity.ReadChildren<ActivityLoginDayDefinition>(ActivityDefined.LoginDayTable);
            activity.ReadChildren<ActivityNoviceDefinition>(ActivityDefined.NoviceTable);
            activity.ReadChildren<ActivityPayPrizeDefinition>(ActivityDefined.PayPrizeTable);
            activity.ReadChildren<ActivityRouletteDefinition>(ActivityDefined.RouletteTable);
            activity.ReadChildren<ActivityShopDefinition>(ActivityDefined.ShopTable);
            activity.ReadChildren<ActivitySupplyDefinition>(ActivityDefined.SupplyTable);
            DefinitionColumns.ReadTable(AchieveDefined.Table, AchieveDefined.GetInstance().list);
            DefinitionColumns.ReadTable(GachaDefined.Table, GachaDefined.GetInstance().list);
            ItemDefined items = ItemDefined.GetInstance();
            DefinitionColumns.ReadTable<ItemDefinition>(ItemDefined.Table, items.itemMap.Clear, items.Add);
            AwardDefined awards = AwardDefined.GetInstance();
            DefinitionColumns.ReadTable<AwardDefinition>(AwardDefined.Table, awards.awardMap.Clear, awards.Add);
            FuncOpenTipsDefined funcs = FuncOpenTipsDefined.GetInstance();
            DefinitionColumns.ReadTable<FuncOpenTipsDefinition>(FuncOpenTipsDefined.Table, funcs.funcMap.Clear, funcs.Add);
            ShopDefined shops = ShopDefined.GetInstance();
            DefinitionColumns.ReadTable<ShopItemDefinition>(ShopDefined.ItemTable, shops.itemMap.Clear, shops.AddItem);
            DefinitionColumns.ReadTable(ShopDefined.Table, shops.list);
            ArenaRobotDefined robots = ArenaRobotDefined.GetInstance();
            DefinitionColumns.ReadTable<ArenaRobotDefinition>(ArenaRobotDefined.Table, robots.dict.Clear, robots.Add);
            DefinitionColumns.ReadTable(AttributeDefined.Table, AttributeDefined.GetInstance().list);
            DefinitionColumns.ReadTable(AuraDefined.Table, AuraDefined.GetInstance().list);
            DefinitionColumns.ReadTable(CustomizeShowDefined.Table, CustomizeShowDefined.GetInstance().list);
            DailyChallengeDefined challenges = DailyChallengeDefined.GetInstance();
            DefinitionColumns.ReadTable<DailyChallengeDefinition>(DailyChallengeDefined.Table, challenges.dict.Clear, challenges.Add);
            Dictionary<(int, int), DailyChallengeLevelDefinition> levels = DailyChallengesManager.levelDefs;
            DefinitionColumns.ReadTable<DailyChallengeLevelDefinition>(DailyChallengeDefined.LevelTable, levels.Clear,
                def => levels[(def.sectionId, def.levelId)] = def);
            DialogPlaybackDefined dialogs = DialogPlaybackDefined.GetInstance();
            DefinitionColumns.ReadTable<DialogPlaybackDefinition>(DialogPlaybackDefined.Table, dialogs.Clear, dialogs.Add);
            DefinitionColumns.ReadTable(EquipDefined.Table, EquipDefined.GetInstance().list);
            DefinitionColumns.ReadTable(GemstoneDefined.GroupTable, GemstoneDefined.GetInstance().groupList);
            GeneDefined genes = GeneDefined.GetInstance();
            DefinitionColumns.ReadTable<GeneLabDefinition>(GeneDefined.LabTable, genes.labDict.Clear, genes.AddLab);
            DefinitionColumns.ReadTable(GeneDefined.DropTable, genes.dropList);
            DefinitionColumns.ReadTable(GuildDefinition.Table, GuildDefined.GetInstance().list);
            DefinitionColumns.ReadTable(HeroFetterDefined.Table, HeroFetterDefined.GetInstance().heroFetterDefinitonList);
            DefinitionColumns.ReadTable(HeroPathSupportDefined.Table, HeroPathSupportDefined.GetInstance().list);
            DefinitionColumns.ReadTable(MarqueeDefined.Table, MarqueeDefined.GetInstance().list);
            PetUpgradeDefined pets = PetUpgradeDefined.GetInstance();
            DefinitionColumns.ReadTable<NewPetAdwanceDefintion>(PetUpgradeDefined.AdvanceTable, pets.ClearAdvances, pets.AddAdvance);
            DefinitionColumns.ReadTable(SkinDefined.Table, SkinDefined.GetInstance().list);
            DefinitionColumns.ReadTable(VIPDefined.Table, VIPDefined.GetInstance().list);
            NewGuideGroupsDefined guides = NewGuideGroupsDefined.GetInstance();
            DefinitionColumns.ReadTable<GuideGroupDefinition>(NewGuideGroupsDefined.Table, guides.groups.Clear, guides.Add);
            GuideControllerDefined steps = GuideControllerDefined.GetInstance();
            DefinitionColumns.ReadTable<GuideQueueInfo>(GuideControllerDefined.Table, steps.dict.Clear, steps.Add);
            DefinitionColumns.ReadTable(HomeworldDefined.LevelTable, HomeworldDefined.GetInstance().levelList);
            DefinitionColumns.ReadTable(PayDefined.Table, PayDefined.GetInstance().payList);
            DefinitionColumns.ReadTable(UnitDefined.Table, UnitDefined.GetInstance().list);
            HeroUpgradeDefined upgrades = HeroUpgradeDefined.GetInstance();
            DefinitionColumns.ReadTable<HeroRankUpDefinition>(HeroUpgradeDefined.RankUpTable, upgrades.rankUpDict.Clear, upgrades.AddRankUp);
            DefinitionColumns.ReadTable(PanelGoToDefined.Table, PanelGoToDefined.GetInstance().list);
            DefinitionColumns.ReadTable(NewMysteryAppendDefined.Table, NewMysteryAppendDefined.GetInstance().list);
            DefinitionColumns.ReadTable(GuideManager.CompleteTable, GuideManager.completeDefinitions);
            // The trial panel table sorts its rows by their function-opening tips, so it is read after that table.
            TrialPanelDefined.GetInstance().Load();
        }
    }
}
