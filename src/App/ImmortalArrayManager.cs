/*
 * Keeps the client's copy of the event and drives its requests. Init fetches c4464 into data, sets
 * the panels' current selection, fills dataTemp from the saved formations and hooks the daily
 * reset. Each Req method sends one message; its reply callback updates data, and then fires the
 * matching On event so panels redraw from fresh state. Areas are cached per type, area id and camp
 * in ImmortalArrayAreaSubData, and camp-wide totals and boss logs in
 * ImmortalArrayCampAllMemberData. Init must have answered before replies are kept, and Clear
 * undoes Init.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.Arena;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App
{
    /// <summary>
    /// The two-camp formation event (HotfixCommand's ImmortalArray block, c4464 to c4472): my
    /// state in ImmortalArrayData, the areas, logs and support as the server sends them. Area
    /// type 1 is the normal formation (one team), 2 the upper one (three teams); camps are 1 and
    /// 2. Reply fields are named as the sibling managers name theirs ("UserId", "Camp",
    /// "AreaId", ...): nothing in the hot-fix shows this protocol's own.
    /// </summary>
    public static class ImmortalArrayManager
    {
        /// <summary>
        /// Null before Init's reply arrives and after Clear. Every reply handler tests it and drops
        /// its update when it is null, though most still fire their event.
        /// </summary>
        public static ImmortalArrayData data;

        /// <summary>
        /// The three team formations (111 to 113) the formation panels edit and
        /// ReqSave3Formation sends.
        /// </summary>
        public static List<FightSettingInfo> dataTemp = new List<FightSettingInfo>();

        /// <summary>
        /// The last fight's result, shown by the fight and replay handlers.
        /// </summary>
        public static BattleResultInfo resultTemp;

        /// <summary>
        /// The camp, area type and area the panels show: curShowAreaId is used for type 1 and
        /// curShowAreaId2 for type 2. Init sets them from joinState and areaId, and Clear puts them
        /// back to 1.
        /// </summary>
        public static int curShowCamp = 1;
        public static int curShowType = 1;
        public static uint curShowAreaId = 1;
        public static uint curShowAreaId2 = 1;

        /// <summary>
        /// Debug switch of the area group: true skips loading formations.
        /// </summary>
        public static bool OfflineTest = false;

        /// <summary>
        /// Each event fires at the end of its reply callback, after data has been updated.
        /// OnReqEnterFightDiedError is the only one fired from an error callback.
        /// </summary>
        public static Action OnReqSaveFormation;
        public static Action<int> OnReqSignUp;
        public static Action<int, int, uint> OnReqAreaInfo;
        public static Action<uint, bool> OnReqEnterFight;
        public static Action<uint> OnReqEnterFightDiedError;
        public static Action<int, int> OnReqSupport;
        public static Action OnReqSupportInfo;
        public static Action OnReqAllSupportInfo;
        public static Action OnDayTimeReset;

        /// <summary>
        /// The round whose preview has begun and whose fight has not ended; null out of season.
        /// </summary>
        public static ImmortalArrayTimeDefintion GetTimeDef()
        {
            // The first matching definition wins. The preview start is inclusive and the fight end
            // exclusive, so at exactly FightEndTime the round no longer counts.
            DateTime now = TimeManager.GetServerLocalDateTime();
            List<ImmortalArrayTimeDefintion> defs = ImmortalArrayDefined.GetInstance().defs;
            for (int i = 0; i < defs.Count; i++)
            {
                if (now >= defs[i].previewStartTime && now < defs[i].FightEndTime)
                {
                    return defs[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Asks for my event state (c4464) and calls back once it is in data.
        /// </summary>
        public static void Init(Action callBack = null)
        {
            // Removed first so that calling Init again does not leave OnTimeReset registered
            // twice.
            TimeManager.RemoveTimeResetListener(OnTimeReset);
            TimeManager.AddTimeResetListener(OnTimeReset);
            SocketConnection.SendAsync("c4464", null, (result) =>
            {
                // A fresh object replaces data whole. Fields absent from the reply keep their
                // defaults, not old values, and anything cached in the previous data (areas, logs,
                // support) goes with it.
                ImmortalArrayData newData = new ImmortalArrayData();
                SpObject sp = result.Data;
                if (sp != null)
                {
                    if (sp["EndTime"] != null) newData.endTime = TimeUtil.ToServerLocalDateTime(sp["EndTime"].AsLong());
                    if (sp["JoinState"] != null) newData.joinState = sp["JoinState"].AsInt();
                    if (sp["Camp"] != null) newData.camp = sp["Camp"].AsInt();
                    if (sp["AreaId"] != null) newData.areaId = sp["AreaId"].AsUint();
                    if (sp["AreaNum"] != null) newData.AreasNum = sp["AreaNum"].AsInt();
                    if (sp["AreaNum2"] != null) newData.AreasNum2 = sp["AreaNum2"].AsInt();
                    if (sp["BossId"] != null) newData.bossId = sp["BossId"].AsInt();
                    if (sp["BossId2"] != null) newData.bossId2 = sp["BossId2"].AsInt();
                    if (sp["Score"] != null) newData.score = sp["Score"].AsLong();
                    if (sp["DayScore"] != null) newData.dayScore = sp["DayScore"].AsLong();
                    if (sp["Score1"] != null) newData.score1 = sp["Score1"].AsLong();
                    if (sp["Score2"] != null) newData.score2 = sp["Score2"].AsLong();
                    if (sp["Close"] != null) newData.close = sp["Close"].AsBoolean();
                    if (sp["Mirror"] != null) newData.mirror = sp["Mirror"].ToUintArray();
                }
                newData.joinStateTemp = newData.joinState;
                data = newData;
                // Not signed up (joinState 0) shows type 1. Example: joinState 2 with areaId 5
                // gives curShowType 2, curShowAreaId 1 and curShowAreaId2 5.
                curShowCamp = GetCamp(true);
                curShowType = data.joinState != 0 ? data.joinState : 1;
                curShowAreaId = data.joinState == 1 && data.areaId != 0 ? data.areaId : 1;
                curShowAreaId2 = data.joinState == 2 && data.areaId != 0 ? data.areaId : 1;
                // Runs before callBack so the callback already sees three teams in dataTemp.
                ResetDataTemp();
                callBack?.Invoke();
            });
        }

        private static void ResetDataTemp()
        {
            dataTemp.Clear();
            for (int i = 0; i < 3; i++)
            {
                FightSettingInfo saved = FightManager.formationHandler.GetFormation(111 + i);
                // A type with no saved formation gets an empty one of that type, so dataTemp
                // always ends with exactly three entries.
                dataTemp.Add(saved != null ? Copy(saved, 111 + i) : new FightSettingInfo { fightWayType = 111 + i });
            }
        }

        private static void OnTimeReset(TimeResetType type)
        {
            // Only the zero-hour reset clears the day's score. OnDayTimeReset fires even while
            // data is null.
            if (type == TimeResetType.Zero)
            {
                if (data != null)
                {
                    data.dayScore = 0;
                }
                OnDayTimeReset?.Invoke();
            }
        }

        public static void Clear()
        {
            // The On events are left subscribed, so a reply still in flight finds data null and
            // keeps nothing.
            TimeManager.RemoveTimeResetListener(OnTimeReset);
            data = null;
            dataTemp.Clear();
            resultTemp = null;
            curShowCamp = 1;
            curShowType = 1;
            curShowAreaId = 1;
            curShowAreaId2 = 1;
        }

        /// <summary>
        /// My camp (camp 1 while I have none), or the other one.
        /// </summary>
        public static int GetCamp(bool isSelf)
        {
            // Example: data.camp 2 gives self 2 and other 1; camp 0, or no data, gives self 1 and
            // other 2.
            int self = data != null && data.camp != 0 ? data.camp : 1;
            return isSelf ? self : GetOhterCamp(self);
        }

        public static int GetOhterCamp(int camp)
        {
            // Any value other than 1 maps to 1, so both 2 and 0 give 1.
            return camp == 1 ? 2 : 1;
        }

        /// <summary>
        /// The configured camp name (campName, in camp order), else the camps' own names.
        /// </summary>
        public static string GetCampName(int camp)
        {
            string[] names = HotProjectDefined.immortalArray_name;
            // Configured names are indexed by camp - 1, so camp 2 reads names[1]. A missing array
            // or an out-of-range camp falls back to the two built-in texts: camp 1 gets the first
            // and any other camp the second.
            if (names != null && camp >= 1 && camp <= names.Length)
            {
                return LangDefined.GetText(names[camp - 1]);
            }
            return camp == 1 ? LangDefined.GetText("正义阵营") : LangDefined.GetText("暗黑阵营");
        }

        public static string GetCampName(bool isSelf)
        {
            return GetCampName(GetCamp(isSelf));
        }

        public static ImmortalArrayCampAllMemberData GetCampAllMemberData(int camp, int type)
        {
            if (data == null)
            {
                // Without data a new empty object is returned and not stored, so nothing written
                // to it is kept.
                return new ImmortalArrayCampAllMemberData();
            }
            if (type == 1)
            {
                // Type 1 reads the type1 fields; any other type reads the type2 ones.
                return camp == 1 ? data.type1Camp1MemberData : data.type1Camp2MemberData;
            }
            return camp == 1 ? data.type2Camp1MemberData : data.type2Camp2MemberData;
        }

        public static List<ImmortalArrayFightLog> GetBossFightLog(int camp, int type)
        {
            return GetCampAllMemberData(camp, type).fightLog;
        }

        public static void GetAreaDataAndCampData(int camp, int type, uint areaId, out ImmortalArrayAreaData areaData, out ImmortalArrayAreaSubData subData)
        {
            areaData = null;
            subData = null;
            // Both outputs stay null without data or when the area was never cached. When the area
            // exists, subData is whatever GetSubData gives for the camp.
            if (data != null && data.GetAreas(type).TryGetValue(areaId, out areaData))
            {
                subData = areaData.GetSubData(camp);
            }
        }

        private static ImmortalArrayAreaSubData GetOrCreateSubData(int camp, int type, uint areaId)
        {
            // Callers check data for null first, because this reads data.GetAreas directly.
            Dictionary<uint, ImmortalArrayAreaData> areas = data.GetAreas(type);
            ImmortalArrayAreaData areaData;
            if (!areas.TryGetValue(areaId, out areaData))
            {
                // A new area gets both camp halves at once, so GetSubData finds either camp later.
                areaData = new ImmortalArrayAreaData { areaId = areaId, type = type };
                areaData.camp1 = new ImmortalArrayAreaSubData { camp = 1, areaId = areaId };
                areaData.camp2 = new ImmortalArrayAreaSubData { camp = 2, areaId = areaId };
                areas[areaId] = areaData;
            }
            return areaData.GetSubData(camp);
        }

        /// <summary>
        /// The cached log of one camp in one area, kept to the fights of the given players (all
        /// fights when none are given); null while the log was never fetched.
        /// </summary>
        public static List<ImmortalArrayFightLog> GetFightLog(int camp, int type, uint areaId, List<uint> player)
        {
            ImmortalArrayAreaData areaData;
            ImmortalArrayAreaSubData subData;
            GetAreaDataAndCampData(camp, type, areaId, out areaData, out subData);
            // A default cache time means ReqFightLog never filled this area. A fetched but empty
            // log returns an empty list, not null.
            if (subData == null || subData.fightLogCacheTime == default(DateTime))
            {
                return null;
            }
            if (player == null || player.Count == 0)
            {
                // Without a filter the cached list itself is returned, not a copy.
                return subData.fightLog;
            }
            // A fight matches when its role id, its attacker or its target is one of the players.
            // FindAll returns a new list.
            return subData.fightLog.FindAll(p => player.Contains(p.roleId)
                || (p.attacker != null && player.Contains(p.attacker.roleId))
                || (p.target != null && player.Contains(p.target.roleId)));
        }

        /// <summary>
        /// Attack score share in percent: the attacker's power against its camp's average over
        /// the target's power against its own camp's average, at most 100.
        /// </summary>
        public static double GetAttackSelfScorePercent(long selfPower, long targetPower, int selfAllPower, int selfAllCount, int enemyAllPower, int enemyAllCount)
        {
            // Any non-positive target power or camp total gives the full 100. A selfPower of 0 is
            // not caught here and gives 0.
            if (targetPower <= 0 || selfAllPower <= 0 || selfAllCount <= 0 || enemyAllPower <= 0 || enemyAllCount <= 0)
            {
                return 100;
            }
            // Casting to double avoids integer division. Example: 1200 power in a camp of 10
            // totalling 10000 gives 1.2; a target of 1500 in a camp of 5 totalling 6000 gives
            // 1.25; 1.2 / 1.25 * 100 = 96.
            double selfRate = selfPower / ((double)selfAllPower / selfAllCount);
            double targetRate = targetPower / ((double)enemyAllPower / enemyAllCount);
            return Math.Min(100, selfRate / targetRate * 100);
        }

        /// <summary>
        /// True (with a tip) outside the round's fight days, when no side can attack.
        /// </summary>
        public static bool isUnFightTime(bool isShowTips)
        {
            ImmortalArrayTimeDefintion def = GetTimeDef();
            DateTime now = TimeManager.GetServerLocalDateTime();
            // Uses the same round as GetTimeDef, so the preview days before FightStartTime count
            // as out of fight time.
            if (def == null || now < def.FightStartTime || now >= def.FightEndTime)
            {
                if (isShowTips)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("不在战斗期"));
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// True inside the daily fight hours (dailyFightTime: first and last hour); else false,
        /// with a tip.
        /// </summary>
        public static bool CheckFightTime(bool isShowTips)
        {
            uint[] hours = HotProjectDefined.immortalArray_dailyFightTime;
            // Without two configured hours, any time is allowed.
            if (hours == null || hours.Length < 2)
            {
                return true;
            }
            int hour = TimeManager.GetServerLocalDateTime().Hour;
            // The first hour is inclusive and the last exclusive: with {10, 22}, 21:59 passes and
            // 22:00 fails.
            if (hour >= hours[0] && hour < hours[1])
            {
                return true;
            }
            if (isShowTips)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("挑战时间为每日{0}:00-{1}:00"), hours[0], hours[1]));
            }
            return false;
        }

        /// <summary>
        /// Tells where the round stands: sign-up open, or fighting (and whether I take part).
        /// </summary>
        public static void ShowTips()
        {
            ImmortalArrayTimeDefintion def = GetTimeDef();
            if (def == null)
            {
                return;
            }
            DateTime now = TimeManager.GetServerLocalDateTime();
            // A round still in preview before sign-up opens shows no tip.
            if (now < def.signUpStartTime)
            {
                return;
            }
            if (now < def.FightStartTime)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("四象幻境报名已开启"));
            }
            else if (data != null && data.joinState != 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("四象幻境已开战"));
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("四象幻境已开战，本次未报名"));
            }
        }

        /// <summary>
        /// Signs up for area type 1 or 2, or cancels with 0 (c4467).
        /// </summary>
        public static void ReqSignUp(int campType)
        {
            // Type 0 cancels the sign-up.
            SocketConnection.SendAsync("c4467", new SpTable("Type", campType), (result) =>
            {
                if (data != null)
                {
                    // The reply's join state is taken to be campType. Camp, area and mirrors
                    // change only when the reply carries them.
                    data.joinState = campType;
                    data.joinStateTemp = campType;
                    if (result.Data != null)
                    {
                        if (result.Data["Camp"] != null) data.camp = result.Data["Camp"].AsInt();
                        if (result.Data["AreaId"] != null) data.areaId = result.Data["AreaId"].AsUint();
                        if (result.Data["Mirror"] != null) data.mirror = result.Data["Mirror"].ToUintArray();
                    }
                }
                // Fires even when data is null.
                OnReqSignUp?.Invoke(campType);
            });
        }

        public static void ReqSaveFormation(int fightWayType, FightSettingInfo info)
        {
            ReqSaveFormation(new int[] { fightWayType }, info);
        }

        /// <summary>
        /// Saves one formation under each given type (c4466); it is kept in the client's
        /// formations once the server took it.
        /// </summary>
        public static void ReqSaveFormation(int[] fightWayTypes, FightSettingInfo info, Action callBack = null)
        {
            List<FightSettingInfo> formations = new List<FightSettingInfo>();
            for (int i = 0; i < fightWayTypes.Length; i++)
            {
                // The same info object is repeated once per type. SaveFormations stores a separate
                // copy for each type when the reply comes.
                formations.Add(info);
            }
            SaveFormations(fightWayTypes, formations, callBack);
        }

        /// <summary>
        /// Saves the three teams in dataTemp under the given types (c4466).
        /// </summary>
        public static void ReqSave3Formation(int[] fightWayTypes, Action callBack)
        {
            // Copying the list means that adding or removing dataTemp entries after sending does
            // not change which teams are stored.
            SaveFormations(fightWayTypes, new List<FightSettingInfo>(dataTemp), callBack);
        }

        private static void SaveFormations(int[] fightWayTypes, List<FightSettingInfo> infos, Action callBack)
        {
            List<SpObject> formations = new List<SpObject>();
            // Types and formations are paired by index up to the shorter of the two. Null
            // formations are skipped both here and when storing.
            for (int i = 0; i < fightWayTypes.Length && i < infos.Count; i++)
            {
                if (infos[i] != null)
                {
                    formations.Add(ToProto(fightWayTypes[i], infos[i]));
                }
            }
            SocketConnection.SendAsync("c4466", new SpTable("List", new SpList<SpObject>(formations)), (result) =>
            {
                // Formations reach the client's list only in this success callback, not when sent.
                for (int i = 0; i < fightWayTypes.Length && i < infos.Count; i++)
                {
                    if (infos[i] != null)
                    {
                        StoreFormation(Copy(infos[i], fightWayTypes[i]));
                    }
                }
                if (data != null && result.Data != null && result.Data["Mirror"] != null)
                {
                    data.mirror = result.Data["Mirror"].ToUintArray();
                }
                // The saved teams make new mirrors: the cached ones are fetched again.
                if (data != null)
                {
                    data.mirrorData.Clear();
                }
                OnReqSaveFormation?.Invoke();
                callBack?.Invoke();
            });
        }

        private static SpObject ToProto(int fightWayType, FightSettingInfo info)
        {
            List<SpObject> heros = new List<SpObject>();
            for (int i = 0; i < info.list.Count; i++)
            {
                FightPositionInfo pos = info.list[i];
                // A position with uid 0 is an empty slot and is not sent. Heroes send their unitId
                // as UnitId; pets send it as Id.
                if (pos != null && pos.uid != 0)
                {
                    heros.Add(new SpTable("CellIndex", pos.cellIndex, "UnitId", pos.unitId, "Uid", pos.uid));
                }
            }
            List<SpObject> pets = new List<SpObject>();
            for (int i = 0; i < info.petList.Count; i++)
            {
                FightPositionInfo pos = info.petList[i];
                if (pos != null && pos.uid != 0)
                {
                    pets.Add(new SpTable("CellIndex", pos.cellIndex, "Id", pos.unitId, "Uid", pos.uid));
                }
            }
            return new SpTable("Type", fightWayType, "HeroList", new SpList<SpObject>(heros), "PetList", new SpList<SpObject>(pets));
        }

        private static FightSettingInfo Copy(FightSettingInfo info, int fightWayType)
        {
            // A deep copy of every position, so later edits to the source never reach the stored
            // formation. The fightWayType is replaced by the type it is saved under.
            FightSettingInfo copy = new FightSettingInfo { fightWayType = fightWayType, techId = info.techId };
            foreach (FightPositionInfo pos in info.list)
            {
                copy.list.Add(new FightPositionInfo { cellIndex = pos.cellIndex, uid = pos.uid, unitId = pos.unitId, userId = pos.userId });
            }
            foreach (FightPositionInfo pos in info.petList)
            {
                copy.petList.Add(new FightPositionInfo { cellIndex = pos.cellIndex, uid = pos.uid, unitId = pos.unitId, userId = pos.userId });
            }
            return copy;
        }

        /// <summary>
        /// Puts a saved formation into the client's formation list without sending it again
        /// (HotFormationHandler reaches the list the same way).
        /// </summary>
        private static void StoreFormation(FightSettingInfo info)
        {
            // Reads the handler's private _formations field by name. When it cannot be read as a
            // list, nothing is stored.
            List<FightSettingInfo> formations = ClassPrivateTool.GetPrivateField(FightManager.formationHandler, "_formations") as List<FightSettingInfo>;
            if (formations == null)
            {
                return;
            }
            // Any earlier formation of the same type is replaced, so each type appears only once.
            formations.RemoveAll(p => p.fightWayType == info.fightWayType);
            formations.Add(info);
        }

        /// <summary>
        /// The players of one camp in one area (c4465).
        /// </summary>
        public static void ReqAreaInfo(int camp, int type, uint areaId)
        {
            SocketConnection.SendAsync("c4465", new SpTable("Camp", camp, "Type", type, "AreaId", areaId), (result) =>
            {
                if (data == null)
                {
                    return;
                }
                // The whole player list of this camp and area is replaced by the reply's list.
                ImmortalArrayAreaSubData subData = GetOrCreateSubData(camp, type, areaId);
                subData.players.Clear();
                SpObject sp = result.Data;
                if (sp != null)
                {
                    if (sp["List"] != null)
                    {
                        foreach (SpObject item in sp["List"].ToSpObjectArray())
                        {
                            subData.players.Add(ToPlayerData(item, camp, type, areaId));
                        }
                    }
                    // The camp's totals arrive in the same reply and are written into its member
                    // data.
                    ReadCampAll(sp, GetCampAllMemberData(camp, type));
                    if (sp["Score1"] != null) data.score1 = sp["Score1"].AsLong();
                    if (sp["Score2"] != null) data.score2 = sp["Score2"].AsLong();
                }
                // Stamped even when the reply carried no data.
                subData.PlayerCacheTime = TimeManager.GetServerLocalDateTime();
                OnReqAreaInfo?.Invoke(camp, type, areaId);
            });
        }

        private static void ReadCampAll(SpObject sp, ImmortalArrayCampAllMemberData campAll)
        {
            // Totals absent from the reply keep their previous values.
            if (sp["AllCount"] != null) campAll.allCount = sp["AllCount"].AsInt();
            if (sp["DieCount"] != null) campAll.dieCount = sp["DieCount"].AsInt();
            if (sp["AllPower"] != null) campAll.allPower = sp["AllPower"].AsInt();
        }

        private static ImmortalArrayPlayerData ToPlayerData(SpObject sp, int camp, int type, uint areaId)
        {
            ImmortalArrayPlayerData player = new ImmortalArrayPlayerData();
            player.camp = camp;
            player.type = type;
            player.areaId = areaId;
            // Each player carries the time it was fetched.
            player.cacheTime = TimeManager.GetServerLocalDateTime();
            player.showPlayer = ToPlayerInfo(sp);
            player.roleId = player.showPlayer.roleId;
            if (sp["FightPower"] != null) player.fightPower = sp["FightPower"].AsLong();
            if (sp["GetScore"] != null) player.GetScore = sp["GetScore"].AsLong();
            if (sp["MirrorId"] != null) player.mirrorId = sp["MirrorId"].ToUintArray();
            return player;
        }

        private static ImmortalPlayerInfo ToPlayerInfo(SpObject sp)
        {
            ImmortalPlayerInfo info = new ImmortalPlayerInfo();
            if (sp == null)
            {
                return info;
            }
            if (sp["UserId"] != null) info.roleId = sp["UserId"].AsUint();
            if (sp["Nickname"] != null) info.nickName = sp["Nickname"].AsString();
            info.headImgId = sp["HeadImgId"] != null ? sp["HeadImgId"].AsUint() : 0;
            // A missing or zero head image falls back to the project default, and the border below
            // does the same.
            if (info.headImgId == 0) info.headImgId = ProjectDefined.GetInstance().headImgId;
            info.boradId = sp["HeadBorder"] != null ? sp["HeadBorder"].AsUint() : 0;
            if (info.boradId == 0) info.boradId = ProjectDefined.GetInstance().headBorderId;
            if (sp["TitleId"] != null) info.tittleId = sp["TitleId"].AsUint();
            if (sp["HonorId"] != null) info.honorId = sp["HonorId"].AsUint();
            return info;
        }

        /// <summary>
        /// The fight log of one camp in one area, or of the camp's boss fights with area 0
        /// (c4469).
        /// </summary>
        public static void ReqFightLog(int type, int camp, uint areaId, Action callBack)
        {
            SocketConnection.SendAsync("c4469", new SpTable("Type", type, "Camp", camp, "AreaId", areaId), (result) =>
            {
                if (data == null)
                {
                    return;
                }
                List<ImmortalArrayFightLog> logs = new List<ImmortalArrayFightLog>();
                SpObject sp = result.Data;
                if (sp != null && sp["List"] != null)
                {
                    foreach (SpObject item in sp["List"].ToSpObjectArray())
                    {
                        logs.Add(ToFightLog(item));
                    }
                }
                DateTime now = TimeManager.GetServerLocalDateTime();
                // Area 0 holds the camp's boss log together with its camp totals; any other area
                // holds that area's log.
                if (areaId == 0)
                {
                    ImmortalArrayCampAllMemberData campAll = GetCampAllMemberData(camp, type);
                    campAll.fightLog = logs;
                    campAll._cacheTime = now;
                    if (sp != null)
                    {
                        ReadCampAll(sp, campAll);
                    }
                }
                else
                {
                    ImmortalArrayAreaSubData subData = GetOrCreateSubData(camp, type, areaId);
                    subData.fightLog = logs;
                    subData.fightLogCacheTime = now;
                }
                callBack?.Invoke();
            });
        }

        private static ImmortalArrayFightLog ToFightLog(SpObject sp)
        {
            ImmortalArrayFightLog log = new ImmortalArrayFightLog();
            if (sp["Time"] != null) log.time = TimeUtil.ToServerLocalDateTime(sp["Time"].AsLong());
            if (sp["Attacker"] != null) log.attacker = ToPlayerInfo(sp["Attacker"]);
            if (sp["Target"] != null) log.target = ToPlayerInfo(sp["Target"]);
            if (sp["RoleId"] != null) log.roleId = sp["RoleId"].AsUint();
            if (sp["IsWin"] != null) log.isWin = sp["IsWin"].AsBoolean();
            if (sp["CampScore"] != null) log.campScore = sp["CampScore"].AsLong();
            if (sp["Damage"] != null) log.damage = sp["Damage"].AsLong();
            if (sp["Vcr"] != null) log.vcr = sp["Vcr"].ToUintArray();
            if (sp["IsBoss"] != null) log.isBoss = sp["IsBoss"].AsBoolean();
            if (sp["Camp"] != null) log.camp = sp["Camp"].AsUint();
            if (sp["Type"] != null) log.type = sp["Type"].AsUint();
            return log;
        }

        /// <summary>
        /// Attacks a player, or the camp's boss when the target's role id is 0 (c4468). A
        /// skipped fight shows its result at once; else the fight is watched.
        /// </summary>
        public static void ReqEnterFight(int fightWayType, uint[] mirrors, ImmortalArrayPlayerData target, bool isSkip)
        {
            // The request always names the target's area, camp and area type, even for a boss
            // target with role id 0.
            SpTable table = new SpTable("Type", fightWayType, "RoleId", target.roleId, "AreaId", target.areaId, "Camp", target.camp, "AreaType", target.type, "IsSkip", isSkip);
            if (mirrors != null)
            {
                // MirrorId is sent only when mirrors are given.
                table.Insert("MirrorId", new SpList<uint>(mirrors));
            }
            SocketConnection.SendAsync("c4468", table, (result) =>
            {
                bool isWin = false;
                long score = 0;
                if (result.Data != null)
                {
                    if (result.Data["IsWin"] != null) isWin = result.Data["IsWin"].AsBoolean();
                    if (result.Data["Score"] != null) score = result.Data["Score"].AsLong();
                }
                if (data != null)
                {
                    // The fight's score is added to both the total and the day score; the day
                    // score is cleared again at the zero-hour reset.
                    data.score += score;
                    data.dayScore += score;
                }
                resultTemp = new BattleResultInfo();
                resultTemp.isWin = isWin;
                resultTemp.isSkipFight = isSkip;
                resultTemp.sceneType = (byte)fightWayType;
                resultTemp.emptyHotObject = new Dictionary<string, object>();
                resultTemp.emptyHotObject["target"] = target.roleId;
                resultTemp.myInfo = new ArenaRecordInfo()
                {
                    nickName = UserManager.nickname,
                    headImgId = UserManager.HeadImgId,
                    headBorder = UserManager.HeadBorderId,
                    headPath = UserManager.headPath,
                    offsetScore = score > int.MaxValue ? int.MaxValue : (int)score
                };
                // Set before the result panel or the watched fight opens.
                HotFightBaseDecode.fightWayType = fightWayType;
                if (isSkip)
                {
                    // A skipped fight removes the watched fight and opens the result panel with
                    // resultTemp straight away.
                    FightManager.RemoveLookFight();
                    UIManager.ShowModule("AdventureResultPanel", resultTemp, string.Empty, 1);
                }
                else
                {
                    SceneFightInfo info = new SceneFightInfo();
                    info.fightWayType = fightWayType;
                    if (FightManager.tempFightParam != null)
                    {
                        // The scene comes from tempFightParam when one is set; otherwise the scene
                        // info is left without one.
                        info.sceneDef = FightManager.tempFightParam.sceneDef;
                    }
                    FightManager.LookFight(info);
                }
                OnReqEnterFight?.Invoke(target.roleId, isSkip);
            }, (result) =>
            {
                // The target fell before the attack reached it.
                OnReqEnterFightDiedError?.Invoke(target.roleId);
            });
        }

        /// <summary>
        /// Backs a camp with an amount of currency (c4471).
        /// </summary>
        public static void ReqSupport(int camp, int supportNum)
        {
            SocketConnection.SendAsync("c4471", new SpTable("Camp", camp, "SupportGear", supportNum), (result) =>
            {
                if (data != null)
                {
                    // The local log and totals are updated from the request itself, without
                    // fetching them again.
                    if (data.supportLogs == null)
                    {
                        data.supportLogs = new List<ImmortalArraySupportLog>();
                    }
                    data.supportLogs.Add(new ImmortalArraySupportLog { camp = camp, supportGear = supportNum, time = TimeManager.GetServerLocalDateTime() });
                    if (data.supportInfo == null)
                    {
                        data.supportInfo = new ImmortalArraySupportInfo { cacheTime = TimeManager.GetServerLocalDateTime() };
                    }
                    // Any camp other than 1 adds to number2.
                    if (camp == 1)
                    {
                        data.supportInfo.number1 += supportNum;
                    }
                    else
                    {
                        data.supportInfo.number2 += supportNum;
                    }
                }
                OnReqSupport?.Invoke(camp, supportNum);
            });
        }

        /// <summary>
        /// My own support log (c4470).
        /// </summary>
        public static void ReqSupportSelfInfo()
        {
            SocketConnection.SendAsync("c4470", null, (result) =>
            {
                if (data != null)
                {
                    List<ImmortalArraySupportLog> logs = new List<ImmortalArraySupportLog>();
                    // The reply is read as an array of log entries, skipping null ones. The list
                    // then replaces the old one whole.
                    SpObject[] objs = result.Data != null ? result.Data.ToArray() : null;
                    if (objs != null)
                    {
                        foreach (SpObject item in objs)
                        {
                            if (item == null)
                            {
                                continue;
                            }
                            ImmortalArraySupportLog log = new ImmortalArraySupportLog();
                            if (item["Camp"] != null) log.camp = item["Camp"].AsInt();
                            if (item["SupportGear"] != null) log.supportGear = item["SupportGear"].AsInt();
                            if (item["Time"] != null) log.time = TimeUtil.ToServerLocalDateTime(item["Time"].AsLong());
                            logs.Add(log);
                        }
                    }
                    data.supportLogs = logs;
                }
                OnReqSupportInfo?.Invoke();
            });
        }

        /// <summary>
        /// Both camps' support totals (c4472).
        /// </summary>
        public static void ReqAllSupportInfo()
        {
            SocketConnection.SendAsync("c4472", null, (result) =>
            {
                if (data != null)
                {
                    // A new object replaces the old totals, and a number missing from the reply
                    // stays 0.
                    ImmortalArraySupportInfo info = new ImmortalArraySupportInfo();
                    info.cacheTime = TimeManager.GetServerLocalDateTime();
                    if (result.Data != null)
                    {
                        if (result.Data["Number1"] != null) info.number1 = result.Data["Number1"].AsLong();
                        if (result.Data["Number2"] != null) info.number2 = result.Data["Number2"].AsLong();
                    }
                    data.supportInfo = info;
                }
                OnReqAllSupportInfo?.Invoke();
            });
        }
    }
}
