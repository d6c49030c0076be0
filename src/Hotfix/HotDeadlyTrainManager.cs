/*
 * Replaces DeadlyTrainManager methods to add back-level handling, extra difficulty tiers, monster
 * list rebuilding and a shop purchase request. Server responses carrying BackLevelId set the
 * static backLevelId, which drives isShowBack, the shown level _levelShowId and the alert text in
 * HotDeadlyTrainFightPanel. Reset and OnChapterSettlementRes clear it. Private static manager
 * fields are read and written by name through reflection, and several response handlers patch or
 * act on the response before the replaced handler gets it. monsterInfo is keyed by cell position:
 * InitMonster fills it from the first wave of levelDef, and MonsterRes then overwrites the entries
 * the server sends.
 */
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using UnityEngine;
using wxb;
using Dalnoro.App.DeadlyTrain;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(DeadlyTrainManager))]
    class HotDeadlyTrainManager
    {
        /// <summary>
        /// Zero means no back level. When it is nonzero, OnLastFightRes shows backLevelId + 1,
        /// while MonsterRes and DispatchResultCallBack show backLevelId itself.
        /// </summary>
        public static uint backLevelId;

        /// <summary>
        /// Handles to the replaced methods, called from the replacements to run the manager's own
        /// behaviour.
        /// </summary>
        private static wxb.Hotfix __Hotfix_get_isShowBack;
        private static wxb.Hotfix __Hotfix_Reset;
        private static wxb.Hotfix __Hotfix_OnLastFightRes;
        private static wxb.Hotfix __Hotfix_OnChapterSettlementRes;
        private static wxb.Hotfix __Hotfix_DispatchSetHeroFinish;
        private static wxb.Hotfix __Hotfix_DispatchResultCallBack;
        private static wxb.Hotfix __Hotfix_OpenDeadlyTrainPanel;
        private static wxb.Hotfix __Hotfix_ReqFight;

        [ReplaceFunction]
        public static bool get_isShowBack()
        {
            // With a back level set, the result is true only when _starShowBack is true and
            // isUsedBack is false. With no back level, the base getter decides.
            if(backLevelId != 0)
            {
                var isUsedBack = (bool)typeof(DeadlyTrainManager).GetStaticNoPublicField("isUsedBack");
                return (bool)typeof(DeadlyTrainManager).GetStaticNoPublicField("_starShowBack") && !isUsedBack;
            }
            return (bool)__Hotfix_get_isShowBack.Invoke(null);
        }

        [ReplaceFunction]
        public static void Reset()
        {
            // The base Reset runs first. The four back-level values are then set to the same
            // values OnChapterSettlementRes uses, and any exception from the reflection calls is
            // swallowed.
            __Hotfix_Reset.Invoke(null);
            try
            {
                backLevelId = 0;
                typeof(DeadlyTrainManager).SetStaticNoPublicField("_hasSelect", true);
                typeof(DeadlyTrainManager).SetStaticNoPublicField("_starShowBack", false);
                typeof(DeadlyTrainManager).SetStaticNoPublicField("isUsedBack", false);
            }
            catch (Exception e)
            {

            }
        }


        /// <summary>
        /// Raised by OnLastFightRes after a non-back fight response has been applied.
        /// HotDeadlyTrainFightPanel subscribes while enabled so it can refresh its stage.
        /// </summary>
        public static Action HotfixOnLastFightBack;

        [ReplaceFunction]
        public static void OnLastFightRes(SpRpcResult obj)
        {
            try
            {
                //是否是回退战斗返回
                var isBack = (bool)typeof(DeadlyTrainManager).GetStaticNoPublicField("_isBack");
                // A back fight response only updates the max HP of the hero named by Uid, when
                // both are present and known. Level and monsters are left unchanged.
                if (isBack)
                {
                    if (obj.Data["Uid"] != null)
                    {
                        var uid = obj.Data["Uid"].AsUint();
                        DeadlyTrainHeroInfo heroInfo = DeadlyTrainManager.GetHeroInfoById(uid);
                        if (heroInfo != null)
                        {
                            if (obj.Data["HpMax"] != null)
                            {
                                heroInfo.hpMax = obj.Data["HpMax"].AsInt();
                            }
                        }
                    }
                }
                else
                {
                    typeof(DeadlyTrainManager).SetStaticNoPublicField("_starShowBack", false);
                    if (obj.Data["Id"] != null)
                    {
                        uint levelId = obj.Data["Id"].AsUint();
                        if (levelId != 0)
                        {
                            var isChange = false;
                            // Example: backLevelId 150 with response Id 151 sets _levelShowId to
                            // 151. It also forces a monster rebuild, even if _levelId already was
                            // 151.
                            if (backLevelId != 0)
                            {
                                typeof(DeadlyTrainManager).SetStaticNoPublicField("_levelShowId", backLevelId + 1);
                                isChange = true;
                            }
                            var _levelId = (uint)typeof(DeadlyTrainManager).GetStaticNoPublicField("_levelId");
                            if (_levelId != levelId)
                            {
                                isChange = true;
                            }
                            // The new level id is stored before InitMonster runs, and InitMonster
                            // builds from DeadlyTrainManager.levelDef.
                            typeof(DeadlyTrainManager).SetStaticNoPublicField("_levelId", levelId);
                            if (isChange)
                            {
                                DeadlyTrainManager.monsterInfo.Clear();
                                InitMonster();
                            }
                        }
                    }
                    // Fires for every non-back response, even one with no Id or Id 0, and before
                    // the base handler processes obj.
                    HotfixOnLastFightBack?.Invoke();
                }
            }
            catch (Exception e)
            {

            }

            // The base handler always runs last, including when the block above threw.
            __Hotfix_OnLastFightRes.Invoke(null, obj);
        }

        [ReplaceFunction]
        static void OnChapterSettlementRes(SpRpcResult result, bool isSkip)
        {
            try
            {
                // Settlement ends any back level: the same four values as in Reset are restored
                // before the response is inspected.
                backLevelId = 0;
                typeof(DeadlyTrainManager).SetStaticNoPublicField("_hasSelect", true);
                typeof(DeadlyTrainManager).SetStaticNoPublicField("_starShowBack", false);
                typeof(DeadlyTrainManager).SetStaticNoPublicField("isUsedBack", false);

                if (result.Data != null)
                {
                    // An Id of 0 is overwritten in place with the current _levelId through the
                    // SpObject's private mValue, so the base handler does not see level 0.
                    if (result.Data["Id"] != null && result.Data["Id"].AsUint() == 0)
                    {
                        var id = (uint)typeof(DeadlyTrainManager).GetStaticNoPublicField("_levelId");
                        result.Data["Id"].SetPrivateField("mValue", id);
                    }
                    else if (result.Data["BackLevelId"] != null && result.Data["Id"] == null)
                    {
                        backLevelId = result.Data["BackLevelId"].AsUint();
                        if (backLevelId != 0)
                        {
                            var id = (uint)typeof(DeadlyTrainManager).GetStaticNoPublicField("_levelId");
                            result.Data.Insert("Id", new SpObject(id));
                        }
                    }
                    var dropType = DeadlyTrainDropType.Space;
                    uint dropId = 0;
                    int dropNum = 0;
                    if (result.Data["DropType"] != null)
                    {
                        var dropTypeNum = result.Data["DropType"].AsInt();
                        // Only values below 6 are cast to DeadlyTrainDropType. Any other value
                        // leaves the drop as Space, which skips the award step.
                        if (dropTypeNum < 6)
                        {
                            dropType = (DeadlyTrainDropType)dropTypeNum;
                        }
                    }
                    if (result.Data["DropId"] != null)
                    {
                        dropId = result.Data["DropId"].AsUint();
                    }
                    if (result.Data["DropNum"] != null)
                    {
                        dropNum = result.Data["DropNum"].AsInt();
                    }
                    // An award is built only for Hero or Item drops with a nonzero id and count,
                    // and only when the response has no AwardList, so a list sent by the server is
                    // never replaced.
                    if (dropType != DeadlyTrainDropType.Space && dropId != 0 && dropNum != 0)
                    {
                        if (dropType == DeadlyTrainDropType.Hero || dropType == DeadlyTrainDropType.Item)
                        {
                            if (result.Data["AwardList"] == null)
                            {
                                List<SpObject> awardList = new List<SpObject>();
                                // Example: DropType Item, DropId 30 and DropNum 2 add an AwardList
                                // with one entry: Id 30, Type 5, Count 2.
                                SpTable item = new SpTable("Id", dropId, "Type", 5, "Count", dropNum);
                                awardList.Add(item);
                                result.Data.Insert("AwardList", new SpList<SpObject>(awardList));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {

            }

            // Runs on the patched response, including when the patching threw.
            __Hotfix_OnChapterSettlementRes.Invoke(null, result, isSkip);
        }


        [ReplaceFunction]
        static void MonsterRes(SpRpcResult obj)
        {
            // A missing BackLevelId or a value of 0 clears the back level. A nonzero value is
            // written to _levelShowId directly, without the + 1 that OnLastFightRes adds.
            if (obj.Data["BackLevelId"] != null)
            {
                backLevelId = obj.Data["BackLevelId"].AsUint();
                if(backLevelId != 0)
                {
                    typeof(DeadlyTrainManager).SetStaticNoPublicField("_levelShowId", backLevelId);
                }
            }
            else
            {
                backLevelId = 0;
            }
            // The list is first reset to the level's spawners, then server entries overwrite it by
            // Pos. Positions the server omits keep the entry InitMonster made.
            DeadlyTrainManager.monsterInfo.Clear();
            InitMonster();
            if (obj.Data["MonsterList"] != null)
            {
                var monsterArray = obj.Data["MonsterList"].ToSpObjectArray();
                if (monsterArray != null)
                {
                    for (int i = 0; i < monsterArray.Length; i++)
                    {
                        var sp = monsterArray[i];
                        // Entries without Pos are skipped.
                        if (sp["Pos"] != null)
                        {
                            var pos = sp["Pos"].AsUint();
                            DeadlyTrainManager.monsterInfo[pos] = MonsterInfo.ProtocalFromServes(monsterArray[i]);
                        }
                    }
                }
            }
        }

        [ReplaceFunction]
        static void InitMonster()
        {
            if (DeadlyTrainManager.levelDef != null)
            {
                UnitSpawnerDefinition[] spawners = null;
                // Only the first wave is used. A level with an empty waveList leaves monsterInfo
                // unchanged.
                if (DeadlyTrainManager.levelDef.waveList.Length > 0)
                {
                    spawners = DeadlyTrainManager.levelDef.waveList[0].spawnerList;
                }
                if (spawners != null)
                {
                    for (int i = 0; i < spawners.Length; i++)
                    {
                        var spawnerDef = spawners[i];
                        Debug.LogWarning("InitMonster-----------------------:" + spawnerDef.cellIndex.ToString());
                        // Keyed by cellIndex, so two spawners on one cell leave only the later
                        // one. The entry holds only id, pos and hpMax -1 until MonsterRes replaces
                        // it.
                        DeadlyTrainManager.monsterInfo[(uint)spawnerDef.cellIndex] = new MonsterInfo
                        {
                            id = spawnerDef.monsterDef.monsterId,
                            pos = spawnerDef.cellIndex,
                            hpMax = -1
                        };
                    }
                }
            }
        }

        [ReplaceFunction]
        public static bool IsPassAll()
        {
            // True only past the last level; a levelId equal to GetLastLevel still counts as not
            // passed.
            if (DeadlyTrainManager.levelId > DeadlyTrainDefined.GetInstance().GetLastLevel())
            {
                return true;
            }
            return false;
        }

        [ReplaceFunction]
        public static void DispatchSetHeroFinish(List<ItemGetInfo> list)
        {
            try
            {
                // Rebuilds monsterInfo from the level's first wave before the base dispatch runs.
                if (DeadlyTrainManager.monsterInfo != null)
                {
                    DeadlyTrainManager.monsterInfo.Clear();
                    InitMonster();
                }
            }
            catch (Exception e)
            {

            }
            __Hotfix_DispatchSetHeroFinish.Invoke(null, list);
        }

        [ReplaceFunction]
        public static string GetDifficuteName()
        {
            // Example: levelId 250 gives 50 with the Medium tier. levelId 200 gives 0, shown as
            // 100, with the Normal tier, since 200 falls in 101 to 200. levelId 0 stays 0.
            uint levelShow = DeadlyTrainManager.levelId % 100;
            if (levelShow == 0 && DeadlyTrainManager.levelId > 0)
                levelShow = 100;
            return string.Format("{0} {1}", DeadlyTrainDifficulty.GetDifficultyName(GetDifficute(DeadlyTrainManager.levelId)), levelShow);
        }

        /// <summary>
        /// Maps a level to a tier by hundreds with inclusive upper bounds: 0 to 100 is Easy, 101
        /// starts Normal, and everything above 800 is Death3. Tiers alternate between
        /// DeadlyTrainDifficulty and HotDeadlyTrainDifficulty constants in this order: Easy,
        /// Normal, Medium, nightmare, Hard, Purgatory, Death1, Death2, Death3.
        /// </summary>
        [ReplaceFunction]
        public static byte GetDifficute(uint level)
        {
            //0-100 简单
            //100-200 普通
            //200-300 困难
            //300-400 噩梦
            //400-500 地狱
            //500-600 炼狱
            //600-700 苦难
            //700-800 折磨
            //800-900 死亡

            if (level <= 100 && level >= 0)
            {
                return DeadlyTrainDifficulty.Easy;
            }
            else if (level <= 200)
            {
                return HotDeadlyTrainDifficulty.Normal;
            }
            else if (level <= 300)
            {
                return DeadlyTrainDifficulty.Medium;
            }
            else if (level <= 400)
            {
                return HotDeadlyTrainDifficulty.nightmare;
            }
            else if (level <= 500)
            {
                return DeadlyTrainDifficulty.Hard;
            }
            else if (level <= 600)
            {
                return HotDeadlyTrainDifficulty.Purgatory;
            }
            else if (level <= 700)
            {
                return HotDeadlyTrainDifficulty.Death1;
            }
            else if (level <= 800)
            {
                return HotDeadlyTrainDifficulty.Death2;
            }
            return HotDeadlyTrainDifficulty.Death3;
        }


        [ReplaceFunction]
        static void DispatchResultCallBack()
        {
            // With a back level set, the shown level becomes backLevelId before the base callback
            // runs.
            if(backLevelId != 0)
            {
                typeof(DeadlyTrainManager).SetStaticNoPublicField("_levelShowId", backLevelId);
            }
            __Hotfix_DispatchResultCallBack.Invoke(null);
        }

        [ReplaceFunction]
        static void OpenDeadlyTrainPanel()
        {
            // Sets the flag so that the next SetBtnState plays the entrance tween once.
            HotDeadlyTrainFightPanel.isShowEffect = true;
            __Hotfix_OpenDeadlyTrainPanel.Invoke(null);
        }

        /// <summary>
        /// Buys the chosen shop entries with one c4498 request. Entries are grouped by drop type in
        /// dict. A lookup runs only when the type changes from the previous entry, so a type that
        /// reappears later still joins its existing group. Example: types A, B, A give group A with
        /// the first and third entries and group B with the second.
        /// </summary>
        public static void ReqBusinessBuy(List<DeadlyTrainBusinessInfo> chooseTemp)
        {
            var dict = new Dictionary<DeadlyTrainDropType, List<DeadlyTrainBusinessInfo>>();
            List<DeadlyTrainBusinessInfo> inter = null;
            var interType = DeadlyTrainDropType.Space;
            for (int i = 0; i < chooseTemp.Count; i++)
            {
                var item = chooseTemp[i];
                if (interType != item.type || inter == null)
                {
                    interType = item.type;
                    if (!dict.TryGetValue(interType, out inter))
                    {
                        inter = new List<DeadlyTrainBusinessInfo>();
                        dict[interType] = inter;
                    }
                }
                inter.Add(item);
            }

            Action<SpRpcResult> onResult = null;
            // On a result, the bought entries are removed from the manager's per-type lists, the
            // caller's chooseTemp list is emptied and OnBuyBusinessComplete fires.
            onResult = (result) =>
            {
                //购买成功
                //删除列表里面的商品
                PropertyManager.ShowItemList("", (byte)ShowAwardType.HideCloseAll);
                foreach (var item in dict)
                {
                    var list = DeadlyTrainManager.GetBusInfoByType(item.Key);
                    for (int i = 0; i < item.Value.Count; i++)
                    {
                        list.Remove(item.Value[i]);
                    }
                }
                chooseTemp.Clear();
                DispatcnBuyBusinessComplete();
            };
            //开始请求
            SpObject obj;
            List<SpObject> list2 = new List<SpObject>();
            // Adds one request entry per chosen item, holding its drop type as an int and its
            // awardId. Entries follow group order rather than chooseTemp order.
            foreach (var item in dict)
            {
                for (int i = 0; i < item.Value.Count; i++)
                {
                    obj = new SpObject();
                    obj.Insert("DropType", (int)item.Key);
                    obj.Insert("AwardId", item.Value[i].awardId);
                    list2.Add(obj);
                }
            }
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry("c4498", new SpTable("BuyList", new SpList<SpObject>(list2)), onResult, null);
        }

        public static Action OnBuyBusinessComplete;
        private static void DispatcnBuyBusinessComplete()
        {
            OnBuyBusinessComplete?.Invoke();
        }

        [ReplaceFunction]
        static void ReqFight(bool isSkip)
        {
            // fightWayType is set only after the base call, so code running inside the base
            // ReqFight still sees the previous value.
            __Hotfix_ReqFight.Invoke(null, isSkip);
            HotFightBaseDecode.fightWayType = 9;
        }
    }
}
