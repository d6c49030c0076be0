// Stand-in for the client's HeroPathManager: keeps what it is given and hands it back.
using System;
using System.Collections.Generic;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Qingame.Sproto;

namespace Dalnoro.App
{
    public class HeroPathManager
    {
        public static DateTime GetEndTime()
        { return default; }
        public static void Clear()
        { }
        public static void EnterFight(uint pathId, bool isFast, bool isSkipFight)
        { }
        public static void FormationHandler_OnRequestFormationMirror(List<FightMirrorInfo> list)
        { }
        public static void OnGetHeroPathInfo(SpRpcResult result)
        { }
        public static void RequestInfo()
        { }
        public static void RequestMirrorData()
        { }
        public static void ShowFast(BattleResultInfo adresult)
        { }
        private static void CheckCanOpen(object p0)
        { }
        private static List<HeroPathOpponentInfo> _opponentList = new List<HeroPathOpponentInfo>();
        private static uint _tempPathId;
        public static int DreamId;
        // The player's heroes on the hero path, as the server sent them.
        public static readonly List<HeroPathHeroInfo> myHeroList = new List<HeroPathHeroInfo>();

        public static List<HeroPathHeroInfo> GetMyHeroList()
        {
            return myHeroList;
        }
        // Each path's status as the server sent it (0 passed, 1 and 3 playable, others locked).
        public static readonly Dictionary<uint, int> pathStatus = new Dictionary<uint, int>();

        public static int GetPathStatus(uint pathId)
        {
            int status;
            return pathStatus.TryGetValue(pathId, out status) ? status : -1;
        }
        // Skill costs and used times by skill id, as the server sent them.
        public static readonly Dictionary<uint, uint> skillCost = new Dictionary<uint, uint>();
        public static readonly Dictionary<uint, uint> usedTimes = new Dictionary<uint, uint>();

        public static uint GetSkillCost(uint id)
        {
            uint cost;
            return skillCost.TryGetValue(id, out cost) ? cost : 0;
        }
        public static readonly List<HeroPathSkillTimesInfo> skillTimesList = new List<HeroPathSkillTimesInfo>();

        public static List<HeroPathSkillTimesInfo> GetSkillTimesList()
        {
            return skillTimesList;
        }
        public static uint GetUsedTimes(uint id)
        {
            uint times;
            return usedTimes.TryGetValue(id, out times) ? times : 0;
        }
        public static event Action<BattleResultInfo> OnFinish;
        public static event Action OnRequestInfo;
        public static uint point;
        public static int startTime;
        public static uint totalSkillTimes;
        public static void UseSkill(uint id, uint p1)
        { }
    }
}
