/*
 * Keeps the client-side state for a stage-by-stage challenge mode in which the player fights with
 * owned and borrowed heroes and buys, sets and breaks cards. ReqInitData asks the server for the
 * mode's state, parses the reply into a new NewMysteryAppendData plus a few static fields, and
 * then raises OnInitInfoBack. Each other request (fight, stop, set/break/refresh/get card, ban
 * hero, claim award) sends one message and changes local state only in its reply callback, then
 * raises the matching event. Borrowed heroes have no player uid, so they are given uid = unit id +
 * addHeroUidOffset and kept in addHeroTemp and addheroStateDic, while owned heroes keep their own
 * uid and use heroStateDic. After a fight or a stop, a reload records before/after snapshots in
 * newMysteryAppendViewController.fightEndData for the result screen, and every reload restores the
 * saved formation through ReadFightSetting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.Utils;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Net;
using Dalnoro.App.Fight;
using Dalnoro.App.Scene;
using Dalnoro.App.Property;
using Dalnoro.App.Duplicate;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App
{
    //神秘幽径Mod新增
    public static class NewMysteryAppendManager
    {
        public static string PointName = "卡片点数";
        public static uint maxSetCardNum = 3;
        /// <summary>
        /// Splits the uid space: every check `uid &gt; addHeroUidOffset` takes the borrowed-hero
        /// branch, and a borrowed hero's uid is its unit id plus this value, e.g. unit 42 becomes
        /// 100000042. An owned hero uid above this value would also be treated as borrowed.
        /// </summary>
        public static uint addHeroUidOffset = 100000000;
  
        /// <summary>
        /// Request kinds passed to ReqInitData and forwarded to OnInitInfoBack; any value other
        /// than Init makes ReqInitData record start and end snapshots for the result screen.
        /// </summary>
        public static class InitType
        {
            public const uint Init = 1;
            public const uint fightEnd = 2;
            public const uint Stop = 3;
        }

        

        //幽径的数据
        public static NewMysteryAppendData _data;
        /// <summary>
        /// Stays null until the first init reply and after Clear; GetLevelIsPassNow, GetLevelIsCur,
        /// GetMonster and GetCardByUid read it without a null check and would throw then.
        /// </summary>
        public static NewMysteryAppendData Data
        {
            get{return _data;}
        }

        //是否拿到光照奖励
        public static bool isHistoryAward
        {
            // True whenever the last init reply carried at least one history id, whether or not
            // getedHistory says the reward was already claimed.
            get
            {
                if(historyIds != null && historyIds.Length > 0)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Replaced on every init reply and set to null when the reply lacks the field; ReqGet
        /// sends nothing while it is null or empty.
        /// </summary>
        public static uint[] historyIds;//历史光照奖励
        /// <summary>
        /// Taken from the init reply (false when absent) and set to true by ReqGet's reply
        /// callback.
        /// </summary>
        public static bool getedHistory;//历史光照是否领取过

        //因为没有打败的敌人不会下发信息所以必须自己创建一个
        public static Dictionary<uint, HeroInfo> addHeroTemp = new Dictionary<uint, HeroInfo>();

        //主要用于结算界面
        public static NewMysteryAppendViewController newMysteryAppendViewController = new NewMysteryAppendViewController();
        /// <summary>
        /// Rebuilt in each EnterFight reply and handed to the result panel on the skip-fight path.
        /// </summary>
        public static BattleResultInfo battleResultInfo;
        
        //监听器;
        public static Action<uint> OnInitInfoBack;
        /// <summary>
        /// OnInitInfoBack gets the InitType of the request so a listener can tell a first load from
        /// a reload after a fight or stop; OnGetCard gets the bought card's uid; the rest carry no
        /// data and each fires only after its reply has been applied.
        /// </summary>
        public static Action OnFightOver;
        public static Action OnSetCard;
        public static Action OnBreakCard;
        public static Action OnRefreshCard;
        public static Action<uint> OnGetCard;
        public static Action OnBanHero;
        public static Action OnGetAward;
        /// <summary>
        /// Resets the static state; event subscriptions are left in place. Init calls this before
        /// adding OnTimeReset, so the remove here pairs with that add on every re-init, including
        /// the one OnTimeReset itself starts. A fresh view controller drops any recorded
        /// fightEndData.
        /// </summary>
        public static void Clear()
        {          
            getedHistory = false;
            historyIds = null;
            _data = null;
            addHeroTemp.Clear();

            TimeManager.RemoveTimeResetListener(OnTimeReset);

            newMysteryAppendViewController = new NewMysteryAppendViewController();

        }

        /// <summary>
        /// The mode counts as open when the player holds at least one open item, or when the hero
        /// path box node exists, is passed and the path layer is 3; in any other case Init sends no
        /// request and Data stays null.
        /// </summary>
        public static bool HeroPathPVEVerify()
        {
            //检查神秘幽径刷新道具数量
            if (ItemManager.GetItemCount(HotProjectDefined.mysteryPathOpenItem) > 0)
            {
                return true;
            }

            //检查英雄试炼盒子格子是否开启
            if (HeroPathPVEManager.GetBoxNode() != null && HeroPathPVEManager.GetBoxNode().isPassed && HeroPathPVEManager.layer == 3)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Linear search of the owned cards by uid; returns null when no card matches.
        /// </summary>
        public static NewMysteryCardInfo GetCardByUid(uint uid)
        {
            return Data.selfCards.Find((NewMysteryCardInfo p)=>{return p.uid == uid;});
        }
        //初始化
        public static void Init()
        {
            // Clearing first means a re-init never mixes old state with the new reply, even if the
            // old request's reply is still pending.
            Clear();

            // When the check below fails, Data stays null, so CanSettingCard returns false and the
            // null-guarded request methods do nothing.
            TimeManager.AddTimeResetListener(OnTimeReset);
            if (HeroPathPVEVerify())
            {
                ReqInitData();
            }
        }
        /// <summary>
        /// Only the Zero reset type reloads the mode; other reset types are ignored.
        /// </summary>
        private static void OnTimeReset(TimeResetType obj)
        {
            if (TimeResetType.Zero == obj)
            {
                Init();
            }
        }
        //获取总战力
        public static long GetAllFightPower(List<HeroInfo> list)
        {
            // Sums fightPower over the list, with the first formation pet's uid written into each
            // hero's passHotData "Pet" key while the power is read; a null or empty list gives 0,
            // and with no pet the uid written is 0.
            long n = 0;
            uint petUid = 0;
            FightSettingInfo fightSetting = HotFightSettingHandler.NewMysteryAppend;
            if (list == null || list.Count == 0)
            {
                return 0;
            }
            if(fightSetting != null && fightSetting.petList.Count > 0)
            {
                petUid = fightSetting.petList[0].uid;
            }

            if (petUid != 0)
            {
                PetNewManager.GetPetInfoByUid(petUid);
            }

            for (int i = 0; i < list.Count; i++)
            {
                // Borrowed heroes come from GetAddHeroInfo, whose result is used without a null
                // check, so each such uid here must be cached or have a hero definition.
                if (list[i].uid > addHeroUidOffset)
                {
                    HeroInfo heroInfo = GetAddHeroInfo(list[i].uid);

                    heroInfo.passHotData["Pet"] = petUid.ToString();
                    // An exception while reading fightPower only drops that hero's contribution;
                    // the Pet key is still set back afterwards.
                    try
                    {
                        n += heroInfo.fightPower;
                    }
                    catch (Exception)
                    {

                    }
                    // Leaves the key at the no-pet value "0" rather than at the formation pet's
                    // uid.
                    heroInfo.passHotData["Pet"] = 0.ToString();
                }
                else
                {
                    // Owned heroes that HeroManager cannot find add nothing to the total.
                    HeroInfo temp = HeroManager.GetInfoByUid(list[i].uid);
                    if (temp != null)
                    {
                        temp.passHotData["Pet"] = petUid.ToString();
                        try
                        {
                            n += temp.fightPower;
                        }
                        catch (Exception)
                        {

                        }
                        temp.passHotData["Pet"] = 0.ToString();
                    }

                }
            }
            return n;

        }
        /// <summary>
        /// Returns the cached borrowed hero, or builds one from the hero definition: unit id = uid
        /// - offset, with rank and level from the definition, e.g. 100000042 gives unit 42. Returns
        /// null for uids at or below the offset and for unit ids with no definition; such nulls are
        /// not cached, so the lookup repeats on each call. Heroes built here get no equipment,
        /// unlike those from ProtoAddHeros.
        /// </summary>
        public static HeroInfo GetAddHeroInfo(uint uid)
        {
            if (uid > addHeroUidOffset)
            {
                HeroInfo info;
                if (addHeroTemp.TryGetValue(uid, out info))
                {
                    return info;
                }

                HeroInfo herInfo = new HeroInfo();
                uint heroId = uid - addHeroUidOffset;
                NewMysteryAppendHeroDefintion herolDef = NewMysteryAppendDefined.GetInstance().GetHeroDef(heroId);
                if (herolDef == null)
                {
                    return null;
                }
                herInfo.uid = uid;
                herInfo.unitId = heroId;
                herInfo.rank = (byte)herolDef.rank;
                herInfo.level = herolDef.level;
                addHeroTemp.Add(uid, herInfo);
                return herInfo;
            }
            return null;
        }

        #region 数据管理相关

        //是否设置成功
        public static bool CanSettingCard(bool showTips = false)
        {
            // Cards may change only before the round starts: false with no Data, once any level of
            // the stage is passed (hasStart) or when everything is cleared; the tip is shown only
            // in the last two cases.
            if (Data != null)
            {
                if (Data.hasStart || Data.isClear)
                {
                    if (showTips)
                    {
                        UIManager.ShowFloatTips("本轮已经开始无法修改卡牌", 1f);
                    }
                    return false;
                }
                return true;
            }
            return false;

        }
        //放弃挑战
        public static void Stop(Action callBack)
        {
            // Does nothing when no data is loaded. In the reply, reset() runs before
            // ReqInitData(Stop), so the start snapshot for the result screen is taken from the
            // reset data, not from the state before stopping.
            if (_data != null)
            {
                Action<SpRpcResult> netBack = (SpRpcResult result)=>
                {
                    _data.reset();
                    
                    // The returned buff id is kept only when the reply carries it; otherwise
                    // _buffId stays as reset() left it.
                    if(result.Data[Field.Buff] != null)
                    {
                        _data._buffId = result.Data[Field.Buff].AsUint();
                    }
                    
                    if (callBack != null)
                        callBack();

                    ReqInitData(InitType.Stop);
                };

                SocketConnection.SendAsyncDiscRetry("c4427",
                    null,
                    netBack, null);
            }

        }
        //获取关卡数据
        public static bool GetLevelIsPassNow(uint id, uint levelId)
        {
            //通关了直接true
            if (Data.isClear)
            {
                return true;
            }
            //小于当前光照直接true
            if (Data.Id > id)
            {
                return true;
            }

            // For the current stage, the flag on the level entry with that level id decides; a
            // later stage or a level id not in the list gives false. E.g. with Data.Id 3: stage 2
            // is passed, stage 4 is not.
            if (Data.Id == id)
            {
                NewMysteryAppendLevel info = Data.levelList.Find((NewMysteryAppendLevel p) => { return p.level == levelId; });
                if (info != null)
                {
                    return info.isPass;
                }
            }
            return false;
        }
        //获取关卡数据
        public static bool GetLevelIsCur(uint id, uint levelId)
        {
            // Works like GetLevelIsPassNow but reports the current level: a cleared run or an
            // earlier stage has none, and within the current stage the isCur flag set by the last
            // init reply decides.
            if (Data.isClear)
            {
                return false;
            }
            if (Data.Id > id)
            {
                return false;
            }

            if (Data.Id == id)
            {
                NewMysteryAppendLevel info = Data.levelList.Find((NewMysteryAppendLevel p) => { return p.level == levelId; });
                if (info != null)
                {
                    return info.isCur;
                }
            }
            return false;
        }


        //初始化
        public static void ReqInitData(uint reqType = InitType.Init)
        {
            // For a reload after a fight or stop, the pre-request state is copied first: stage id,
            // passed level ids, buff and the definition ids of the set cards. Data must be
            // non-null here; Stop checks it, and EnterFight returns before sending when Data is
            // null because IsAliveHero then rejects every hero.
            if (reqType != InitType.Init)
            {
                FightEndDataTemp fightEndData = new FightEndDataTemp();
                // The controller keeps this instance, and the reply callback fills the end fields
                // into the same object.
                newMysteryAppendViewController.fightEndData = fightEndData;

                fightEndData.startId = Data.Id;
                foreach (NewMysteryAppendLevel level in Data.levelList)
                {
                    if (level.isPass)
                    {
                        fightEndData.startLevel.Add(level.level);
                    }
                }
                fightEndData.startBuff = Data._buffId;
                fightEndData.startCard = new List<uint>();
                // Set card uids are turned into card definition ids; uids no longer in selfCards
                // are left out.
                foreach (uint uid in Data.Cards)
                {
                    NewMysteryCardInfo info = GetCardByUid(uid);
                    if (info != null)
                    {
                        fightEndData.startCard.Add(info.id);
                    }
                }
            }

            Action<SpRpcResult> netBack = (SpRpcResult result) =>
             {
                 // The reply is logged only when running in the Windows editor.
                 if (Application.platform == RuntimePlatform.WindowsEditor)
                 {
                     LogUtil.TransformNetMesage(result.Data, "神秘幽径扩展初始化");
                 }

                 // Each reply builds a new data object, so nothing from the previous Data
                 // survives; historyIds, getedHistory and addHeroTemp live outside it and are
                 // handled separately below.
                 _data = new NewMysteryAppendData();

              
                 _data.reset();

                 if (result.Data[Field.Buff] != null)
                 {
                     _data._buffId = result.Data[Field.Buff].AsUint();
                 }

                 if (result.Data[Field.Id] != null)
                 {
                     _data.Id = result.Data[Field.Id].AsUint();

                 }

                 // A stage id past the last defined stage means every stage is done: the id is
                 // clamped to the last one and isClear is set. E.g. last id 10, reply 11: Id
                 // becomes 10 and isClear is true.
                 if (_data.Id > NewMysteryAppendDefined.GetInstance().GetMaxDef().id)
                 {
                     _data.Id = NewMysteryAppendDefined.GetInstance().GetMaxDef().id;
                     _data.isClear = true;
                 }

                

                 // The level list is rebuilt in definition order from the current stage's level
                 // ids, so GetDef must return a definition for Data.Id; on a cleared run every
                 // level starts as passed.
                 _data.levelList.Clear();
                 uint[] idList = NewMysteryAppendDefined.GetInstance().GetDef(_data.Id).levelId;
                 for (int i = 0; i < idList.Length; i++)
                 {
                     NewMysteryAppendLevel _level = new NewMysteryAppendLevel();
                     _data.levelList.Add(_level);
                     _level.isPass = false;
                     if (_data.isClear)
                     {
                         _level.isPass = true;
                     }
                     _level.level = idList[i];
                 }

                 // Each id in the passed list marks its level passed and the run started. The
                 // current level is then picked by position, not by id: with k passed ids,
                 // levelList[k] becomes current, which is the next unplayed level only when the
                 // passed ids are the first k in definition order. E.g. 4 levels and passed [a, b]
                 // make levelList[2] current; all 4 passed leave none current; an empty array
                 // makes levelList[0] current and leaves hasStart false.
                 if (result.Data[Field.LevelId] != null)
                 {
                     uint[] levelId = result.Data[Field.LevelId].ToUintArray();
                     if (levelId != null)
                     {
                         int index = 0;
                         foreach (var item in levelId)
                         {
                             NewMysteryAppendLevel level = _data.levelList.Find((NewMysteryAppendLevel p) => { return p.level == item; });
                             if (level != null)
                             {
                                 level.isPass = true;
                             }
                             _data.hasStart = true;
                             index++;
                         }
                         if (_data.levelList.Count > index )
                         {
                             _data.levelList[index].isCur = true;
                         }
                     }
                 }
                 else if(!_data.isClear)
                 {
                     // Indexes levelList[0], so an uncleared stage definition must list at least
                     // one level.
                     _data.levelList[0].isCur = true; 
                 }

                 // The end snapshot is taken after the levels are rebuilt, so it reflects the
                 // reply.
                 if (reqType != InitType.Init)
                 {
                     newMysteryAppendViewController.fightEndData.endId = Data.Id;
                     foreach (NewMysteryAppendLevel level in Data.levelList)
                     {
                         if (level.isPass)
                         {
                             newMysteryAppendViewController.fightEndData.endLevel.Add(level.level);
                         }
                     }
                 }
                 // Point and hasBanHero keep their reset() defaults when the reply lacks them.
                 if (result.Data[Field.Point] != null)
                 {
                     _data.Point = result.Data[Field.Point].AsUint();
                 }
                 if (result.Data[Field.IsBanHero] != null)
                 {
                     _data.hasBanHero = result.Data[Field.IsBanHero].AsBoolean();
                 }

                 // Each entry is read as an SpObject and converted with AsUint before being added
                 // to GetId.
                 if (result.Data[Field.GetId] != null)
                 {
                     SpObject[] heroList = result.Data[Field.GetId].ToSpObjectArray();
                     if (heroList != null)
                     {
                         foreach (var item in heroList)
                         {
                             _data.GetId.Add(item.AsUint());
                         }
                     }
                 }
                 // Hero states and enemy states are added with Dictionary.Add into the new _data,
                 // so a repeated uid or position in one reply throws.
                 if (result.Data[Field.MyHpList] != null)
                 {
                     ProtoMyHeros(result.Data[Field.MyHpList], _data);
                 }

                 if (result.Data[Field.EnemyList] != null)
                 {
                     ProtoEnemys(result.Data[Field.EnemyList], _data);
                 }

                 // ProtoAddHeros also rebuilds addHeroTemp; when the reply has no hero list, the
                 // cache from before stays.
                 if (result.Data[Field.HeroList] != null)
                 {
                     ProtoAddHeros(result.Data[Field.HeroList], _data);
                 }

                 // The shop and owned cards are parsed before the set cards, so that GetCardByUid
                 // can find owned cards below and mark them isSet.
                 if (result.Data[Field.CardList] != null)   //商店
                 {
                     ProtoCard(result.Data[Field.CardList], _data.cardShop);

                 }

                 if (result.Data[Field.SelfCardList] != null)   //自己持有
                 {
                     ProtoCard(result.Data[Field.SelfCardList], _data.selfCards);
                 }

                 // endCard is replaced only when the reply carries Cards; otherwise it stays as
                 // FightEndDataTemp set it up. Set uids not found among owned cards are still kept
                 // in Cards but get no isSet flag.
                 if (result.Data[Field.Cards] != null)   //设置的卡
                 {
                     SpObject[] cardList = result.Data[Field.Cards].ToSpObjectArray();
                     if (reqType != InitType.Init)
                     {
                         newMysteryAppendViewController.fightEndData.endCard = new List<uint>();
                     }
                     if (cardList != null)
                     {
                         foreach (var cardInfo in cardList)
                         {
                             uint uid = cardInfo.AsUint();

                             _data.Cards.Add(uid);
                             NewMysteryCardInfo info = GetCardByUid(uid);
                             if (info != null)
                             {
                                 info.isSet = true;
                                 if (reqType != InitType.Init)
                                 {
                                     newMysteryAppendViewController.fightEndData.endCard.Add(info.id);
                                 }

                             }

                         }
                     }
                 }

                 // Fight hero uids are appended to the fresh list of the new data object.
                 if (result.Data[Field.FightHero] != null)
                 {
                     uint[] vs = result.Data[Field.FightHero].ToUintArray();
                     if (vs != null)
                     {
                         foreach (uint item in vs)
                         {
                             Data.fightHero.Add(item);
                         }
                     }
                 }

                 // Unlike the Data fields, which start from reset() defaults, the history fields
                 // are explicitly cleared when the reply lacks them, because they are static and
                 // would otherwise keep old values.
                 if (result.Data[Field.HistoryId] != null)
                 {
                     historyIds = result.Data[Field.HistoryId].ToUintArray();
                 }
                 else
                 {
                     historyIds = null;
                 }

                 if (result.Data[Field.HistoryGet] != null)
                 {
                     getedHistory = result.Data[Field.HistoryGet].AsBoolean();
                 }
                 else
                 {
                     getedHistory = false;
                 }

                 // The formation is restored only after the hero states are in place because
                 // ReadFightSetting filters heroes with IsAliveHero; listeners are told last so
                 // they see the complete state.
                 ReadFightSetting();


                 DispatchInitInfoBack(reqType);
             };

            // The request has no body; all state changes happen in the callback above.
            SocketConnection.SendAsyncDiscRetry("c4419",
                    null,
                        netBack, null);
        }

        /// <summary>
        /// Replaces the list contents with the cards from a reply array; fields missing from an
        /// entry keep their NewMysteryCardInfo defaults, and isSet is left for the Cards step in
        /// ReqInitData. When the value yields no array the list ends up empty.
        /// </summary>
        static void ProtoCard(SpObject Data, List<NewMysteryCardInfo> cardList)
        {
            cardList.Clear();
            SpObject[] vs = Data.ToSpObjectArray();
            if (vs != null)
            {

                for (int i = 0; i < vs.Length; i++)
                {
                    SpObject item = vs[i];
                    NewMysteryCardInfo info = new NewMysteryCardInfo();
                    if (item[Field.Uid] != null)
                    {
                        info.uid = item[Field.Uid].AsUint();
                    }
                    if (item[Field.Id] != null)
                    {
                        info.id = item[Field.Id].AsUint();
                    }
                    if (item[Field.IsGot] != null)
                    {
                        info.hasGet = item[Field.IsGot].AsBoolean();
                    }
                    cardList.Add(info);

                }
            }

        }
        //保存阵型
        public static void SaveFightSetting()
        {
            // Stores the formation as a table under "h" keyed by cell index, each value holding
            // "i" with a hero uid or "p" with a pet uid; empty slots are skipped. Pets are written
            // after heroes into the same table, so a pet at a hero's cell index replaces that
            // hero's entry. With no formation an empty "h" table is saved.
            Hashtable root = new Hashtable();
            Hashtable hTable = new Hashtable();
            root["h"] = hTable;
            if (HotFightSettingHandler.NewMysteryAppend != null)
            {
                for (int j = 0; j < HotFightSettingHandler.NewMysteryAppend.list.Count; j++)
                {
                    FightPositionInfo info = HotFightSettingHandler.NewMysteryAppend.list[j];
                    if (info.uid != 0)
                    {
                        Hashtable table = new Hashtable();
                        table["i"] = info.uid;
                        hTable[info.cellIndex] = table;
                    }
                }

                for (int i = 0; i < HotFightSettingHandler.NewMysteryAppend.petList.Count; i++)
                {
                    FightPositionInfo petInfo = HotFightSettingHandler.NewMysteryAppend.petList[i];
                    if (petInfo.uid != 0)
                    {
                        Hashtable table = new Hashtable();
                        table["p"] = petInfo.uid;
                        hTable[petInfo.cellIndex] = table;
                    }
                }
            }
            HotfixPlayerPrefsUtil.SetNewMysteryAppendJson(JsonUtil.jsonEncode(root));
        }

        /// <summary>
        /// Restores the saved formation: hero entries are kept only when non-zero and IsAliveHero
        /// passes, so fallen or banned heroes drop out, while pet entries need only a non-zero uid.
        /// Any exception, such as malformed JSON, discards the whole restore because the setter
        /// runs inside the try. A root without "h" sets an empty formation; no saved JSON leaves
        /// the current formation untouched.
        /// </summary>
        public static void ReadFightSetting()
        {
            string json = HotfixPlayerPrefsUtil.GetNewMysteryAppendJson();
            if (!string.IsNullOrEmpty(json))
            {
                FightSettingInfo formation = new FightSettingInfo();
                formation.list = new List<FightPositionInfo>();
                try
                {
                    Hashtable root = JsonUtil.jsonDecode(json) as Hashtable;
                    if (root.ContainsKey("h"))
                    {
                        foreach (DictionaryEntry item in root["h"] as Hashtable)
                        {
                            int cellIndex = Convert.ToInt32(item.Key);
                            Hashtable detail = item.Value as Hashtable;
                            if (detail.ContainsKey("i"))
                            {
                                uint uid = Convert.ToUInt32(detail["i"]);

                                if (IsAliveHero(uid) && uid != 0)
                                {
                                    FightPositionInfo info = new FightPositionInfo();
                                    info.uid = uid;
                                    if (uid > addHeroUidOffset)
                                    {
                                        info.unitId = uid - addHeroUidOffset;
                                    }
                                    else
                                    {
                                        // IsAliveHero returned true for this uid only if
                                        // HeroManager found the hero, so this lookup is not null
                                        // here.
                                        info.unitId = HeroManager.GetInfoByUid(uid).unitId;
                                    }

                                    info.cellIndex = cellIndex;

                                    formation.list.Add(info);
                                }
                            }
                            else if (detail.ContainsKey("p"))
                            {
                                uint uid = Convert.ToUInt32(detail["p"]);
                                if (uid != 0 )
                                {
                                    FightPositionInfo info = new FightPositionInfo();
                                    info.uid = uid ;
                                    info.cellIndex = cellIndex;
                                    formation.petList.Add(info);
                                }
                            }
                        }
                    }
                    HotFightSettingHandler.SetNewMysteryApeendInfo(formation);
                }
                catch (Exception)
                {
                }
            }
        }

        //进入战斗
        public static void EnterFight(bool isSkipFight ,bool showTips = false)
        {
            #region 前端战斗判定
            //开启战斗日志
            FightManager.AddLookFight();

            //保存道具初始数量
            PropertyManager.OpenGet();

            // The formation is used without a null check, so it must be set before a fight is
            // entered.
            FightSettingInfo setting = HotFightSettingHandler.NewMysteryAppend;

            SpTable table = new SpTable();

            List<SpObject> heros = new List<SpObject>();

            // Only living, unbanned heroes are sent: borrowed ones as unit id (uid minus offset)
            // plus cell, owned ones as uid, unit id and cell. E.g. uid 100000042 in cell 3 is sent
            // as UnitId 42, CellIndex 3.
            for (int i = 0; i < setting.list.Count; i++)
            {
                FightPositionInfo info = setting.list[i];
                if (IsAliveHero(info.uid))
                {
                    SpObject heroObj = new SpObject();

                    if (info.uid > addHeroUidOffset)
                    {
                        heroObj.Insert(Field.UnitId, info.uid - addHeroUidOffset);
                        heroObj.Insert(Field.CellIndex, info.cellIndex);
                    }
                    else
                    {
                        heroObj.Insert(Field.Uid, info.uid);
                        heroObj.Insert(Field.UnitId, info.unitId);
                        heroObj.Insert(Field.CellIndex, info.cellIndex);
                    }

                    heros.Add(heroObj);
                }
            }

            // With no eligible hero the method returns without sending, after AddLookFight and
            // OpenGet have already been called.
            if (heros.Count == 0)
            {
                return;
            }

            table.Insert(Field.HeroList, new SpList<SpObject>(heros));

            //宠物
            List<SpObject> petServerFormation = new List<SpObject>();

            // Empty pet slots and pets unknown to PetNewManager are left out; the pet list is sent
            // even when empty.
            for (int i = 0; i < setting.petList.Count; i++)
            {
                FightPositionInfo info = setting.petList[i];
                if(info == null || info.uid == 0)
                {
                    continue;
                }

                PetNewInfo petInfo = PetNewManager.GetPetInfoByUid(info.uid);
                if(petInfo != null)
                {
                    SpObject petObj = new SpObject();
                    petObj.Insert(Field.Uid, info.uid);
                    petObj.Insert(Field.Id, petInfo.petId);
                    petObj.Insert(Field.CellIndex, info.cellIndex);
                    petServerFormation.Add(petObj);
                }
            }

            table.Insert(Field.PetList, new SpList<SpObject>(petServerFormation));

            // The formation is saved when the request is sent, not when the reply arrives.
            SaveFightSetting();
           
            #endregion

            Action<SpRpcResult> netback = (SpRpcResult r) =>
            {
                battleResultInfo = new BattleResultInfo();
                // Drops come from PropertyManager.GetAllList, paired with the OpenGet call made
                // before sending; they are copied only when the reply has data.
                List<ItemGetInfo> itemList = PropertyManager.GetAllList();

                battleResultInfo.isWin = false;

                if (r.Data != null)
                {
                    if (itemList != null)
                    {
                        for (int i = 0; i < itemList.Count; i++)
                        {
                            DuplicateDropBoxInfo info = new DuplicateDropBoxInfo();
                            ItemGetInfo item = itemList[i];
                            info.count = (int)(item.count);
                            info.id = item.id;
                            info.propertyType = item.type;

                            battleResultInfo.drops.Add(info);
                        }
                    }
                    //卡点
                    if (r.Data[Field.Point] != null)
                    {
                        // Card points earned are added as one more drop with propertyType 5 and
                        // the fixed card-point item id, only when positive.
                        uint getPoint = r.Data[Field.Point].AsUint();
                        if (getPoint > 0)
                        {
                            DuplicateDropBoxInfo info = new DuplicateDropBoxInfo();
                            info.count = (int)getPoint;
                            info.propertyType = 5;
                            info.id = HotfixItemFixedId.newMysteryAppendCardPoint;
                            battleResultInfo.drops.Add(info);
                        }
                    }

                    if (r.Data[Field.Uid] != null)
                    {
                        uint uid = r.Data[Field.Uid].AsUint();
                    }


                    if (r.Data[Field.Id] != null)
                    {
                        uint id = r.Data[Field.Id].AsUint();
                    }

                    // The result stays a loss unless the reply carries Win.
                    battleResultInfo.isWin = false;


                    //返回是否胜利
                    if (r.Data[Field.Win] != null)
                    {
                        battleResultInfo.isWin = r.Data[Field.Win].AsBoolean();
                    }

                }


                // On the skip path the result panel opens at once with isSkipFight set; otherwise
                // the mode panel closes and fight playback starts on a random scene with the same
                // fight type and annulus values as the skip path.
                if (isSkipFight)
                {
                    HotAdventureResultPanel.SetTempAnnulus(109, 20);

                    UIManager.HideModule("FightSettingPanel2", true);

                    FightManager.RemoveLookFight();
                    battleResultInfo.isSkipFight = true;
                    UIManager.ShowModule("AdventureResultPanel", battleResultInfo);
                }
                else
                {
                    UIManager.HideModule(HotfixUIModuleName.NewMysteryAppendPanel, true);
                
                   battleResultInfo.isSkipFight = false;
                    FightManager.LookFight(new SceneFightInfo() {annulus = 20, fightWayType = 109,
                     sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition()});
                }

                 // OnFightOver fires before the reload is requested, so its listeners still see
                 // the pre-fight Data; the reload with fightEnd later raises OnInitInfoBack with
                 // the new state and the before/after snapshots.
                 DispatchFightOver();


                ReqInitData(InitType.fightEnd);

            };

            SocketConnection.SendAsyncDiscRetry("c4421", table, netback, null);
        }


        //获取能够战斗的英雄列表
        public static List<HeroInfo> GetCanFightHeroList()
        {
            // Owned heroes come first, then borrowed heroes from addHeroTemp, each kept only if
            // IsAliveHero passes and its level reaches the mode's minimum; borrowed heroes with no
            // state entry count as alive.
            List<HeroInfo> tempList = new List<HeroInfo>();
            List<HeroInfo> sourceList = HotfixHeroManager.GetCanFightHeroList();
            for (int i = 0; i < sourceList.Count; i++)
            {
                if (IsAliveHero(sourceList[i].uid) && sourceList[i].level >= HotProjectDefined.newMysteryAppend_HeroLimitLevel)
                {
                    tempList.Add(sourceList[i]);
                }
            }

            foreach (var keyValue in addHeroTemp)
            {
                if (IsAliveHero(keyValue.Key) && keyValue.Value.level >= HotProjectDefined.newMysteryAppend_HeroLimitLevel)
                {
                    tempList.Add(keyValue.Value);
                }
            }

            return tempList;
        }

        //获取英雄状态
        public static NewMysteryAppendHeroState GetHeroState(uint uid, bool force = false)
        {
            // Looks in addheroStateDic or heroStateDic by uid range. With force, a missing entry
            // is created at full health (hpRadio 1) and stored, so later calls return the same
            // object; without force it returns null, as it does when no data is loaded.
            if (_data == null)
            {
                return null;
            }
            if (uid > addHeroUidOffset)
            {
                NewMysteryAppendHeroState result;
                if (_data.addheroStateDic.TryGetValue(uid, out result))
                {
                    return result;
                }

                if (force)
                {
                    result = new NewMysteryAppendHeroState();
                    result.uid = uid;
                    result.hpRadio = 1;
                    _data.addheroStateDic[uid] = result;
                    return result;
                }
                return null;
            }
            else
            {
                NewMysteryAppendHeroState result;
                if (_data.heroStateDic.TryGetValue(uid, out result))
                {
                    return result;
                }

                if (force)
                {
                    result = new NewMysteryAppendHeroState();
                    result.uid = uid;
                    result.hpRadio = 1;
                    _data.heroStateDic[uid] = result;
                    return result;
                }
                return null;
            }
        }

        //获取敌人位置的信息
        public static NewMysteryAppendEnemyState GetMonster(uint pos)
        {
            // Enemy states are keyed by board position; null when no enemy is recorded there.
            NewMysteryAppendEnemyState result;
            Data.enemyStateDic.TryGetValue(pos, out result);
            return result;
        }

        /// <summary>
        /// False with no data. A borrowed hero is alive unless its state shows hpRadio 0 or a ban;
        /// with no state entry it counts as alive. An owned hero must also exist in HeroManager and
        /// pass CheckInFetter(info, false) before the same state rule applies. E.g. hpRadio 0.35
        /// and not banned gives true, hpRadio 0 gives false.
        /// </summary>
        public static bool IsAliveHero(uint uid)
        {
            if (_data == null)
            {
                return false;
            }
            if (uid > addHeroUidOffset)
            {
                NewMysteryAppendHeroState result;
                if (_data.addheroStateDic.TryGetValue(uid, out result))
                {
                    if (result.hpRadio > 0 && result.isBan == false)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                HeroInfo info = HeroManager.GetInfoByUid(uid);
                if (info != null)
                {
                    if (HotHeroManager.CheckInFetter(info,false) == false)
                    {
                        return false;
                    }
                    NewMysteryAppendHeroState result;
                    if (_data.heroStateDic.TryGetValue(uid, out result))
                    {
                        if (result.hpRadio > 0 && result.isBan == false)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        //英雄血量
        static void ProtoMyHeros(SpObject Data, NewMysteryAppendData data)
        {
            SpObject[] vs = Data.ToSpObjectArray();
            if (vs != null)
            {
                for (int i = 0; i < vs.Length; i++)
                {
                    SpObject item = vs[i];
                    NewMysteryAppendHeroState info = new NewMysteryAppendHeroState();
                    if (item[Field.Uid] != null)
                    {

                        info.uid = item[Field.Uid].AsUint();
                    }
                    if (item["hp"] != null)
                    {
                        // Health arrives in ten-thousandths: 2500 becomes 0.25 and 10000 becomes
                        // 1, full health.
                        info.hpRadio = item["hp"].AsLong() / 10000f;
                    }
                    if (item[Field.IsBan] != null)
                    {
                        info.isBan = item[Field.IsBan].AsBoolean();
                    }

                    data.heroStateDic.Add(info.uid, info);
                }
            }
        }

        /// <summary>
        /// Builds a HeroInfo and a state for each borrowed hero, both under uid = unit id + offset,
        /// replacing the whole addHeroTemp cache. Each hero gets the "IsAdd2" marker, equipment
        /// chosen by rank and an advance level chosen by level from the hero path definitions. A
        /// repeated unit id in one reply makes addheroStateDic.Add throw.
        /// </summary>
        static void ProtoAddHeros(SpObject Data, NewMysteryAppendData data)
        {
            addHeroTemp.Clear();

            // Reads the private "_magicDict" field of the equipment definitions by reflection once
            // per call and hands it to AddEquip, which takes a magic attribute id from it.
            var equipDic = ClassPrivateTool.GetPrivateField(EquipDefined.GetInstance(), "_magicDict") as Dictionary<uint, EquipMagicDefinition>;
            SpObject[] vs = Data.ToSpObjectArray();
            if (vs != null)
            {
                for (int i = 0; i < vs.Length; i++)
                {
                    SpObject item = vs[i];
                    NewMysteryAppendHeroState info = new NewMysteryAppendHeroState();
                    HeroInfo heroInfo = new HeroInfo();
                    if (item[Field.UnitId] != null)
                    {
                        heroInfo.unitId = item[Field.UnitId].AsUint();
                        info.uid = heroInfo.unitId + addHeroUidOffset;
                        heroInfo.uid = info.uid;

                    }
                    if (item["hp"] != null)
                    {
                        info.hpRadio = item["hp"].AsLong() / 10000f;

                    }
                    if (item[Field.IsBan] != null)
                    {
                        info.isBan = item[Field.IsBan].AsBoolean();
                    }

                    data.addheroStateDic.Add(info.uid, info);

                    heroInfo.passHotData["IsAdd2"] = "1";

                    if (item[Field.Level] != null)
                    {
                        heroInfo.level = item[Field.Level].AsUint();
                    }
                    if (item[Field.Rank] != null)
                    {
                        heroInfo.rank = item[Field.Rank].AsByte();
                    }
                    List<uint> equipIds = HeroPathPVEDefined.GetInstance().GetHeroEquipes(heroInfo.rank);
                    uint advanceLevel = HeroPathPVEDefined.GetInstance().GetAdvance(heroInfo.level);
                    heroInfo.advanced = (byte)advanceLevel;
                    heroInfo.equipTotalList = new List<EquipInfo>();

                    // The hero is cached before AddEquip fills its equipment list; both refer to
                    // the same object, so the cached entry gets the equipment.
                    addHeroTemp[heroInfo.uid] = heroInfo;

                    AddEquip(equipDic, heroInfo, equipIds);

                }
            }
        }

        //敌方状态
        static void ProtoEnemys(SpObject Data, NewMysteryAppendData data)
        {
            // Enemy hp and max hp are stored as raw values keyed by position; a repeated position
            // in one reply makes the Add throw.
            SpObject[] vs = Data.ToSpObjectArray();
            if (vs != null)
            {
                for (int i = 0; i < vs.Length; i++)
                {
                    SpObject item = vs[i];
                    NewMysteryAppendEnemyState info = new NewMysteryAppendEnemyState();
                    if (item[Field.Pos] != null)
                    {
                        info.Pos = item[Field.Pos].AsUint();
                    }
                    if (item[Field.Id] != null)
                    {
                        info.Id = item[Field.Id].AsUint();

                    }
                    if (item[Field.Hp] != null)
                    {
                        info.hp = item[Field.Hp].AsUint();

                    }
                    if (item[Field.HpMax] != null)
                    {
                        info.HpMax = item[Field.HpMax].AsUint();

                    }


                    data.enemyStateDic.Add(info.Pos, info);

                }
            }
        }

        //设置卡片
        public static void SetCard(List<uint> cards)
        {
            // Does nothing with no data loaded. Local state changes only in the reply: Cards
            // becomes the sent list and isSet is recomputed for every owned card. The count of
            // cards is not checked here.
            if (_data != null)
            {
                Action<SpRpcResult> netback = (SpRpcResult result) =>
                 {
                     Data.Cards.Clear();
                     Data.Cards.AddRange(cards);
                     foreach (NewMysteryCardInfo info in Data.selfCards)
                     {
                         info.isSet = cards.Contains(info.uid);
                     }

                     DispatchSetCard();
                 };
                SpList<uint> temp = new SpList<uint>(cards);
                var messageData = new SpTable 
                {
                    {Field.Uid,temp}
                };
                // An empty list is sent with no body rather than an empty uid list; the reply then
                // clears Cards and every isSet flag.
                if (cards.Count == 0)
                {
                    messageData = null;
                }

                SocketConnection.SendAsyncDiscRetry("c4420",
                    messageData, netback, null);
            }
        }

        //分解卡片
        public static void BreakCard(List<uint> cards)
        {
            // In the reply, each broken card adds its definition's decompose value to Point and is
            // removed from selfCards; uids not owned are skipped. E.g. breaking cards worth 5 and
            // 8 raises Point by 13. Point is computed here, not read from the reply.
            if (_data != null)
            {
                Action<SpRpcResult> netback = (SpRpcResult result) =>
                {
                    foreach (uint uid in cards)
                    {
                        NewMysteryCardInfo info = GetCardByUid(uid);
                        if (info != null)
                        {
                            NewMysteryAppendCardDefintion def = NewMysteryAppendDefined.GetInstance().GetCard(info.id);
                            if (def != null)
                            {
                                Data.Point += def.decompose;
                            }
                            Data.selfCards.Remove(info);
                        }
                    }
                    DispatchBreakCard();
                };

                SpList<uint> temp = new SpList<uint>(cards);
                var messageData = new SpTable 
                {
                    {Field.Uid,temp}
                };

                SocketConnection.SendAsyncDiscRetry("c4424",
                    messageData, netback, null);

            }
        }

        //刷新卡片
        public static void RefreshCard()
        {
            // In the reply, the configured refresh cost is taken from Point locally and the shop
            // is replaced with the reply's CardList.
            if (_data != null)
            {
                Action<SpRpcResult> netback = (SpRpcResult result) =>
                  {
                      Data.cardShop.Clear();
                      Data.Point -= HotProjectDefined.newMysteryAppend_refreshCard;
                      ProtoCard(result.Data[Field.CardList], Data.cardShop);
                     
                      DispatchRefreshCard();
                  };

                SocketConnection.SendAsyncDiscRetry("c4422",
                    null, netback, null);

            }
        }

        //获取卡
        public static void GetCard(uint uid)
        {
            // In the reply, the bought shop card is marked as got, its price comes off Point, and
            // the same object is added to selfCards, so flags set through one list show in the
            // other.
            if (_data != null)
            {
                Action<SpRpcResult> netback = (SpRpcResult result) =>
                   {
                       NewMysteryCardInfo info = Data.cardShop.Find((NewMysteryCardInfo p) => { return p.uid == uid; });
                       if (info != null)
                       {
                           info.hasGet = true;
                           Data.Point -= NewMysteryAppendDefined.GetInstance().GetCard(info.id).price;

                       }
                       Data.selfCards.Add(info);

                       DispatchGetCard(uid);
                   };

                SocketConnection.SendAsyncDiscRetry("c4426",
                    new SpTable{{Field.Uid,uid}}, netback, null);

            }
        }

        //封印
        public static void BanHero(List<uint> heros)
        {
            // Does nothing with no data loaded. In the reply, each hero's state is marked banned,
            // created at full health if missing, and hasBanHero is set.
            if (_data != null)
            {

                Action<SpRpcResult> netback = (SpRpcResult result) =>
                    {

                       foreach (uint uid in heros)
                        {
                            NewMysteryAppendHeroState state = GetHeroState(uid, true);
                            state.isBan = true;
                        }

                        Data.hasBanHero = true;

                        DispatchOnBanHero();
                    };
                // Each hero is sent with IsSelf: borrowed heroes as unit id (uid minus offset)
                // with IsSelf false, owned ones as uid with IsSelf true. E.g. [100000042, 77]
                // gives {42, false} and {77, true}.
                List<SpObject> heroUids = new List<SpObject>();
                for (int i = 0; i < heros.Count; i++)
                {
                    if(heros[i] > addHeroUidOffset)
                    {
                        heroUids.Add(new SpTable{
                            {Field.Uid, heros[i] - addHeroUidOffset},
                            {Field.IsSelf, false}
                        });
                    }else
                    {
                        heroUids.Add(new SpTable{
                            {Field.Uid, heros[i]},
                            {Field.IsSelf, true}
                        });
                    }
                }
               
                var messageData = new SpTable{
                    {Field.BanHeroList, new SpList<SpObject>(heroUids)}
                };
                SocketConnection.SendAsyncDiscRetry("c4423",
                    messageData, netback, null);

            }
        }

        //领取光照奖励
        public static void ReqGet()
        {
            // Sends only when history ids exist; getedHistory is not checked.
            if (historyIds == null || historyIds.Length == 0)
            {
                return;
            }

            Action<SpRpcResult> netBack = (SpRpcResult result) =>
            {
                PropertyManager.ShowItemList("", (byte)1);

                getedHistory = true;
                DispatchOnGetAward();

            };

            // OpenGet before sending pairs with ShowItemList in the reply so the items gained from
            // the claim are shown.
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry("c4454",
                null, netBack, null);
        }
        #endregion



        #region 发送通知
        //#拉取数据返回
        private static void DispatchInitInfoBack(uint ReqType)
        {
           
            // Each dispatcher checks its event for null, so raising one with no subscribers does
            // nothing.
            if (OnInitInfoBack != null)
            {
                OnInitInfoBack(ReqType);
            }
        }
        private static void DispatchFightOver()
        {
            if (OnFightOver != null)
            {
                OnFightOver();
            }
        }

        //返回使用卡牌
        private static void DispatchSetCard()
        {
            if(OnSetCard!=null)
            {
                OnSetCard();
            }
        }
        //分解卡牌
        private static void DispatchBreakCard()
        {
            if(OnBreakCard != null)
            {
                OnBreakCard();
            }
        }
        //刷新卡牌
        private static void DispatchRefreshCard()
        {
            if(OnRefreshCard != null)
            {
                OnRefreshCard();
            }
        }
        //抽卡
        private static void DispatchGetCard(uint uid)
        {
            if(OnGetCard != null)
            {
                OnGetCard(uid);
            }
        }
        //封印英雄
        private static void DispatchOnBanHero()
        {
            if(OnBanHero != null)
            {
                OnBanHero();
            }
        }

        //光照领取奖励
        private static void DispatchOnGetAward()
        {
            if(OnGetAward != null)
            {
                OnGetAward();
            }
        }

        #endregion


        #region 其他
        /// <summary>
        /// Adds one equipment entry per known equip id; ids with no definition are skipped. Part 5
        /// becomes a MagicInfo carrying a magic attribute id, and every other part, including 6,
        /// becomes a plain EquipInfo.
        /// </summary>
        static void AddEquip(Dictionary<uint, Dalnoro.Defined.EquipMagicDefinition> magicDic, HeroInfo heroInfo, List<uint> equips)
        {
            foreach (var item in equips)
            {
                var equipDefinition = Dalnoro.Defined.EquipDefined.GetInstance().GetEquipDefinition(item);
                if (equipDefinition != null)
                {
                    if (equipDefinition.part != 5 && equipDefinition.part != 6)
                    {
                        EquipInfo temp = new EquipInfo();
                        temp.equipId = item;
                        heroInfo.equipTotalList.Add(temp);
                    }
                    else if (equipDefinition.part == 5)
                    {
                        MagicInfo temp = new MagicInfo();
                        temp.equipId = item;
                        // The loop breaks after one entry, so the first key in the dictionary's
                        // enumeration order is used; with an empty dictionary magicAttrId keeps
                        // its default.
                        foreach (var keyValue in magicDic)
                        {
                            temp.magicAttrId = keyValue.Key;
                            break;
                        }


                        heroInfo.equipTotalList.Add(temp);
                    }
                    else if (equipDefinition.part == 6)
                    {
                        EquipInfo temp = new EquipInfo();
                        temp.equipId = item;
                        heroInfo.equipTotalList.Add(temp);
                    }
                }
            }
        }
        #endregion
    }
}
