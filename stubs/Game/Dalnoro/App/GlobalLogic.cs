// Stand-in for the client's GlobalLogic: holds what it is given, the client's start sequence of the hot-fix with the reading of
// its tables (from the config files the host gave DefinedManager), and what a later login runs again. The client starts in its
// login scene: its LoginScene is made once, at the first start, and lives for the client's run.
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Fight;
using Dalnoro.App.Gacha;
using Dalnoro.App.Guide;
using Dalnoro.App.Login;
using Dalnoro.App.Notify;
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
            loop.EnterMainSceneInvoke(true);
        }

        // A later login (after the hot-fix's ReLogining): its per-login set-up runs again, and the client asks the server again
        // for the activity list, the notify init, the draw pools' state and the quests.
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
            List<AchieveDefinition> quests = AchieveDefined.GetInstance().list;
            DefinitionColumns.ReadTable<AchieveDefinition>(AchieveDefined.Table, quests.Clear, quests.Add);
            List<GachaDefinition> pools = GachaDefined.GetInstance().list;
            DefinitionColumns.ReadTable<GachaDefinition>(GachaDefined.Table, pools.Clear, pools.Add);
            ItemDefined items = ItemDefined.GetInstance();
            DefinitionColumns.ReadTable<ItemDefinition>(ItemDefined.Table, items.itemMap.Clear, items.Add);
            AwardDefined awards = AwardDefined.GetInstance();
            DefinitionColumns.ReadTable<AwardDefinition>(AwardDefined.Table, awards.awardMap.Clear, awards.Add);
            FuncOpenTipsDefined funcs = FuncOpenTipsDefined.GetInstance();
            DefinitionColumns.ReadTable<FuncOpenTipsDefinition>(FuncOpenTipsDefined.Table, funcs.funcMap.Clear, funcs.Add);
            ShopDefined shops = ShopDefined.GetInstance();
            DefinitionColumns.ReadTable<ShopItemDefinition>(ShopDefined.ItemTable, shops.itemMap.Clear, shops.AddItem);
            // The trial panel table sorts its rows by their function-opening tips, so it is read after that table.
            TrialPanelDefined.GetInstance().Load();
        }
    }
}
