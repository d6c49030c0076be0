// Stand-in for the client's FightManager: keeps what it is given and hands it back; a looked-at fight takes the
// handler of its fight way type through the fight's steps, with no battle drawn, and its statistics count its log.
// The server pushes the log of the fight to be looked at before its answer: the push's command (fight.log) and key (Logs: a
// list of logs, one per fight, each a list of records) are the stand-in's own; they replace the logs kept.
using System;
using System.Collections.Generic;
using System.Text;
using Dalnoro.App.Net;
using Dalnoro.App.Scene;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame.Sproto;

namespace Dalnoro.App.Fight
{
    public class FightManager
    {
        // The hot-fix's fight way type names and fight handlers, handed over at the client's start.
        public static Dictionary<int, string> fightWayTypeNames = new Dictionary<int, string>();
        public static Dictionary<int, FightHotfixHandler> hotfixHandlers = new Dictionary<int, FightHotfixHandler>();
        public static event Action<int, object> OnFightSubSettlement;
        public static event Action<SpRpcResult> OnErrorFightSubSettlement;
        private static List<ShowHeroInfo> _list = new List<ShowHeroInfo>();
        private static SceneFightInfo _fightInfo;
        public const string LogCommand = "fight.log";

        static FightManager()
        {
            SocketConnection.AddCommandListener(LogCommand, OnFightLog);
        }
        private static void OnFightLog(SpRpcResult result)
        {
            fightLogHandler.Clear();
            foreach (SpObject log in result.Data["Logs"].ToArray())
            {
                fightLogHandler.DecodeProto(log);
            }
        }

        // The client's start: the hot-fix names its fight way types and adds its fight handlers.
        public static void InitializeHandlers(IGameHotFixInterface hotfix)
        {
            fightWayTypeNames.Clear();
            hotfixHandlers.Clear();
            hotfix.InitializeFightWayType(fightWayTypeNames);
            hotfix.InitFightHandler(hotfixHandlers);
        }

        public static FightHotfixHandler GetHotfixHandler(int fightWayType)
        {
            FightHotfixHandler handler;
            return hotfixHandlers.TryGetValue(fightWayType, out handler) ? handler : null;
        }

        // The enemy preview of a fight way type: its handler adds the enemies.
        public static List<ShowHeroInfo> GetEnemyListByFightWayType(int fightWayType)
        {
            _list = new List<ShowHeroInfo>();
            GetHotfixHandler(fightWayType)?.AddEnemyList(_list);
            return _list;
        }
        // One entry of the fight log, written out as its data.
        public static void DebugLog(StringBuilder sb, SpObject data)
        {
            sb.Append(data.ToString()).Append("\n");
        }
        // The client plays one step of the fight (nothing is drawn here), then hands it on.
        public static void FightHandle(BaseFightInfo baseInfo, Action<BaseFightInfo> callBack)
        {
            callBack?.Invoke(baseInfo);
        }
        public static void RemoveLookFight()
        {
            isLookFight = false;
        }
        public static bool isTimeSkip { get; set; }
        // Set while a fight is only looked at (its result comes with the fight's log).
        public static bool isLookFight;
        public static void AddFirstWaveToList(LevelDefinition levelDef)
        {
            if (levelDef == null || levelDef.waveList.Length == 0)
            {
                return;
            }
            foreach (UnitSpawnerDefinition spawner in levelDef.waveList[0].spawnerList)
            {
                if (spawner.monsterDef != null)
                {
                    _list.Add(new ShowHeroInfo { unitId = (byte)spawner.monsterDef.unitId, level = (byte)spawner.monsterDef.level });
                }
            }
        }
        public static void AddLookFight()
        {
            isLookFight = true;
        }
        public static void DispatchErrorFightSubSettlement(SpRpcResult result)
        {
            OnErrorFightSubSettlement?.Invoke(result);
        }
        // The player skips the fight: its handler hears the skip, and the fight ends skipped.
        public static void DispatchFightSkip()
        {
            FightHotfixHandler handler = _fightInfo != null ? GetHotfixHandler(_fightInfo.fightWayType) : null;
            if (handler != null)
            {
                handler.OnFightSkip();
                handler.OnOver(false);
                handler.ReqSettle(true);
            }
        }
        // The settlement of the fight is here: the fight's handler settles and shows it.
        public static void DispatchFightSubSettlement(int sceneType, object result)
        {
            OnFightSubSettlement?.Invoke(sceneType, result);
            FightHotfixHandler handler = _fightInfo != null ? GetHotfixHandler(_fightInfo.fightWayType) : null;
            if (handler != null)
            {
                handler.SettlementHandler();
                handler.ShowSettlementUI(result);
            }
        }
        public static FightLogHandler fightLogHandler = new FightLogHandler();
        public static FightSettingHandler fightSetting = new FightSettingHandler();
        public static int fightTime;
        public static FormationHandler formationHandler = new FormationHandler();
        public static bool isShowName;
        public static bool isSuspend;

        // The client's fight: the scene turns to the fight, the fight's log is preloaded, its handler starts it on the
        // log, the fight scene's handler plays the log (nothing is drawn) to its end, and the settlement is asked for.
        // The settlement comes back through DispatchFightSubSettlement, and leaving the fight scene
        // (SceneManager.GotoMain) jumps back. A fight of no hot-fix handler is settled by the fight scene: the guild
        // duplicate's by its SettlementHandler_GuildDuplicateHunt.
        public static void LookFight(SceneFightInfo info)
        {
            _fightInfo = info;
            SceneManager.GotoFight(info);
            FightHotfixHandler handler = GetHotfixHandler(info.fightWayType);
            List<FightLogInfo> logs = fightLogHandler.logList;
            FightLogInfo log = logs.Count > 0 ? logs[logs.Count - 1] : new FightLogInfo();
            FightPerloadManager.AddLogInfo(log);
            statisticsHandler.Clear();
            statisticsHandler.fightLogInfo = log;
            handler?.FightStart(log);
            _sceneHandler.Play(log);
            if (handler == null)
            {
                if (info.fightWayType == FightType.GuildDuplicate && FightScene.current != null)
                {
                    FightScene.current.SettlementHandler_GuildDuplicateHunt();
                }
                return;
            }
            handler.OnOver(true);
            handler.ReqSettle();
        }
        // The fight scene's handler, which plays a fight's log.
        private static FightSceneHandler _sceneHandler = new FightSceneHandler();

        // The fight whose scene is left: the hot-fix may take the jump, else the fight's handler jumps back.
        public static void LeaveFight()
        {
            SceneFightInfo info = _fightInfo;
            _fightInfo = null;
            if (info != null && (GlobalLogic.hotfix == null || !GlobalLogic.hotfix.SceneChangeJump(info)))
            {
                GetHotfixHandler(info.fightWayType)?.ChangeSceneJump();
            }
        }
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
