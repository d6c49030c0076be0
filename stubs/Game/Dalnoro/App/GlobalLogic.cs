// Stand-in for the client's GlobalLogic: holds what it is given, the client's start sequence of the hot-fix with the reading of
// its tables (from the config files the host gave DefinedManager), and what a later login runs again. The client starts in its
// login scene (SceneManager.GotoLogin): its LoginScene is made once, at the first start, and lives for the client's run. The start
// and each later login ask the server for the player's quests and heroes. The managers that hear the server's pushes start
// listening with the client. The start sets up the client's loaders (AssetManager.InitializeLoader) first.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Dalnoro.App.Activity;
using Dalnoro.App.Arena;
using Dalnoro.App.Award;
using Dalnoro.App.Chat;
using Dalnoro.App.DailyChallenge;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Friends;
using Dalnoro.App.Gacha;
using Dalnoro.App.Guide;
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.Login;
using Dalnoro.App.Mail;
using Dalnoro.App.Notify;
using Dalnoro.App.Property;
using Dalnoro.App.Quest;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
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
            SceneManager.GotoLogin();
            if (_loginScene == null)
            {
                _loginScene = new GameObject("LoginScene").AddComponent<LoginScene>();
            }
            foreach (Type manager in new Type[] { typeof(UserManager), typeof(TimeManager), typeof(ItemManager), typeof(EquipManager),
                typeof(HeroManager), typeof(AwardManager), typeof(GuildManager), typeof(ArenaManager), typeof(DuplicateManager),
                typeof(ChatManager), typeof(MailManager), typeof(FriendsManager) })
            {
                RuntimeHelpers.RunClassConstructor(manager.TypeHandle);
            }
            AssetManager.InitializeLoader();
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
        // for the activity list, the notify init, the draw pools' state, the quests and the heroes, and for the last chats and
        // the friend list.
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
            ChatManager.RequestLastChatInfos();
            FriendsManager.RequestFriendsList();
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
            DefinitionColumns.ReadMap(ActivityDefined.Table, activity.activityMap, def => def.id);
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
            activity.ReadChildren(ActivityDefined.PilePrizeTable, ActivityPilePrizeDefinition.Create);
            DefinitionColumns.ReadTable(AchieveDefined.Table, AchieveDefined.GetInstance().list);
            DefinitionColumns.ReadTable(GachaDefined.Table, GachaDefined.GetInstance().list);
            DefinitionColumns.ReadMap(ItemDefined.Table, ItemDefined.GetInstance().itemMap, def => def.id);
            DefinitionColumns.ReadMap(AwardDefined.Table, AwardDefined.GetInstance().awardMap, def => def.id);
            DefinitionColumns.ReadMap(FuncOpenTipsDefined.Table, FuncOpenTipsDefined.GetInstance().funcMap, def => def.id);
            DefinitionColumns.ReadMap(ShopDefined.ItemTable, ShopDefined.GetInstance().itemMap, def => def.id);
            DefinitionColumns.ReadTable(ShopDefined.Table, ShopDefined.GetInstance().list);
            DefinitionColumns.ReadMap(ArenaRobotDefined.Table, ArenaRobotDefined.GetInstance().dict, def => def.id);
            DefinitionColumns.ReadTable(AttributeDefined.Table, AttributeDefined.GetInstance().list);
            DefinitionColumns.ReadTable(AuraDefined.Table, AuraDefined.GetInstance().list);
            DefinitionColumns.ReadTable(CustomizeShowDefined.Table, CustomizeShowDefined.GetInstance().list);
            DefinitionColumns.ReadMap(DailyChallengeDefined.Table, DailyChallengeDefined.GetInstance().dict, def => def.sectionId);
            DefinitionColumns.ReadMap(DailyChallengeDefined.LevelTable, DailyChallengesManager.levelDefs, def => (def.sectionId, def.levelId));
            DuplicateListDefined duplicates = DuplicateListDefined.GetInstance();
            DefinitionColumns.ReadTable<DuplicateListDefinition>(DuplicateListDefined.Table,
                () => { duplicates.sectionNames.Clear(); duplicates.monsterNames.Clear(); },
                def =>
                {
                    duplicates.sectionNames[def.sectionId] = def.duplicateName;
                    foreach (uint monsterId in def.monsterIds)
                    {
                        duplicates.monsterNames[monsterId] = def.monsterName;
                    }
                });
            DialogPlaybackDefined.GetInstance().Load();
            DefinitionColumns.ReadTable(EquipDefined.Table, EquipDefined.GetInstance().list);
            DefinitionColumns.ReadTable(GemstoneDefined.GroupTable, GemstoneDefined.GetInstance().groupList);
            DefinitionColumns.ReadMap(GeneDefined.LabTable, GeneDefined.GetInstance().labDict, def => def.type);
            DefinitionColumns.ReadTable(GeneDefined.DropTable, GeneDefined.GetInstance().dropList);
            DefinitionColumns.ReadTable(GuildDefinition.Table, GuildDefined.GetInstance().list);
            DefinitionColumns.ReadTable(HeroFetterDefined.Table, HeroFetterDefined.GetInstance().heroFetterDefinitonList);
            DefinitionColumns.ReadTable(HeroPathSupportDefined.Table, HeroPathSupportDefined.GetInstance().list);
            DefinitionColumns.ReadTable(MarqueeDefined.Table, MarqueeDefined.GetInstance().list);
            PetUpgradeDefined.GetInstance().Load();
            DefinitionColumns.ReadTable(SkinDefined.Table, SkinDefined.GetInstance().list);
            DefinitionColumns.ReadTable(VIPDefined.Table, VIPDefined.GetInstance().list);
            DefinitionColumns.ReadMap(NewGuideGroupsDefined.Table, NewGuideGroupsDefined.GetInstance().groups, def => def.id);
            DefinitionColumns.ReadGroups(GuideControllerDefined.Table, GuideControllerDefined.GetInstance().dict, def => def.groupId);
            DefinitionColumns.ReadTable(HomeworldDefined.LevelTable, HomeworldDefined.GetInstance().levelList);
            DefinitionColumns.ReadTable(HomeworldDefined.FurnitureTable, HomeworldDefined.GetInstance().furnitureList);
            DefinitionColumns.ReadTable<HomeworldFurnitureLevelDefinton>(HomeworldDefined.FurnitureLevelTable,
                () => HomeworldDefined.GetInstance().furnitureList.ForEach(def => def.levelDefs.Clear()),
                def => HomeworldDefined.GetInstance().GetFurnitureDef(def.furnitureId)?.levelDefs.Add(def));
            DefinitionColumns.ReadGroups(HomeworldDefined.ExpTable, HomeworldDefined.GetInstance().expDict,
                def => (uint)def.quality);
            DefinitionColumns.ReadTable(PayDefined.Table, PayDefined.GetInstance().payList);
            DefinitionColumns.ReadTable(UnitDefined.Table, UnitDefined.GetInstance().list);
            DefinitionColumns.ReadGroups(HeroUpgradeDefined.RankUpTable, HeroUpgradeDefined.GetInstance().rankUpDict, def => def.uintId);
            DefinitionColumns.ReadTable(PanelGoToDefined.Table, PanelGoToDefined.GetInstance().list);
            DefinitionColumns.ReadTable(NewMysteryAppendDefined.Table, NewMysteryAppendDefined.GetInstance().list);
            DefinitionColumns.ReadTable(GuideManager.CompleteTable, GuideManager.completeDefinitions);
            // The trial panel table sorts its rows by their function-opening tips, so it is read after that table.
            TrialPanelDefined.GetInstance().Load();
        }
    }
}
