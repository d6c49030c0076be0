/*
 * Parses ancient wars protocol objects into client models and caches the ranking lists that belong
 * to them. A camp holds mine counts, totems and its bosses. Each boss holds monsters whose hp it
 * sums, plus an optional mvp read from the Mvp fields on the boss object itself.
 * AncientWarsRankManager turns a (type, camp, index, isLast) tuple into a numeric uid, sends
 * batched rank requests with "c4245", and stores each reply under its uid in a pool-backed cache.
 * It raises OnRankListBack for each type that gets a reply, and HasRankListData tells callers
 * whether a cached list is still recent enough to skip a new request.
 */
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.Rank;
using Dalnoro.Defined;

namespace Dalnoro.App.AncientWars
{
    /// <summary>
    /// 日志
    /// </summary>
    public class AncientWarsLogInfo
    {
        public byte type;
        public string name;
        public System.DateTime time;
        public byte camp = 0;
        public uint index = 0;

        /// <summary>
        /// Fields missing from the object keep their defaults; Time is converted to a server-local
        /// DateTime.
        /// </summary>
        public static AncientWarsLogInfo CreateFromProto(SpObject spObject)
        {
            AncientWarsLogInfo info = new AncientWarsLogInfo();
            if(spObject["Camp"]!=null)
                info.camp = spObject["Camp"].AsByte();
            if (spObject["Index"] != null)
                info.index = spObject["Index"].AsUint();

            if (spObject["Time"]!=null)
                info.time = TimeDate.TimeUtil.ToServerLocalDateTime(spObject["Time"].AsLong());
            if (spObject["Nickname"] != null)
                info.name = spObject["Nickname"].AsString();

            return info;
        }

    }

    /// <summary>
    /// State of one camp: mine counts by position id, totem ids, totem experience and buff, and its
    /// bosses in reply order.
    /// </summary>
    public class AncientWarsCampInfo
    {
        public byte camp;
        public int totemsExp;
        public uint totemsBuffId;
        /// <summary>
        /// Maps a mine position id to its count from MineList.
        /// </summary>
        public Dictionary<uint, int> getMineDict = new Dictionary<uint, int>();
        public List<uint> totemList=new List<uint>();
        /// <summary>
        /// -1 means the value has not been computed yet.
        /// </summary>
        private long _maxExp = -1;
        /// <summary>
        /// Largest param among the sub-definitions of the totem buff definition for totemsBuffId;
        /// for example, params 100, 300 and 200 give 300. It stays -1 while totemsBuffId is 0. Once
        /// computed it is cached, and it becomes 0 when the definition is missing or has no sub
        /// entries.
        /// </summary>
        public long maxExp
        {
            get
            {
                if (_maxExp == -1 && totemsBuffId!=0)
                {
                    _maxExp = 0;
                    AncientWarsBuffDefinition def = AncientWarsDefined.GetInstance().GetBuffDef(AncientWarsDefined.TotemsBuff, totemsBuffId);
                    if (def!=null && def.subList.Count > 0)
                    {
                        for (int i = 0; i < def.subList.Count; i++)
                        {
                            AncientWarsBuffSubDefinition subDef = def.subList[i];
                            if (_maxExp < subDef.param)
                            {
                                _maxExp = subDef.param;
                            }
                        }
                    }
                }
                return _maxExp;
            }
        }
        public List<AncientWarsBossInfo> bossList = new List<AncientWarsBossInfo>();
        /// <summary>
        /// Lowest index of a boss that has not been won. If every boss is won, or there are none,
        /// the result is Count + 1: with bosses 1..3 and only boss 1 won it gives 2, and with all
        /// three won it gives 4.
        /// </summary>
        public uint nowIndex
        {
            get
            {
                uint result = uint.MaxValue;
                for (int i = 0; i < bossList.Count; i++)
                {
                    if (!bossList[i].isWin && result > bossList[i].index)
                    {
                        result = bossList[i].index;
                    }
                }
                if (result == uint.MaxValue)
                {
                    //最后一个boss
                    result = (uint)(bossList.Count + 1);
                }
                return result;
            }

        }

        public static AncientWarsCampInfo CreateFromProto(SpObject spObject)
        {
            AncientWarsCampInfo info = new AncientWarsCampInfo();

            if (spObject["Camp"] != null)
                info.camp = spObject["Camp"].AsByte();

            if (spObject["MineList"] != null)
            {
                SpObject[] objs = SpUtil.ToSpObjectArray(spObject["MineList"]);
                if (objs != null)
                {
                    for (int i = 0; i < objs.Length; i++)
                    {
                        SpObject data = objs[i];
                        if (data["Id"] != null && data["Times"] != null)
                        {
                            uint posId = data["Id"].AsUint();
                            int times = data["Times"].AsInt();
                            // A later entry with the same Id overwrites the earlier count; entries
                            // without Id or Times are skipped.
                            info.getMineDict[posId] = times;
                        }
                    }
                }
            }

            List<uint> isGetLst = null;
            if (spObject["IsGets"] != null)
            {
                //已领取奖励的boss
                isGetLst = SpUtil.ToUintList(spObject["IsGets"]);
            }
            if (spObject["BossList"] != null)
            {
                SpObject[] objs = SpUtil.ToSpObjectArray(spObject["BossList"]);
                if (objs != null)
                {
                    for (int i = 0; i < objs.Length; i++)
                    {
                        // Camp is parsed before this loop because each boss uses it to look up its
                        // definition.
                        AncientWarsBossInfo listInfo = AncientWarsBossInfo.CreateFromProto(objs[i], info.camp);
                        // A boss is marked as claimed when its index is in IsGets; when IsGets is
                        // absent, every boss is unclaimed.
                        if (isGetLst != null && isGetLst.Contains(listInfo.index))
                        {
                            listInfo.isGeted = true;
                        }
                        else
                        {
                            listInfo.isGeted = false;
                        }
                        info.bossList.Add(listInfo);
                    }
                }
            }
            if(spObject["Totems"] != null)
            {
                // Replaces the default empty list.
                info.totemList = SpUtil.ToUintList(spObject["Totems"]);
            }

            return info;
        }
    }

    /// <summary>
    /// One boss of a camp, identified by camp and index; hp and hpMax are sums over its monsters.
    /// </summary>
    public class AncientWarsBossInfo
    {

        public byte camp;
        public uint index;
        private AncientWarsDefinition _def;
        /// <summary>
        /// Fetched again whenever the cached definition is missing or its id no longer matches
        /// index, so a changed index picks up the new definition on the next read.
        /// </summary>
        public AncientWarsDefinition def
        {
            get
            {
                if(_def == null || _def.id!=index)
                {
                    _def = AncientWarsDefined.GetInstance().GetDef(camp, index);
                }
                return _def;
            }
        }
        public List<AncientWarsMonsterInfo> monsterList = new List<AncientWarsMonsterInfo>();
        public bool isWin;
        public AncientWarsUserInfo mvp;
        public bool isGeted;

        public long bossHurt;
        /// <summary>
        /// Sum of the current hp of all monsters; 0 when the list is empty.
        /// </summary>
        public long hp
        {
            get
            {
                long result = 0;
                for (int i = 0; i < monsterList.Count; i++)
                {
                    result += monsterList[i].hp;
                }
                return result;
            }
        }
        public long hpMax
        {
            get
            {
                long result = 0;
                for (int i = 0; i < monsterList.Count; i++)
                {
                    result += monsterList[i].hpMax;
                }
                return result;
            }
        }

        public static AncientWarsBossInfo CreateFromProto(SpObject spObject, byte camp)
        {
            AncientWarsBossInfo info = new AncientWarsBossInfo();
            info.camp = camp;
            if (spObject["Index"] != null)
                info.index = spObject["Index"].AsUint();
            // The boss counts as won only when IsWin equals 1.
            if (spObject["IsWin"] != null)
                info.isWin = spObject["IsWin"].AsInt() == 1;
            if (spObject["Mvp"] != null)
            {
                // The mvp fields sit on the boss object itself, so the whole object is passed; the
                // result is null when Mvp is 0.
                info.mvp = AncientWarsUserInfo.CreateFromProto(spObject);
            }
            if (spObject["BossHurt"] != null)
                info.bossHurt = spObject["BossHurt"].AsLong();
            if (spObject["MonsterList"] != null)
            {
                SpObject[] objs = SpUtil.ToSpObjectArray(spObject["MonsterList"]);
                if (objs != null)
                {
                    for (int i = 0; i < objs.Length; i++)
                    {
                        AncientWarsMonsterInfo listInfo = AncientWarsMonsterInfo.CreateFromProto(objs[i]);
                        info.monsterList.Add(listInfo);
                    }
                }
            }

            return info;
        }

        /// <summary>
        /// Appends to monsterList without clearing it first.
        /// </summary>
        public void SetMonsterList(SpObject spObject)
        {
            SpObject[] objs = SpUtil.ToSpObjectArray(spObject);

            if (objs != null)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    AncientWarsMonsterInfo listInfo = AncientWarsMonsterInfo.CreateFromProto(objs[i]);
                    monsterList.Add(listInfo);
                }
            }
        }

        public void SetMvp(SpObject spObject)
        {
            // mvp becomes null when the object has no Mvp or Mvp is 0.
            mvp = AncientWarsUserInfo.CreateFromProto(spObject);
        }

    }

    /// <summary>
    /// One monster slot of a boss; fields missing from the object stay 0.
    /// </summary>
    public class AncientWarsMonsterInfo
    {
        public int pos;
        public uint id;
        public long hp;
        public long hpMax;

        public static AncientWarsMonsterInfo CreateFromProto(SpObject spObject)
        {
            AncientWarsMonsterInfo info = new AncientWarsMonsterInfo();
            if (spObject["Pos"] != null)
                info.pos = spObject["Pos"].AsInt();
            if (spObject["Id"] != null)
                info.id = spObject["Id"].AsUint();
            if (spObject["Hp"] != null)
                info.hp = spObject["Hp"].AsLong();
            if (spObject["HpMax"] != null)
                info.hpMax = spObject["HpMax"].AsLong();
            return info;

        }
    }

    public class AncientWarsUserInfo
    {
        public uint userId;
        public string nickName;
        public uint headId;
        public uint headBorderId;
        public string headPath;

        /// <summary>
        /// Returns null unless Mvp is present and nonzero. A head image or border id that is absent
        /// or 0 falls back to the project defaults from ProjectDefined.
        /// </summary>
        public static AncientWarsUserInfo CreateFromProto(SpObject spObject)
        {
            AncientWarsUserInfo info = new AncientWarsUserInfo();

            if (spObject["Mvp"] != null)
            {
                info.userId = spObject["Mvp"].AsUint();
                if (info.userId == 0)
                    return null;
            }
            else
            {
                return null;
            }

            if (spObject["MvpNickname"] != null)
                info.nickName = spObject["MvpNickname"].AsString();

            if (spObject["MvpHeadImgId"] != null)
                info.headId = spObject["MvpHeadImgId"].AsUint();
            if (info.headId == 0)
                info.headId = ProjectDefined.GetInstance().headImgId;

            if (spObject["MvpHeadBorder"] != null)
                info.headBorderId = spObject["MvpHeadBorder"].AsUint();
            if (info.headBorderId == 0)
                info.headBorderId = ProjectDefined.GetInstance().headBorderId;

            if (spObject["MvpHeadPath"] != null)
                info.headPath = spObject["MvpHeadPath"].AsString();

            return info;
        }
    }

    /// <summary>
    /// One rank list key; GetTypeInfo builds uid from the other fields.
    /// </summary>
    public class AncientWarsRankType
    {
        public byte type;
        public byte camp;
        public uint index;
        public uint uid;
        public int isLast;
    }

    /// <summary>
    /// 排行榜数据管理器
    /// </summary>
    public static class AncientWarsRankManager
    {
        /// <summary>
        /// Values for AncientWarsRankType.type; TypeToName gives names only to the first two.
        /// </summary>
        public const byte AllHurtRank = 1;

        public const byte AreaHurtRank = 2;

        public const byte BossHurtRank = 3;

        public static uint FixLimitTime = 5;
        public static uint FixLimitTime2 = 10;

        /// <summary>
        /// Every tuple that has been looked up is kept here, so the same tuple always returns the
        /// same instance.
        /// </summary>
        public static List<AncientWarsRankType> typeList = new List<AncientWarsRankType>();
        /// <summary>
        /// Looks up the tuple for a uid, which also registers the tuple if it is new. Returns the
        /// total damage text for AllHurtRank, or a text carrying the camp name for AreaHurtRank;
        /// any other type, or a uid that cannot be read, gives an empty string.
        /// </summary>
        public static string TypeToName(uint rankType)
        {
            AncientWarsRankType info = GetTypeInfo(rankType);
            if (info != null)
            {
                if (info.type == AllHurtRank)
                {
                    return LangDefined.GetText("伤害榜-总");
                }
                else if (info.type == AreaHurtRank)
                {
                    return string.Format(LangDefined.GetText("伤害榜-{0}"), Enums.UnitCamp.GetName(info.camp));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads a uid back as digits. It must have exactly five decimal digits starting with 1,
        /// read as type, camp, index and isLast, so 12031 means type 2, camp 0, index 3, isLast 1.
        /// Any other shape, such as one produced by an index of 10 or more, returns null.
        /// </summary>
        public static AncientWarsRankType GetTypeInfo(uint rankType)
        {

            string info = rankType.ToString();
            if (info.Length == 5)
            {
                if(info[0] == '1')
                {
                    return GetTypeInfo(info[1].ToString().ToByte(), info[2].ToString().ToByte(), info[3].ToString().ToUInt32(), info[4].ToString().ToInt32());
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the existing entry for the tuple or creates one. The uid is the digits "1",
        /// type, camp, index and isLast joined and converted, so type 2, camp 1, index 3, isLast 0
        /// gives 12130.
        /// </summary>
        public static AncientWarsRankType GetTypeInfo(byte type, byte camp, uint index,int isLast = 0)
        {
            for (int i = 0; i < typeList.Count; i++)
            {
                AncientWarsRankType info = typeList[i];
                if (info.type == type && info.camp == camp && info.index == index && info.isLast == isLast)
                {
                    return info;
                }
            }
            AncientWarsRankType newInfo = new AncientWarsRankType();
            newInfo.type = type;
            newInfo.camp = camp;
            newInfo.index = index;
            newInfo.isLast = isLast;
            newInfo.uid = (1.ToString()+ type.ToString() + camp.ToString() + index.ToString()+isLast.ToString()).ToUInt32();
            typeList.Add(newInfo);
            return newInfo;
        }

        /// <summary>
        /// Cached lists keyed by uid cast to Enums.RankType.
        /// </summary>
        private static Dictionary<Enums.RankType, IRankList> _rankSource = new Dictionary<Enums.RankType, IRankList>();

        /// <summary>
        /// Creates and caches an empty list the first time a type is requested. If a list of a
        /// different T is already cached for the type, the as cast returns null.
        /// </summary>
        public static RankInfoList<T> GetRankList<T>(Enums.RankType type) where T : BaseRankInfo, new()
        {
            IRankList rankList = null;
            _rankSource.TryGetValue(type, out rankList);
            if (rankList == null)
            {
                rankList = new RankInfoList<T>();
                rankList.Type = type;
                _rankSource.Add(type, rankList);
            }
            return rankList as RankInfoList<T>;
        }

        public static void Reset()
        {
            // The keys are copied first because ClearRankList removes entries, and removing from a
            // Dictionary while enumerating its Keys would throw.
            List<Enums.RankType> keyList = new List<Enums.RankType>(_rankSource.Keys);
            for (int i = 0; i < keyList.Count; i++)
            {
                ClearRankList((uint)keyList[i]);
            }
        }

        public static void ClearRankList(uint type)
        {
            if (_rankSource.ContainsKey((Enums.RankType)type))
            {
                // The list is returned to the pool before it is dropped from the cache.
                _rankSource[(Enums.RankType)type].PutToPool();
                _rankSource.Remove((Enums.RankType)type);
            }
        }

        /// <summary>
        /// 通知数据请求回来，监听该事件
        /// rankType 请求的类型,回调参数为请求类型。
        /// </summary>
        public static System.Action<uint> OnRankListBack;
        private static void DispatchRankListBack(uint type)
        {
            if (OnRankListBack != null)
            {
                OnRankListBack(type);
            }
        }

        /// <summary>
        /// True only when a list is cached for the uid and its CacheTime is no older than
        /// HotRankManager.FixLimitTime seconds in server local time; with a limit of 5, a list
        /// cached 6 seconds ago returns false. The GetTypeInfo call registers the tuple as a side
        /// effect.
        /// </summary>
        public static bool HasRankListData(uint type)
        {
            if (_rankSource.ContainsKey((Enums.RankType)type))
            {
                GetTypeInfo(type);
                System.TimeSpan ts = TimeDate.TimeManager.GetServerLocalDateTime() - _rankSource[(Enums.RankType)type].CacheTime;
                if (ts.TotalSeconds > Dalnoro.Hotfix.HotRankManager.FixLimitTime)
                {
                    //本地缓存时间超过设置，需要再次请求
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 请求排行列表,每个类型返回后调用OnRankListBack
        /// NeedRank 是否需要排名
        /// Score 是否需要积分
        /// </summary>
        public static void RequestRankList(List<AncientWarsRankType> typeList,bool needRank = true,bool needScore = true, bool isLast = false)
        {
            // Nothing is sent for a null or empty list.
            if (typeList == null || typeList.Count <= 0)
                return;

            //打包请求
            List<SpObject> paramList = new List<SpObject>();
            for (int i = 0; i < typeList.Count; i++)
            {
                AncientWarsRankType info = typeList[i];
                SpObject param = new SpObject();
                param.Insert("Type", info.type);
                param.Insert("Camp", info.camp);
                param.Insert("Index", info.index);
                // The flags are sent as the ints 1 or 0.
                param.Insert("Score", needScore ? (int)1 : (int)0);
                param.Insert("Rank", needRank ? (int)1 : (int)0);
                paramList.Add(param);
            }

            SpTable table = new SpTable(new object[] {
                "RankList",new SpList<SpObject>(paramList),
                "IsLast",isLast
            });

             global::System.Action<SpRpcResult> callback = (result) => {
                // The same list instance is used to match each reply back to its type by position.
                OnRankListFromServer(result, typeList);
            };

            Dalnoro.App.Net.SocketConnection.SendAsyncDiscRetry("c4245", table, callback);

        }

        /// <summary>
        /// Matches the i-th reply object to the i-th requested type and ignores any objects beyond
        /// the length of typeList. Each matched list is pooled, refilled and stamped with the
        /// current server time, and then OnRankListBack fires with that type's uid.
        /// </summary>
        private static void OnRankListFromServer(SpRpcResult result, List<AncientWarsRankType> typeList)
        {
            SpObject[] objs = result.Data.ToArray();

            if (objs != null)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    if (i >= typeList.Count)
                        return;
                    AncientWarsRankType info = typeList[i];
                    SpObject data = objs[i];
                    uint type = info.uid;
                    RankInfoList<RankInfo> rankList = GetRankList<RankInfo>((Enums.RankType)type);
                    rankList.PutToPool();
                    rankList.list = new List<RankInfo>();//重新new一次，防止堆了PutToPool
                    rankList.CacheTime = TimeDate.TimeManager.GetServerLocalDateTime();
                    // Rank and Score reset to 0 when absent, while Param and Param1 keep their
                    // previous values when absent.
                    if (data["Rank"] != null)
                        rankList.rank = data["Rank"].AsUint();
                    else
                        rankList.rank = 0;
                    if (data["Score"] != null)
                        rankList.score = data["Score"].AsLong();
                    else
                        rankList.score = 0;
                    if (data["Param"] != null)
                        rankList.param = data["Param"].AsLong();
                    if(data["Param1"] != null)
                        rankList.param1 = data["Param1"].AsInt();
                    SpObject[] rankObjs = SpUtil.ToSpObjectArray(data["RankList"]);
                    if (rankObjs != null)
                    {
                        for (int j = 0; j < rankObjs.Length; j++)
                        {
                            RankInfo rankinfo = RankInfo.CreateFromProto(rankObjs[j], (Enums.RankType)type);
                            rankinfo.type = (Enums.RankType)type;
                            rankList.list.Add(rankinfo);
                        }
                    }

                    DispatchRankListBack(type);
                }
            }
        }

        //排序排名
        public static int SortRank(RankInfo infox, RankInfo infoy)
        {
            // Orders by ascending rank, so rank 1 sorts before rank 2, and equal ranks compare as
            // 0.
            if (infox.rank > infoy.rank)
            {
                return 1;
            }
            else if (infox.rank == infoy.rank)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
    }
}
