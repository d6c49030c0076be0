// Stand-in for the client's FightManager: keeps what it is given and hands it back.
using System;
using System.Collections.Generic;
using System.Text;
using Dalnoro.App.Scene;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Fight
{
    public class FightManager
    {
        // The client's start: the hot-fix names its fight way types and adds its fight handlers.
        public static void InitializeHandlers(Dalnoro.Hotfix.IGameHotFixInterface hotfix)
        { }
        public static List<ShowHeroInfo> GetEnemyListByFightWayType(int fightWayType)
        { return default; }
        public static void DebugLog(StringBuilder sb, SpObject data)
        { }
        public static void FightHandle(BaseFightInfo baseInfo, Action<BaseFightInfo> callBack)
        { }
        public static void RemoveLookFight()
        { }
        public static bool isTimeSkip { get; set; }
        public static void AddFirstWaveToList(LevelDefinition p0)
        { }
        public static void AddLookFight()
        { }
        public static void DispatchErrorFightSubSettlement(SpRpcResult p0)
        { }
        public static void DispatchFightSkip()
        { }
        public static void DispatchFightSubSettlement(int p0, object p1)
        { }
        public static FightLogHandler fightLogHandler = new FightLogHandler();
        public static FightSettingHandler fightSetting = new FightSettingHandler();
        public static int fightTime;
        public static FormationHandler formationHandler = new FormationHandler();
        public static bool isShowName;
        public static bool isSuspend;
        public static void LookFight(SceneFightInfo p0)
        { }
        public static PetFightSettingHandler petFightSettingHandler = new PetFightSettingHandler();
        public static FightStatisticsHandler statisticsHandler = new FightStatisticsHandler();
        public static FightParam tempFightParam;

        public static class FightType
        {
            public const int GuildDuplicate = 1;
        }

        public static class FormationBuiler
        {
            // The one-team line-up of the immortal array: ImmortalArraySignUpPanel opens its setting with
            // fight way type 110 and ImmortalArraySubAreaGroup reads it back under 110.
            public const int IMMORTAL_ARRAY_FIGHT_1_INDEX = 110;
        }
    }
}
