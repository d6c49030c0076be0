/*
 * Tracks the board state of each dragon-prize activity on the client, keeping one
 * AcivityDragonPrizeData per activity id in the handler's dictionary. Server json fills the data
 * first: the got json supplies claimed layers, and the init json supplies walked cells, position,
 * counters and rewards. Initialize then derives the target flags and the pathfinder grid, and
 * JoinActivity applies each server reply by its param code before raising OnJoinActivity. The data
 * keeps three views of one board in step: the MapInfoArr nodes, the pathFinder MazeArray (0 for
 * walked, 1 otherwise) and the Line bits saved to player prefs per activity. Server positions are
 * 1-based, while MapInfoArr indexes and saved line keys are 0-based.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;

namespace Dalnoro.App.Activity
{
    public class AcivityDragonPrizeHandler : BaseActivityHandler
    {
        /// <summary>
        /// Data per activity id, created lazily by GetOrAddData and emptied by Reset, which also
        /// runs on logout.
        /// </summary>
        private Dictionary<uint, AcivityDragonPrizeData> dic = new Dictionary<uint, AcivityDragonPrizeData>();
        // uint activityid int param1 int param2 List<uint> result int param3
        public Action<uint, int?, int?, List<uint>, int> OnJoinActivity = null;
        /// <summary>
        /// Raised by DispatchOnSetLayerAward with the activity id, the layer and the award index.
        /// </summary>
        public Action<uint, int, int> OnSetLayerAward = null;

        public override void Reset()
        {
            dic.Clear();
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return (int) ClientOperatingType.ACTIVITY_DRAGON_PRIZE;
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            // The got json lists claimed layer numbers, which are appended to GetedLayers, so
            // parsing the same json twice leaves duplicates.
            AcivityDragonPrizeData data = GetOrAddData(info.id);
            data.ParseGotJson(gotJson);
            return true;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
            AcivityDragonPrizeData data = GetOrAddData(activityInfo.id);
            // Runs after InitJson has set the Walked flags, because it rebuilds CanBeTarget and
            // the pathfinder grid from them.
            data.Initialize();
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            AcivityDragonPrizeData data = GetOrAddData(info.id);
            data.ParseInitJson(json);
        }

        /// <summary>
        /// This base-signature override does nothing; replies are handled by the overload below,
        /// which also takes param3 and a long paramResult1.
        /// </summary>
        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, 
            int paramResult1, bool flag, object inside)
        {
           
        }

        /// <summary>
        /// param selects the reply kind: 1 is a move to position param2, 2 is entering the next
        /// layer, 3 is claiming the award at index param3 of layer param2, and 4 is an exchange
        /// done param2 times. OnJoinActivity is raised after the switch, except when a move reply
        /// carries no result list.
        /// </summary>
        public void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, string param3,
            List<uint> joinResultList, long paramResult1, bool flag, object inside)
        {
            AcivityDragonPrizeData data = GetOrAddData(info.id);
            switch (param)
            {
                case 1: // 3.2.移动请求
                    ActivityDragonPrizeMainDefinition mainDefinition = ActivityDragonPrizeDefined.GetInstance().GetMainDefById(info.id);
                    // A free move is counted before the result list is checked. LastFreeTime
                    // stamps the day, so UsedFreeTimes can reset on a later day when freeType is
                    // 1.
                    if (data.UsedFreeTimes < mainDefinition.freeTimes)
                    {
                        data.LastFreeTime = TimeManager.GetServerLocalDateTime();
                        data.UsedFreeTimes++;
                    }
                    if (joinResultList == null || joinResultList.Count == 0)
                    {
                        return;
                    }

                    uint sign = joinResultList[0];
                    // param2 is the 1-based target position; for example, param2 = 5 gives index 4
                    // in MapInfoArr.
                    int curPos = (int) (param2 - 1);
                    data.CurPos = curPos;
                    // SetWalked also opens the cell in the pathfinder grid, and RefreshCanArrive
                    // then clears CanBeTarget on it.
                    data.SetWalked(curPos);
                    // The cell shows the raw subId first; an event type below overwrites it with
                    // ad.type.
                    data.MapInfoArr[curPos].SubId = (int) sign;
                    // 需要特殊处理的地图事件
                    data.subid = sign;
                    data.RefreshCanArrive();
                    ActivityDragonPrizeDefinition ad = GetDef(info, sign);
                    if (ad != null)
                    {
                        data.ShowDoubleItem = false;
                        if (DragonPrizeHelper.IsProperty(ad.type))
                        {
                            // While Buff is held, a property pickup is added twice to GetedItems
                            // and the buff is consumed; ShowDoubleItem tells the view the pickup
                            // was doubled.
                            if (data.Buff)
                            {
                                data.GetedItems.Add(sign);
                                data.Buff = false;
                                data.ShowDoubleItem = true;
                            }
                            data.GetedItems.Add(sign);
                        }

                        if (DragonPrizeHelper.IsEvent(ad.type))
                        {
                            data.MapInfoArr[curPos].SubId = ad.type;
                        }

                        if (ad.type == 4)
                        {
                            // 碎片
                            data.ShowCollectAll = false;
                            data.Fragment++;
                            // Fragments are numbered in pickup order, so the third fragment picked
                            // gets FragmentIndex 3.
                            data.MapInfoArr[curPos].FragmentIndex = data.Fragment;
                        }
                        else if (ad.type == 8)
                        {
                            // 碎片一键收集
                            data.GetedItems.Add(sign);
                            // Type 8 counts as a fragment too, then Fragment restarts at 0 with
                            // ShowCollectAll set.
                            data.Fragment++;
                            data.MapInfoArr[curPos].FragmentIndex = data.Fragment;
                            ActivityDragonPrizeMainDefinition def = ActivityDragonPrizeDefined.GetInstance().GetMainDefById(info.id);
                            data.ShowCollectAll = true;
                            data.Fragment = 0;
                        }
                        else if (ad.type == 3)
                        {
                            // 隐藏出口
                            data.extPos = (int)paramResult1 - 1;
                            // Type 3 reveals another cell: paramResult1 is its 1-based position
                            // and joinResultList[1] its subId, so this reply needs two results.
                            data.extSubid = joinResultList[1];
                            data.MapInfoArr[data.extPos].SubId = (int)data.extSubid;
                        }
                        else if (ad.type == 5)
                        {
                            data.Buff = true;
                        }
                        else if (ad.type == 2) // 4.返回：到达终点
                        {
                            // EndPos stays 0 until the end is reached, and IsComplete reads it for
                            // the current layer.
                            data.EndPos = curPos;
                        }
                    }

                    // Draws line bits along path and saves them to player prefs.
                    data.SetCurPath();
                    break;
                case 2: // 5.进入下一层
                    data.CurLayer++;
                    // ResetLayerData zeroes every node's Line, and SaveMapData then overwrites the
                    // previous layer's stored lines with an empty table.
                    data.ResetLayerData();
                    data.SaveMapData();
                    break;
                case 3: // 6.领取奖励
                    int layer = param2.Value;
                    // param3 is a 1-based index as a string, so "2" becomes index 1.
                    int index = param3.ToInt32() - 1;
                    data.GetedLayers.Add(layer);
                    data.SetGetedAward(layer, index);
                    ActivityDragonPrizeDefinition ldef = data.GetDef(layer);
                    // Only awards with a positive limit have their claims counted, and the count
                    // under ldef.flags[index] is increased by 1 rather than set.
                    if (ldef != null && ldef.GetLimitTimesByIndex(index) > 0)
                    {
                        data.SetAwardGetedTimes(ldef.flags[index], 1, false);
                    }

                    PropertyManager.ShowItemList();
                    break;
                case 4: // 7.兑换奖励
                    int exchangeTime = param2.Value;
                    data.ExchangedTimes += exchangeTime;
                    PropertyManager.ShowItemList();
                    break;
            }
            // paramResult1 is narrowed to int for the event.
            DiapatchOnJoinActivity(info.id, param, param2, joinResultList, (int)paramResult1);
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
        }

        public override void OnLoginOut()
        {
            Reset();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        /// <summary>
        /// Creating the data runs its constructor, which resets the layer and loads this id's saved
        /// lines.
        /// </summary>
        public AcivityDragonPrizeData GetOrAddData(uint id)
        {
            AcivityDragonPrizeData achievementChallengeData;
            if (!dic.TryGetValue(id, out achievementChallengeData))
            {
                achievementChallengeData = new AcivityDragonPrizeData(ActivityManager.GetActivityInfo(id));
                dic.Add(id, achievementChallengeData);
            }

            return achievementChallengeData;
        }

        /// <summary>
        /// Returns null when no data exists for the id, unlike GetOrAddData.
        /// </summary>
        public AcivityDragonPrizeData GetData(uint id)
        {
            AcivityDragonPrizeData achievementChallengeData;
            dic.TryGetValue(id, out achievementChallengeData);

            return achievementChallengeData;
        }
        
        public ActivityDragonPrizeDefinition GetDef(ActivityInfo info, uint subid)
        {
            ActivityDragonPrizeDefinition def = null;
            // A null info gives null. If several children share subid, the last match is kept, and
            // a child of another type yields null.
            for (int i = 0; info != null && i < info.definition.childList.Count; i++)
            {
                if (info.definition.childList[i].subId == subid)
                {
                    def = info.definition.childList[i] as ActivityDragonPrizeDefinition;
                }
            }

            return def;
        }
        
        public ActivityDragonPrizeDefinition GetDef(uint id, uint subid)
        {
            return GetDef(ActivityManager.GetActivityInfo(id), subid);
        }

        #region Dispatch
        void DiapatchOnJoinActivity(uint id, int? param1, int? param2, List<uint> joinResultList, int paramResult1)
        {
            OnJoinActivity?.Invoke(id, param1, param2, joinResultList, paramResult1);
        }
        
        public void DispatchOnSetLayerAward(uint id, int layer, int index)
        {
            OnSetLayerAward?.Invoke(id, layer, index);
        }
        #endregion
    }

    
    /// <summary>
    /// Board and progress state of one dragon-prize activity. Several fields are set by server json
    /// and by JoinActivity, and are read back by the view.
    /// </summary>
    public class AcivityDragonPrizeData
    {
        public ActivityInfo ActivityInfo { get; private set; }

        private ActivityDragonPrizeMainDefinition mainDef;

        /// <summary>
        /// Looked up once and cached on first read.
        /// </summary>
        public ActivityDragonPrizeMainDefinition MainDef
        {
            get
            {
                if (mainDef == null)
                {
                    return (mainDef = ActivityDragonPrizeDefined.GetInstance().GetMainDefById(ActivityInfo.id));
                }

                return mainDef;
            }
        }

        public MapNodeInfo[] MapInfoArr; // 地图数组
        public int CurPos; // 当前位置

        private int usedFreeTimes;
        public  DateTime LastFreeTime;
        /// <summary>
        /// With freeType 1, a read resets the count to 0 when LastFreeTime is before today's start,
        /// so the daily reset happens on the first read of a new day.
        /// </summary>
        public int UsedFreeTimes
        {
            get
            {
                if (MainDef.freeType == 1 && LastFreeTime < TimeManager.serverLocalTodayStart)
                {
                    usedFreeTimes = 0;
                }

                return usedFreeTimes;
            }

            set { usedFreeTimes = value; }
        }

        /// <summary>
        /// For example, freeTimes 3 with 1 used leaves 2.
        /// </summary>
        public int LeftFreeTimes => MainDef.freeTimes - UsedFreeTimes;

        /// <summary>
        /// Layers count from 1.
        /// </summary>
        public int CurLayer = 1; // 当前层数
        public int Fragment; // 碎片数量
        public bool Buff; // 是否获得双倍buff
        public int ExchangedTimes; // 已兑换次数
        public List<uint> GetedItems = new List<uint>(); // 已获得道具列表
        public List<int> GetedLayers = new List<int>(); // 已领取关卡奖励层数列表

        public int EndPos; // 终点位置

        private int maxLayer;
        /// <summary>
        /// The highest layer among children of type 9, computed on first read; while the result is
        /// 0, each read scans again.
        /// </summary>
        public int MaxLayer
        {
            get
            {
                if (maxLayer == 0 && ActivityInfo != null)
                {
                    for (int i = 0; i < ActivityInfo.definition.childList.Count; i++)
                    {
                        ActivityDragonPrizeDefinition child = ActivityInfo.definition.childList[i] as ActivityDragonPrizeDefinition;
                        if (child.type == 9 && child.layer > maxLayer)
                        {
                            maxLayer = child.layer;
                        }
                    }
                }

                return maxLayer;
            }
        }

        /// <summary>
        /// Layer to chosen award index (0-based).
        /// </summary>
        public Dictionary<int, int> getedLayerAwardDic = new Dictionary<int, int>();

        /// <summary>
        /// Limit flag to the number of times that award was claimed.
        /// </summary>
        public Dictionary<int, int> getedAwardTimesDic = new Dictionary<int, int>();

        /// <summary>
        /// X by Y grid of ints, where 0 marks a walked cell and 1 any other.
        /// </summary>
        public Maze.Maze2 pathFinder;

        /// <summary>
        /// SetCurPath joins each pair of consecutive points here with a line.
        /// </summary>
        public List<Maze.Point> path = new List<Maze.Point>();

        public bool ShowCollectAll = false;

        public bool ShowDoubleItem = false;

        public uint subid;

        public int extPos;

        public uint extSubid;

        /// <summary>
        ///地图中返回行軌的逻辑特殊处理
        /// </summary>
        private long nextOperationTime;
        /// <summary>
        /// Holds from SetOperation until the timestamp passes; SetOperation() at timestamp 1000
        /// sets 1001, so this is true only while the clock reads 1000.
        /// </summary>
        public bool isOperation { get { return nextOperationTime > 0 && TimeManager.serverLocalTimestamp < nextOperationTime; } }
        public void SetOperation(bool operation = true, int seconds = 1)
        {
            if(operation)
                nextOperationTime = TimeManager.serverLocalTimestamp + seconds;
            else
                nextOperationTime = 0;
        }

        /// <summary>
        /// The order matters here: ResetLayerData calls Reset on every node, which zeroes Line, so
        /// LoadMapData must run after it or the loaded lines would be wiped.
        /// </summary>
        public AcivityDragonPrizeData(ActivityInfo info)
        {
            this.ActivityInfo = info;
            // One node per grid cell; node i maps to a grid point through PosToPoint.
            int count = DragonPrizeHelper.Size.X * DragonPrizeHelper.Size.Y;
            int[][] ints = new int[DragonPrizeHelper.Size.X][];
            for (int i = 0; i < DragonPrizeHelper.Size.X; i++)
            {
                ints[i] = new int[DragonPrizeHelper.Size.Y];
            }

            pathFinder = new Maze.Maze2(ints);
            MapInfoArr = new MapNodeInfo[count];
            for (int i = 0; i < count; i++)
            {
                MapInfoArr[i] = new MapNodeInfo
                {
                    Pos = i
                };
            }
            ResetLayerData();
            LoadMapData();
        }

        public void ResetLayerData()
        {
            for (int i = 0; i < MapInfoArr.Length; i++)
            {
                MapNodeInfo mapInfo = MapInfoArr[i];
                mapInfo.Reset();
                // Only cell 0 starts walked, with SubId 1; all others get -1 and are blocked in
                // the pathfinder.
                mapInfo.Walked = i == 0;
                mapInfo.SubId = i == 0 ? 1 : -1;
                Maze.Point p = DragonPrizeHelper.PosToPoint(i);
                pathFinder.MazeArray[p.X][p.Y] = MapInfoArr[i].Walked ? 0 : 1;
            }
            // 初始化起点
            RefreshCanArrive();
            CurPos = 0;
            GetedItems.Clear();
            // 消除数据
            EndPos = 0;
            path.Clear();
            subid = 0;
            extPos = 0;
            extSubid = 0;
            ShowCollectAll = false;
            ShowDoubleItem = false;
            nextOperationTime = 0;
        }

        public void ParseGotJson(string gotjson)
        {
            // Json that is not an array is ignored.
            ArrayList gotList = JsonUtil.jsonDecode(gotjson) as ArrayList;
            if (gotList != null)
            {
                foreach (object o in gotList)
                {
                    GetedLayers.Add((int) o);
                }
            }
        }

        public void ParseInitJson(string json)
        {
            // Keys are short codes, and each is applied only when present, so absent keys keep the
            // values left by ResetLayerData.
            Hashtable data = JsonUtil.jsonDecode(json) as Hashtable;
            if (data != null)
            {
                if (data["s"] != null)
                {
                    ArrayList array = data["s"] as ArrayList;
                    if (array != null)
                    {
                        foreach (object o in array)
                        {
                            // "s" lists 1-based walked positions.
                            MapInfoArr[(int) o - 1].Walked = true;
                        }
                    }
                }

                if (data["c"] != null)
                {
                    // "c" is the 1-based current position.
                    CurPos = (int) data["c"] - 1;
                }

                if (data["f"] != null)
                {
                    // Writes the field directly, without the daily reset done in the UsedFreeTimes
                    // getter.
                    usedFreeTimes = (int) data["f"];
                }
                if (data["ft"] != null)
                {
                    LastFreeTime = TimeUtil.ToServerLocalDateTime((long) data["ft"]);
                }

                if (data["n"] != null)
                {
                    Fragment = (int) data["n"];
                }

                if (data["m"] != null)
                {
                    // Any value under "m" sets the buff.
                    Buff = true;
                }

                if (data["p"] != null)
                {
                    Hashtable posMap = data["p"] as Hashtable;
                    if (posMap != null)
                    {
                        foreach (DictionaryEntry de in posMap)
                        {
                            // "p" maps 1-based position strings to subIds.
                            MapInfoArr[de.Key.ToString().ToInt32() - 1].SubId = (int) de.Value;
                        }
                    }
                }

                if (data["r"] != null)
                {
                    // "r" replaces the item list rather than appending to it.
                    GetedItems = new List<uint>();
                    ArrayList geteds = data["r"] as ArrayList;
                    if (geteds != null)
                    {
                        foreach (object o in geteds)
                        {
                            GetedItems.Add((uint) (int) o);
                        }
                    }
                }

                if (data["l"] != null)
                {
                    CurLayer = (int) data["l"];
                }

                if (data["b"] != null)
                {
                    ExchangedTimes = (int) data["b"];
                }

                if (data["e"] != null)
                {
                    EndPos = (int) data["e"];
                }

                if (data["nl"] != null)
                {
                    Hashtable posMap = data["nl"] as Hashtable;
                    if (posMap != null)
                    {
                        foreach (DictionaryEntry de in posMap)
                        {
                            // 键值是位置 真实值是格子索引 所以减一
                            int pos = Convert.ToInt32(de.Key);
                            int midx = Convert.ToInt32(de.Value);
                            MapNodeInfo map = MapInfoArr[pos - 1];
                            map.FragmentIndex = midx;
                            // SubId 4 is the same value JoinActivity treats as a fragment type.
                            map.SubId = 4;
                        }
                    }
                }

                if (data["box"] != null)
                {
                    Hashtable posMap = data["box"] as Hashtable;
                    if (posMap != null)
                    {
                        foreach (DictionaryEntry de in posMap)
                        {
                            // 键值是关卡 真实值是位置 所以减一
                            SetGetedAward(de.Key.ToString().ToInt32(), de.Value.ToString().ToInt32() - 1);
                        }
                    }
                }

                if (data["bt"] != null)
                {
                    Hashtable posMap = data["bt"] as Hashtable;
                    if (posMap != null)
                    {
                        foreach (DictionaryEntry de in posMap)
                        {
                            // "bt" sets claim counts outright, whereas a claim in JoinActivity
                            // adds 1.
                            SetAwardGetedTimes(de.Key.ToString().ToInt32(), de.Value.ToString().ToInt32(), true);
                        }
                    }
                }
            }
        }

        public void Initialize()
        {
            RefreshCanArrive();
            SetAstarMapInfo();
        }

        public void SetAstarMapInfo()
        {
            for (int i = 0; i < MapInfoArr.Length; i++)
            {
                Maze.Point p = DragonPrizeHelper.PosToPoint(i);
                // Walked cells become 0 and the rest 1, the same rule ResetLayerData uses.
                pathFinder.MazeArray[p.X][p.Y] = MapInfoArr[i].Walked ? 0 : 1;
            }
        }

        public void RefreshCanArrive()
        {
            for (int i = 0; i < MapInfoArr.Length; i++)
            {
                MapInfoArr[i].CanBeTarget = CheckCanArrive(i);
            }
        }

        /// <summary>
        /// Only the Walked flag decides, so any cell not yet walked is a target.
        /// </summary>
        private bool CheckCanArrive(int i)
        {
            if (MapInfoArr[i].Walked)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Available moves are the remaining free moves plus the owned count of the buyAwardId
        /// item; 0 free and 2 items gives 2, so the method returns true. With none left, the target
        /// cell is blocked in the grid and false is returned.
        /// </summary>
        public bool TryMoveTo(Maze.Point target, bool showTips = false)
        {
            ActivityDragonPrizeMainDefinition main = ActivityDragonPrizeDefined.GetInstance().GetMainDefById(ActivityInfo.id);
            int freetimes = LeftFreeTimes + (int) ItemManager.GetItemCount(main.buyAwardId);

            if (freetimes <= 0)
            {
                pathFinder.MazeArray[target.X][target.Y] = 1;
                if (showTips)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("道具不足!"));
                }

                return false;
            }

            return true;
        }

        public void SetWalked(int pos)
        {
            Maze.Point p = DragonPrizeHelper.PosToPoint(pos);
            pathFinder.MazeArray[p.X][p.Y] = 0;
            MapInfoArr[pos].Walked = true;
        }

        /// <summary>
        /// index is 0 when the layer is not claimed, and also when it is claimed but no index was
        /// recorded.
        /// </summary>
        public bool IsGetedAward(int layer, out int index)
        {
            index = 0;
            if (GetedLayers.Contains(layer))
            {
                index = GetGetedAward(layer);
                return true;
            }

            return false;
        }

        public bool CanGetAward(int layer)
        {
            return IsComplete(layer) && !GetedLayers.Contains(layer);
        }

        public bool IsComplete(int layer)
        {
            // With CurLayer 3, layers 1 and 2 are complete, and layer 3 is complete only once
            // EndPos is above 0.
            return layer < CurLayer || (layer == CurLayer && EndPos > 0);
        }

        private int GetGetedAward(int layer)
        {
            int index;
            getedLayerAwardDic.TryGetValue(layer, out index);
            return index;
        }

        public void SetGetedAward(int layer, int index)
        {
            if (getedLayerAwardDic.ContainsKey(layer))
            {
                getedLayerAwardDic[layer] = index;
                return;
            }

            getedLayerAwardDic.Add(layer, index);
        }

        /// <summary>
        /// Returns the first child whose layer matches, or null.
        /// </summary>
        public ActivityDragonPrizeDefinition GetDef(int layer)
        {
            List<BaseChildActivityDefinition> childList = ActivityInfo.definition.childList;

            for (int i = 0; i < childList.Count; i++)
            {
                ActivityDragonPrizeDefinition def = childList[i] as ActivityDragonPrizeDefinition;
                if (def.layer == layer)
                {
                    return def;
                }
            }

            return null;
        }

        public bool GetAwardLeftTimes(int layer, int index, out int lefttimes)
        {
            return GetAwardLeftTimes(GetDef(layer), index, out lefttimes);
        }

        /// <summary>
        /// Returns true only for awards with a positive limit. lefttimes is max(0, limit minus
        /// claimed): a limit of 3 with 1 claimed leaves 2, and with 5 claimed leaves 0.
        /// </summary>
        public bool GetAwardLeftTimes(ActivityDragonPrizeDefinition def, int index, out int lefttimes)
        {
            lefttimes = 0;
            if (def != null)
            {
                int maxtime = def.GetLimitTimesByIndex(index);
                if (maxtime > 0)
                {
                    int limitFlag = def.GetLimitFlagByIndex(index);
                    lefttimes = Math.Max(0, maxtime - GetAwardGetedTimes(limitFlag));
                    return true;
                }
            }

            return false;
        }

        public void SetAwardGetedTimes(int flag, int num, bool setOrAdd = true)
        {
            int times;
            if (!getedAwardTimesDic.TryGetValue(flag, out times))
            {
                getedAwardTimesDic.Add(flag, 0);
            }

            // A missing flag starts at 0. Setting stores num; adding to a stored 2 with num 1
            // gives 3.
            getedAwardTimesDic[flag] = setOrAdd ? num : times + num;
        }

        public int GetAwardGetedTimes(int flag)
        {
            int times;
            getedAwardTimesDic.TryGetValue(flag, out times);
            return times;
        }

        // 连线存储
        public void SaveMapData()
        {
            // Keys are 0-based node indexes, and only nodes holding line bits are stored, per
            // activity id.
            Hashtable lines = new Hashtable();
            for (int i = 0; i < MapInfoArr.Length; i++)
            {
                MapNodeInfo info = MapInfoArr[i];
                if (info.Line > 0)
                {
                    lines.Add(i, info.Line);
                }
            }

            string linesstr = JsonUtil.jsonEncode(lines);
            HotfixPlayerPrefsUtil.SetActivityDragonPrizeMapData(ActivityInfo.id, linesstr);
        }

        // 连线读取
        public void LoadMapData()
        {
            Hashtable mapTable = JsonUtil.jsonDecode(HotfixPlayerPrefsUtil.GetActivityDragonPrizeMapData(ActivityInfo.id)) as Hashtable;
            if (mapTable != null)
            {
                foreach (DictionaryEntry de in mapTable)
                {
                    int key = Convert.ToInt32(de.Key);
                    int idx = Convert.ToInt32(de.Value);
                    // Keys are read back as the node indexes that SaveMapData wrote.
                    MapInfoArr[key].Line = idx;
                }
            }
        }

        /// <summary>
        /// 设置关联线的显示
        /// </summary>
        /// <param name="pos1"></param>
        /// <param name="pos2"></param>
        public void SetRelationLine(int pos1, int pos2)
        {
            if (pos1 < 0 || pos1 > MapInfoArr.Length || pos2 < 0 || pos2 > MapInfoArr.Length)
            {
                return;
            }

            Maze.Point p1 = DragonPrizeHelper.PosToPoint(pos1);
            Maze.Point p2 = DragonPrizeHelper.PosToPoint(pos2);
            // RelationDir gives 1 to 4 for the pair; any other value leaves the lines unchanged.
            switch (DragonPrizeHelper.RelationDir(p1, p2, DragonPrizeHelper.Size))
            {
                case 1:
                    // Directions 1 and 3 set bit 1 (LineRight) and 2 and 4 set bit 2 (LineDown); 1
                    // and 2 mark pos2, while 3 and 4 mark pos1, OR-ed with the bits already there.
                    SetLine(pos2, 1, false);
                    break;
                case 2:
                    SetLine(pos2, 2, false);
                    break;
                case 3:
                    SetLine(pos1, 1, false);
                    break;
                case 4:
                    SetLine(pos1, 2, false);
                    break;
                default:
                    return;
            }
        }

        public void SetLine(int pos, int line, bool setOrAdd = true)
        {
            MapInfoArr[pos].Line = setOrAdd ? line : MapInfoArr[pos].Line | line;
        }

        public void SetCurPath()
        {
            if (path != null && path.Count > 0)
            {
                // N points give N-1 segments, and SaveMapData runs even when path is empty.
                for (int i = 0; i < path.Count - 1; i++)
                {
                    SetRelationLine(DragonPrizeHelper.PointToPos(path[i]), DragonPrizeHelper.PointToPos(path[i + 1]));
                }
            }

            SaveMapData();
        }

        #region NodeInfo

        /// <summary>
        /// 结点信息
        /// </summary>
        public class MapNodeInfo
        {
            public int Pos;
            public int SubId = -1;
            public bool ShowSpecialAward;

            public int FragmentIndex;

            public bool Walked;

            public bool CanBeTarget;

            /// <summary>
            /// Bitmask where bit 1 is right and bit 2 is down.
            /// </summary>
            public int Line;

            public bool LineRight
            {
                get { return (Line & 0x1) == 0x1; }
            }

            public bool LineDown
            {
                get { return (Line & 0x2) == 0x2; }
            }

            public void Reset()
            {
                // Pos is kept, so a node stays bound to its cell.
                SubId = -1;
                ShowSpecialAward = false;
                FragmentIndex = 0;
                Walked = false;
                CanBeTarget = false;
                Line = 0;
            }
        }

        #endregion
    }
}
