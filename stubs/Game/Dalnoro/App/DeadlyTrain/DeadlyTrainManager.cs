// Stand-in for the client's DeadlyTrainManager: keeps what it is given and hands it back.
// Left empty: IsPassAll, GetDifficute, GetDifficuteName, InitMonster, MonsterRes (src's patches replace them whole).
// The command names of its requests are the stand-in's own (the host answers them); the level's monsters are asked with
// "deadlyTrain.monster" (answered with BackLevelId and MonsterList, as src reads them).
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame.Sproto;

namespace Dalnoro.App.DeadlyTrain
{
    public class DeadlyTrainManager
    {
        public static bool IsPassAll()
        { return default; }
        public static byte GetDifficute(uint level)
        { return default; }
        public static string GetDifficuteName()
        { return default; }
        public static void DispatchResultCallBack()
        {
            OnResultCallBack?.Invoke();
        }
        public static void DispatchSetHeroFinish(List<ItemGetInfo> list)
        {
            OnSetHeroFinish?.Invoke(list);
        }
        public static void InitMonster()
        { }
        public static void MonsterRes(SpRpcResult obj)
        { }
        // The answer to a fight of the level: the level now reached, its drop (DropType, DropId, as src's patch
        // reads them) kept as the current drop, and the chapter's settlement to its listeners.
        public static void OnChapterSettlementRes(SpRpcResult result, bool isSkip)
        {
            if (result.Data["Id"] != null)
            {
                _levelId = result.Data["Id"].AsUint();
            }
            DeadlyTrainDropType dropType = result.Data["DropType"] != null ? (DeadlyTrainDropType)result.Data["DropType"].AsInt() : DeadlyTrainDropType.Space;
            if (dropType != DeadlyTrainDropType.Space)
            {
                currentDrop = new DeadlyTrainBusinessInfo { type = dropType, awardId = result.Data["DropId"] != null ? result.Data["DropId"].AsUint() : 0 };
            }
            OnChapterSettlement?.Invoke();
        }
        // The answer to the last fight: the level now reached, and the result to its listeners.
        public static void OnLastFightRes(SpRpcResult obj)
        {
            if (!_isBack && obj.Data["Id"] != null)
            {
                _levelId = obj.Data["Id"].AsUint();
            }
            DispatchResultCallBack();
        }
        public static void OpenDeadlyTrainPanel()
        {
            UIManager.ShowModule("DeadlyTrainFightPanel");
        }
        public static void ReqFight(bool isSkip)
        {
            _isBack = false;
            SocketConnection.SendAsync("deadlyTrain.fight", new SpTable("Id", _levelId, "IsSkip", isSkip), result => OnChapterSettlementRes(result, isSkip));
        }
        public static void Reset()
        {
            _levelId = 0;
            _levelShowId = 0;
            _isBack = false;
            levelDef = null;
            isOpening = false;
            isSetHeroList = false;
            startTime = DateTime.MinValue;
            endTime = DateTime.MinValue;
            totalHeroList.Clear();
            monsterInfo.Clear();
            deadlyShopList.Clear();
        }
        public static bool isShowBack { get; set; }
        private static bool _isBack;
        private static uint _levelId;
        private static bool _starShowBack;
        private static bool isUsedBack;
        private static bool _hasSelect;
        private static uint _levelShowId;
        // Open between its start and end; the seconds left until the end while open, else until the start.
        public static void CalculateStateAndTime()
        {
            DateTime now = TimeManager.GetServerLocalDateTime();
            isOpening = startTime != DateTime.MinValue && now >= startTime && now < endTime;
            remainingTime = (int)Math.Max(0, ((isOpening ? endTime : startTime) - now).TotalSeconds);
        }
        public static DateTime endTime;
        public static object currentDrop;
        public static Dictionary<DeadlyTrainDropType, List<DeadlyTrainBusinessInfo>> deadlyShopList = new Dictionary<DeadlyTrainDropType, List<DeadlyTrainBusinessInfo>>();
        public static List<DeadlyTrainBusinessInfo> GetBusInfoByType(DeadlyTrainDropType type)
        {
            List<DeadlyTrainBusinessInfo> list;
            if (!deadlyShopList.TryGetValue(type, out list))
            {
                list = new List<DeadlyTrainBusinessInfo>();
                deadlyShopList[type] = list;
            }
            return list;
        }
        public static DeadlyTrainHeroInfo GetHeroInfoById(uint uid)
        {
            return totalHeroList.Find(p => p.uid == uid);
        }
        // The team is full at 5 heroes (the count src's DeadlyTrainSettingPanel tells the player).
        public static bool IsMax()
        {
            return totalHeroList.Count >= MaxHeroCount;
        }
        public const int MaxHeroCount = 5;
        public static bool isOpening;
        public static bool isSetHeroList;
        public static LevelDefinition levelDef;
        public static uint levelId
        {
            get { return _levelId; }
        }
        public static Dictionary<uint, MonsterInfo> monsterInfo = new Dictionary<uint, MonsterInfo>();
        public static event Action OnChapterSettlement;
        public static event Action OnResultCallBack;
        public static event Action OnGetDeadlyTrainInfoEvent;
        public static Action<List<ItemGetInfo>> OnSetHeroFinish;
        public static Action OnUpdateTimeEvent;
        public static int remainingTime;
        // The train's times (server-local timestamps), the level reached and the heroes set.
        public static void ReqDeadlyTrainInfo()
        {
            SocketConnection.SendAsync("deadlyTrain.info", null, result =>
            {
                SpObject data = result.Data;
                startTime = data["StartTime"] != null ? data["StartTime"].AsLong().ToDateTime() : DateTime.MinValue;
                endTime = data["EndTime"] != null ? data["EndTime"].AsLong().ToDateTime() : DateTime.MinValue;
                _levelId = data["Id"] != null ? data["Id"].AsUint() : 0;
                totalHeroList.Clear();
                SpObject[] heroes = SpUtil.ToSpObjectArray(data["HeroList"]);
                if (heroes != null)
                {
                    foreach (SpObject hero in heroes)
                    {
                        totalHeroList.Add(DeadlyTrainHeroInfo.TransformFromProto(hero));
                    }
                }
                isSetHeroList = totalHeroList.Count > 0;
                CalculateStateAndTime();
                OnGetDeadlyTrainInfoEvent?.Invoke();
                if (isSetHeroList)
                {
                    ReqMonster();
                }
            });
        }
        // The monsters of the level reached, for a train whose heroes are set.
        public static void ReqMonster()
        {
            SocketConnection.SendAsync(MonsterCommand, new SpTable("Id", _levelId), MonsterRes);
        }
        public const string MonsterCommand = "deadlyTrain.monster";
        public static DateTime startTime;
        public static List<DeadlyTrainHeroInfo> totalHeroList = new List<DeadlyTrainHeroInfo>();
    }
}
