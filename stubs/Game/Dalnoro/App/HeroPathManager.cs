// Stand-in for the client's HeroPathManager: the hero path's state as the server sent it, and its requests
// (c4039 is src's; "heroPath.fight" and "heroPath.useSkill" are the stand-in's own names).
// Left empty: GetEndTime (src's patch replaces it).
using System;
using System.Collections.Generic;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Qingame.Sproto;

namespace Dalnoro.App
{
    public class HeroPathManager
    {
        public static DateTime GetEndTime()
        { return default; }
        public static void Clear()
        {
            _opponentList.Clear();
            myHeroList.Clear();
            pathStatus.Clear();
            skillCost.Clear();
            usedTimes.Clear();
            skillTimesList.Clear();
            _tempPathId = 0;
            point = 0;
            startTime = 0;
            totalSkillTimes = 0;
        }
        // The path being fought; the answer ends it, as won or lost.
        public static void EnterFight(uint pathId, bool isFast, bool isSkipFight)
        {
            _tempPathId = pathId;
            SocketConnection.SendAsync("heroPath.fight", new SpTable("PathId", pathId, "IsFast", isFast, "IsSkip", isSkipFight), result =>
            {
                BattleResultInfo info = new BattleResultInfo();
                info.ParseExtend(result.Data);
                info.isSkipFight = isSkipFight;
                if (isFast)
                {
                    ShowFast(info);
                }
                OnFinish?.Invoke(info);
            });
        }
        // The mirrors the server sent go to the opponents that asked for them.
        public static void FormationHandler_OnRequestFormationMirror(List<FightMirrorInfo> list)
        {
            foreach (FightMirrorInfo mirror in list)
            {
                foreach (HeroPathOpponentInfo opponent in _opponentList.FindAll(p => p.mirrorId == mirror.mirrorId))
                {
                    opponent.mirrorInfo = mirror;
                    opponent.needRequest = false;
                }
            }
        }
        // The answer to RequestInfo (c4039).
        public static void OnGetHeroPathInfo(SpRpcResult result)
        {
            SpObject data = result.Data;
            if (data == null)
            {
                return;
            }
            startTime = data["StartTime"]?.AsInt() ?? startTime;
            point = data["Point"]?.AsUint() ?? point;
            totalSkillTimes = data["TotalSkillTimes"]?.AsUint() ?? totalSkillTimes;
            DreamId = data["DreamId"]?.AsInt() ?? DreamId;
            HeroPathDreamManager.TopLevel = data["TopLevel"]?.AsUint() ?? HeroPathDreamManager.TopLevel;
            HeroPathDreamManager.SkillList = data["SkillList"]?.ToUintArray() ?? HeroPathDreamManager.SkillList;
            HeroPathDreamManager.CurrSkillList = data["CurrSkillList"]?.ToUintArray() ?? HeroPathDreamManager.CurrSkillList;
            foreach (SpObject path in Items(data["PathList"]))
            {
                pathStatus[path["Id"].AsUint()] = path["Status"].AsInt();
            }
            foreach (SpObject skill in Items(data["SupportList"]))
            {
                skillCost[skill["Id"].AsUint()] = skill["Cost"]?.AsUint() ?? 0;
                usedTimes[skill["Id"].AsUint()] = skill["Times"]?.AsUint() ?? 0;
            }
            if (data["OpponentList"] != null)
            {
                _opponentList.Clear();
                foreach (SpObject obj in Items(data["OpponentList"]))
                {
                    _opponentList.Add(new HeroPathOpponentInfo { mirrorId = obj["MirrorId"].AsByte(), stepId = obj["StepId"]?.AsInt() ?? 0, needRequest = true });
                }
            }
            if (data["HeroList"] != null)
            {
                myHeroList.Clear();
                foreach (SpObject obj in Items(data["HeroList"]))
                {
                    HeroPathHeroInfo hero = new HeroPathHeroInfo { isMy = true, info = HeroManager.GetInfoByUid(obj["Uid"].AsUint()) };
                    hero.cellIndex = obj["CellIndex"]?.AsInt() ?? 0;
                    hero.isDie = obj["IsDie"]?.AsBoolean() ?? false;
                    myHeroList.Add(hero);
                }
            }
            OnRequestInfo?.Invoke();
        }
        public static void RequestInfo()
        {
            SocketConnection.SendAsyncDiscRetry("c4039", null, OnGetHeroPathInfo);
        }
        public static void RequestMirrorData()
        {
            List<uint> ids = _opponentList.FindAll(p => p.needRequest).ConvertAll(p => (uint)p.mirrorId);
            if (ids.Count > 0)
            {
                FightManager.formationHandler.RequestFormationMirror(ids);
            }
        }
        public static void ShowFast(BattleResultInfo adresult)
        {
            UIManager.ShowModule("AdventureResultPanel", adresult);
        }
        // Asks for the path's state once the function is open.
        private static void CheckCanOpen()
        {
            if (LevelOpenVerify.IsOpen(FuncFixedId.HeroEscapePath, false))
            {
                RequestInfo();
            }
        }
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
        // A support skill used (on a hero, or none: 0); it costs its points and counts as used.
        public static void UseSkill(uint id, uint heroUid)
        {
            SocketConnection.SendAsync("heroPath.useSkill", new SpTable("Id", id, "Uid", heroUid), result =>
            {
                point -= Math.Min(point, GetSkillCost(id));
                usedTimes[id] = GetUsedTimes(id) + 1;
                totalSkillTimes++;
            });
        }

        private static IEnumerable<SpObject> Items(SpObject list)
        {
            return list != null ? list.ToSpObjectList() : new List<SpObject>();
        }
    }
}
