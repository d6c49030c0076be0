// Stand-in for the client's DeadlyTrainManager: keeps what it is given and hands it back.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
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
        { }
        public static void DispatchSetHeroFinish(List<ItemGetInfo> list)
        { }
        public static void InitMonster()
        { }
        public static void MonsterRes(SpRpcResult obj)
        { }
        public static void OnChapterSettlementRes(SpRpcResult result, bool isSkip)
        { }
        public static void OnLastFightRes(SpRpcResult obj)
        { }
        public static void OpenDeadlyTrainPanel()
        { }
        public static void ReqFight(bool isSkip)
        { }
        public static void Reset()
        { }
        public static bool isShowBack { get; set; }
        private static bool _isBack;
        private static uint _levelId;
        private static bool _starShowBack;
        private static bool isUsedBack;
        private static bool _hasSelect;
        private static uint _levelShowId;
        public static void CalculateStateAndTime()
        { }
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
        public static DeadlyTrainHeroInfo GetHeroInfoById(uint p0)
        { return default; }
        public static bool IsMax()
        { return default; }
        public static bool isOpening;
        public static bool isSetHeroList;
        public static LevelDefinition levelDef;
        public static uint levelId
        {
            get { return _levelId; }
        }
        public static Dictionary<uint, MonsterInfo> monsterInfo = new Dictionary<uint, MonsterInfo>();
        public static event Action OnChapterSettlement;
        public static event Action OnGetDeadlyTrainInfoEvent;
        public static Action<List<ItemGetInfo>> OnSetHeroFinish;
        public static Action OnUpdateTimeEvent;
        public static int remainingTime;
        public static void ReqDeadlyTrainInfo()
        { }
        public static DateTime startTime;
        public static List<DeadlyTrainHeroInfo> totalHeroList = new List<DeadlyTrainHeroInfo>();
    }
}
