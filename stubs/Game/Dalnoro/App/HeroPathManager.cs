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
        public static object GetMyHeroList()
        { return default; }
        public static object GetPathStatus(object p0)
        { return default; }
        public static void GetSkillCost(object p0)
        { }
        public static object GetSkillTimesList()
        { return default; }
        public static void GetUsedTimes(object p0)
        { }
        public static event Action<object> OnFinish;
        public static event Action OnRequestInfo;
        public static object point;
        public static int startTime;
        public static object totalSkillTimes;
        public static void UseSkill(object p0, uint p1)
        { }
    }
}
