/*
 * Keeps the client-side state of a layered hero path PVE run and talks to the server about it. All
 * state lives in static fields: a node map grouped into layers, owned and offered buffs, and the
 * heroes of the run with their hp ratios, including heroes granted by the run itself. Init clears
 * the state, subscribes to the daily time reset and, when the function is open, sends c4301.
 * OnInitInfoBack rebuilds the map skeleton, fills it from the reply, restores the saved lineup and
 * raises OnInit. Each action request (enter node, choose buff, fight, take box) sends its message,
 * updates local state in the reply callback, raises an event and calls ReqInitInfo again, so the
 * whole state reloads from the server after every action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.HeroPathPVE
{
    /// <summary>
    /// Static-only manager: every member is static, so there is one run state per client, and UI
    /// code listens to the Action fields at the bottom for changes.
    /// </summary>
    public class HeroPathPVEManager
    {
        /// <summary>
        /// Start of the run as the server reports it, converted to server-local time; GetEndTime
        /// uses only its date part. Clear does not reset it, so it keeps the last value received.
        /// </summary>
        public static DateTime _startTime = DateTime.MinValue;
        /// <summary>
        /// Only ever reset to DateTime.MinValue in Clear in this code.
        /// </summary>
        public static DateTime lastActionTime;
        /// <summary>
        /// Set to true only at the end of the map rebuild in OnInitInfoBack, after Clear has set it
        /// to false, so it marks that at least one full server reply has been applied.
        /// </summary>
        public static bool isInit = false;
        /// <summary>
        /// Current layer from the server reply; Clear puts it back to 1, which is also the value
        /// isFight treats as not yet started.
        /// </summary>
        public static uint layer;
        public static bool isQuick;

        /// <summary>
        /// Flat list of every node, in group order then index order, as InitMap appends them;
        /// lookups by group and index scan it linearly.
        /// </summary>
        public static List<HeroPathPVENode> levelMaps = new List<HeroPathPVENode>();
        /// <summary>
        /// Distinct group numbers, in the order they first appear in levelMaps, rebuilt in
        /// OnInitInfoBack; with the default map this is 1 through 11.
        /// </summary>
        public static List<uint> groupList = new List<uint>();
        /// <summary>
        /// Buffs the player holds; ReqChooseBuff keeps at most one buff per buff type by replacing
        /// any buff of the same type.
        /// </summary>
        public static List<uint> buffList = new List<uint>();
        /// <summary>
        /// Every hero whose run state is tracked: granted heroes from HeroList and the player's own
        /// heroes that appear in MyHpList. A player hero that is in neither list counts as alive.
        /// </summary>
        public static List<HeroPathHeroInfo> heros = new List<HeroPathHeroInfo>();
        /// <summary>
        /// Heroes granted by the run. Each entry is also added to heros, and its uid carries the
        /// UidAdd offset.
        /// </summary>
        public static List<HeroPathHeroInfo> addHeros = new List<HeroPathHeroInfo>();
        /// <summary>
        /// Buffs currently offered for choice, filled from BuffRandom and emptied once a choice
        /// succeeds.
        /// </summary>
        public static List<uint> chooseBuffs = new List<uint>();
        /// <summary>
        /// Result of the latest fight request, rebuilt in each ReqFightNode reply and passed to the
        /// result panel when the fight is skipped.
        /// </summary>
        public static BattleResultInfo battleResultInfo;

        public static bool FakeTest = false;
        /// <summary>
        /// Offset added to the server Id of granted heroes so their uids do not collide with the
        /// player's own hero uids. For example, Id 5 becomes 100000005. ReadFightSetting and
        /// ReqFightNode rely on this to tell the two kinds apart.
        /// </summary>
        public static uint UidAdd = 100000000;

        /// <summary>
        /// Group number of the boss layer. InitMap builds BossLevel + 1 groups, and ReqGetBox marks
        /// group BossLevel + 1 as passed.
        /// </summary>
        public static uint BossLevel = 10;

        /// <summary>
        /// True only when the trial definition for HeroPathPVE exists and its jump target opens
        /// HeroPathPVEPanel. A missing trial definition or a missing jump definition both give
        /// false.
        /// </summary>
        public static bool HeroPathPVEConfigOpen()
        {
            TrialPanelDefinition _info1 = TrialPanelDefined.GetInstance().GetTrialDef(TrialPanelEnum.HeroPathPVE);
            if (_info1 == null)
            {
                return false;
            }
            var jumpId = _info1.jumpId;
            PanelGoToDefinition panelGoToDefinition = PanelGoToDefined.GetInstance().GetDefinition(jumpId);
            if (panelGoToDefinition != null && panelGoToDefinition.panelName == HotfixUIModuleName.HeroPathPVEPanel)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A run counts as started when the layer is above 1, or when any node in the current map
        /// has been passed. With layer 1 and no passed node it is false.
        /// </summary>
        public static bool isFight
        {
            get
            {
                if (layer > 1)
                {
                    return true;
                }
                for (int i = 0; i < levelMaps.Count; i++)
                {
                    if (levelMaps[i].isPassed)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// End time is midnight at the start of the start date plus heroPathLastTime seconds. The
        /// hour of _startTime is ignored: a start at 14:30 with 86400 seconds ends at midnight of
        /// the next day.
        /// </summary>
        public static DateTime GetEndTime()
        {
            var time = new DateTime(_startTime.Year, _startTime.Month, _startTime.Day, 0, 0, 0);
            return time.AddSeconds(ProjectDefined.GetInstance().heroPathLastTime);
        }

        /// <summary>
        /// Resets the run state without touching _startTime or battleResultInfo. It also
        /// unsubscribes OnTimeReset, so every caller that wants to keep receiving resets must
        /// subscribe again afterwards, as Init and OnInitInfoBack do.
        /// </summary>
        public static void Clear()
        {
            isQuick = false;
            isInit = false;
            lastActionTime = DateTime.MinValue;
            levelMaps.Clear();
            groupList.Clear();
            buffList.Clear();
            heros.Clear();
            addHeros.Clear();
            chooseBuffs.Clear();
            layer = 1;
            // Removing here and adding back in Init and OnInitInfoBack keeps the reset handler
            // from stacking up across repeated loads.
            TimeManager.RemoveTimeResetListener(OnTimeReset);
        }

        /// <summary>
        /// Only the Zero reset triggers a full reload; other reset kinds are ignored.
        /// </summary>
        static void OnTimeReset(TimeResetType obj)
        {
            if (obj == TimeResetType.Zero)
            {
                Init();
            }
        }

        /// <summary>
        /// Heroes that can be sent into a fight: the player's heroes that can fight, are at or
        /// above heroPathHeroLevelLimit and are not dead in this run, followed by granted heroes
        /// that are still alive.
        /// </summary>
        public static List<HeroInfo> GetHeroPathPVEHeros()
        {
            var fitHeroes = new List<HeroInfo>();
            var heroList = HotfixHeroManager.GetCanFightHeroList();
            for (int i = 0; i < heroList.Count; i++)
            {
                // IsHeroDie returns false for any uid not in heros, so a hero the run never
                // reported is treated as alive.
                if (heroList[i].level >= ProjectDefined.GetInstance().heroPathHeroLevelLimit && !IsHeroDie(heroList[i].uid))
                {
                    fitHeroes.Add(heroList[i]);
                }
            }
            fitHeroes.AddRange(GetAddAliveHeros());
            return fitHeroes;
        }

        /// <summary>
        /// Unlike GetHeroPathPVEHeros, this keeps dead heroes. It takes every owned hero at or
        /// above the level limit from HeroManager, without the can-fight filter, and then appends
        /// all granted heroes.
        /// </summary>
        public static List<HeroInfo> GetHeroPathPVEAllHeros()
        {
            var allHeroes = new List<HeroInfo>();
            var heroList = HeroManager.GetList();
            for (int i = 0; i < heroList.Count; i++)
            {
                if (heroList[i].level >= ProjectDefined.GetInstance().heroPathHeroLevelLimit)
                {
                    allHeroes.Add(heroList[i]);
                }
            }
            allHeroes.AddRange(GetAddHeros());
            return allHeroes;
        }

        private static List<HeroPathHeroInfo> CreateTestHeroData()
        {
            var heroList = new List<HeroPathHeroInfo>();

            HeroPathHeroInfo info = new HeroPathHeroInfo();
            info.info = new HeroInfo();
            info.info.unitId = 1101;
            info.info.uid = 11000012;
            info.hpRatio = 1;
            heroList.Add(info);

            HeroPathHeroInfo info1 = new HeroPathHeroInfo();
            info1.info = new HeroInfo();
            info1.info.unitId = 1102;
            info1.info.uid = 11000013;
            info1.hpRatio = 0f;
            info1.isDie = true;
            heroList.Add(info1);

            HeroPathHeroInfo info2 = new HeroPathHeroInfo();
            info2.info = new HeroInfo();
            info2.info.unitId = 1103;
            info2.info.uid = 11000014;
            info2.hpRatio = 1f;
            heroList.Add(info2);

            HeroPathHeroInfo info3 = new HeroPathHeroInfo();
            info3.info = new HeroInfo();
            info3.info.unitId = 1104;
            info3.info.uid = 11000015;
            info3.hpRatio = 1f;
            heroList.Add(info3);

            return heroList;
        }

        /// <summary>
        /// A node counts as past only through its isPassed flag; group and index are not
        /// considered.
        /// </summary>
        public static bool IsPastNode(HeroPathPVENode node)
        {
            return node.isPassed;
        }

        /// <summary>
        /// Linear search of heros by uid; the first match decides. An unknown uid yields false.
        /// </summary>
        public static bool IsHeroDie(uint heroUid)
        {
            for (int i = 0; i < heros.Count; i++)
            {
                if (heros[i].info.uid == heroUid)
                {
                    return heros[i].isDie;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects dead heroes of both kinds, own and granted, in the order they appear in heros.
        /// </summary>
        public static List<HeroInfo> DieHeroInfo()
        {
            var dieHeroes = new List<HeroInfo>();
            foreach (var hero in heros)
            {
                if (hero.isDie)
                {
                    dieHeroes.Add(hero.info);
                }
            }
            return dieHeroes;
        }

        /// <summary>
        /// Granted heroes still alive in this run, returned as plain HeroInfo; GetHeroPathPVEHeros
        /// appends them after the player's own heroes.
        /// </summary>
        public static List<HeroInfo> GetAddAliveHeros()
        {
            var aliveHeroes = new List<HeroInfo>();

            foreach (var hero in addHeros)
            {
                if (!hero.isDie)
                {
                    aliveHeroes.Add(hero.info);
                }
            }

            return aliveHeroes;
        }


        /// <summary>
        /// All granted heroes, dead or alive, as plain HeroInfo.
        /// </summary>
        public static List<HeroInfo> GetAddHeros()
        {
            var addedHeroes = new List<HeroInfo>();

            foreach (var hero in addHeros)
            {
                addedHeroes.Add(hero.info);
            }

            return addedHeroes;
        }

        private static List<HeroPathPVENode> CreateTestMapData()
        {
            var nodes = new List<HeroPathPVENode>();

            //**************添加英雄测试*******************
            HeroPathPVENode data5 = new HeroPathPVENode();
            data5.group = 1;
            data5.idx = 1;
            data5.NodeType = HeroPathPVENodeType.AddHero;
            data5.isPassed = true;
            data5.addHero = new List<HeroInfo>();
            var info = new HeroInfo();
            info.unitId = 1101;
            data5.addHero.Add(info);
            var info1 = new HeroInfo();
            info1.unitId = 1102;
            data5.addHero.Add(info1);
            var info2 = new HeroInfo();
            info2.unitId = 1103;
            data5.addHero.Add(info2);
            nodes.Add(data5);

            //**************商城测试*******************
            HeroPathPVENode data = new HeroPathPVENode();
            data.group = 1;
            data.idx = 2;
            data.NodeType = HeroPathPVENodeType.Store;
            data.shopItems = new List<uint>() { 1, 2, 3 };
            nodes.Add(data);

            //***************复活测试******************
            HeroPathPVENode data1 = new HeroPathPVENode();
            data1.group = 2;
            data1.idx = 1;
            data1.NodeType = HeroPathPVENodeType.Revive;
            nodes.Add(data1);

            //***************治疗测试******************
            HeroPathPVENode data2 = new HeroPathPVENode();
            data2.group = 2;
            data2.idx = 2;
            data2.NodeType = HeroPathPVENodeType.Heal;
            nodes.Add(data2);

            //***************战斗测试******************
            HeroPathPVENode data3 = new HeroPathPVENode();
            data3.group = 2;
            data3.idx = 3;
            data3.NodeType = HeroPathPVENodeType.EasyEnmey;
            data3.enmeyId = 1;
            nodes.Add(data3);

            HeroPathPVENode data4 = new HeroPathPVENode();
            data4.group = 3;
            data4.idx = 1;
            data4.enmeyId = 2;
            data4.NodeType = HeroPathPVENodeType.EasyEnmey;
            nodes.Add(data4);

            HeroPathPVENode data5_1 = new HeroPathPVENode();
            data5_1.group = 3;
            data5_1.idx = 2;
            data5_1.enmeyId = 3;
            data5_1.NodeType = HeroPathPVENodeType.EasyEnmey;
            nodes.Add(data5_1);

            HeroPathPVENode data6 = new HeroPathPVENode();
            data6.group = 4;
            data6.idx = 1;
            data6.enmeyId = 4;
            data6.NodeType = HeroPathPVENodeType.EasyEnmey;
            nodes.Add(data6);

            HeroPathPVENode data7 = new HeroPathPVENode();
            data7.group = 4;
            data7.idx = 2;
            data7.enmeyId = 5;
            data7.NodeType = HeroPathPVENodeType.EasyEnmey;
            nodes.Add(data7);

            HeroPathPVENode data8 = new HeroPathPVENode();
            data8.group = 4;
            data8.idx = 3;
            data8.enmeyId = 6;
            data8.NodeType = HeroPathPVENodeType.EasyEnmey;
            nodes.Add(data8);

            return nodes;
        }

        /// <summary>
        /// Because levelMaps is ordered by group, the last passed node that is not a box is the
        /// deepest node reached. It is null when nothing has been passed yet.
        /// </summary>
        public static HeroPathPVENode GetCurrentNode()
        {
            HeroPathPVENode currentNode = null;
            for (int i = 0; i < levelMaps.Count; i++)
            {
                if (levelMaps[i].isPassed && levelMaps[i].NodeType != HeroPathPVENodeType.box)
                {
                    currentNode = levelMaps[i];
                }
            }
            return currentNode;
        }

        /// <summary>
        /// Returns the last node in the list. With a map built by InitMap, that is the single node
        /// of group BossLevel + 1. It is null when the map is empty.
        /// </summary>
        public static HeroPathPVENode GetBoxNode()
        {
            if (levelMaps.Count > 0)
            {
                return levelMaps[levelMaps.Count - 1];
            }
            return null;
        }

        /// <summary>
        /// Returns the first passed node in the given group, which is the branch chosen on that
        /// layer, or null if none in the group is passed.
        /// </summary>
        public static HeroPathPVENode GetChoosedNode(int group)
        {
            HeroPathPVENode choosedNode = null;

            for (int i = 0; i < levelMaps.Count; i++)
            {
                if (levelMaps[i].isPassed && levelMaps[i].group == group)
                {
                    choosedNode = levelMaps[i];
                    return choosedNode;
                }
            }
            return choosedNode;
        }

        /// <summary>
        /// Entry point for loading. The state is cleared and re-subscribed right away, but the map
        /// and the heroes are only filled when the c4301 reply arrives, and only if the function is
        /// open for the player.
        /// </summary>
        public static void Init()
        {
            Clear();
            TimeManager.AddTimeResetListener(OnTimeReset);
            if (LevelOpenVerify.IsOpen(FuncFixedId.HeroPathPVE))
            {
                ReqInitInfo();
            }
        }

        /// <summary>
        /// Builds the node skeleton: group, index and nothing else. Content comes from the server
        /// reply afterwards. Since OnInitInfoBack calls Clear first, levelMaps is empty there and
        /// the else branch runs.
        /// </summary>
        static void InitMap()
        {
            if (levelMaps.Count > 0)
            {
                foreach (var node in levelMaps)
                {
                    node.Clear();
                }
            }
            else
            {
                // With BossLevel 10 the loop runs for i = 0..10, giving groups 1..11. Groups 1, 3,
                // 5, 7 and 9 get two nodes, groups 2, 4, 6 and 8 get three, group 10 (the boss)
                // and group 11 get one each, for 24 nodes in total.
                for (int i = 0; i < BossLevel + 1; i++)
                {
                    //Boss层 
                    if (i == BossLevel - 1)
                    {
                        // i == BossLevel - 1 is group 10: a single node with index 1.
                        HeroPathPVENode node = new HeroPathPVENode();
                        node.group = (uint)(i + 1);
                        node.idx = 1;
                        levelMaps.Add(node);
                        continue;
                    }
                    //结算层
                    if (i == BossLevel - 1 + 1)
                    {
                        // i == BossLevel is group 11, the layer after the boss: again a single
                        // node, which GetBoxNode and ReqGetBox address.
                        HeroPathPVENode node = new HeroPathPVENode();
                        node.group = (uint)(i + 1);
                        node.idx = 1;
                        levelMaps.Add(node);
                        continue;
                    }

                    //双号层
                    if (i % 2 == 0)
                    {
                        // Even i means an odd group number, so groups 1, 3, 5, 7 and 9 get indexes
                        // 1 and 2.
                        for (int j = 0; j < 2; j++)
                        {
                            HeroPathPVENode node = new HeroPathPVENode();
                            node.group = (uint)(i + 1);
                            node.idx = (uint)(j + 1);
                            levelMaps.Add(node);
                        }
                    }
                    //单号层
                    else
                    {
                        // Odd i means an even group number, so groups 2, 4, 6 and 8 get indexes 1,
                        // 2 and 3.
                        for (int j = 0; j < 3; j++)
                        {
                            HeroPathPVENode node = new HeroPathPVENode();
                            node.group = (uint)(i + 1);
                            node.idx = (uint)(j + 1);
                            levelMaps.Add(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear lookup by group and index; returns null when no node matches, including index 0
        /// or a wrapped uint from GetNearNode2.
        /// </summary>
        public static HeroPathPVENode GetNode(uint group, uint idx)
        {
            for (int i = 0; i < levelMaps.Count; i++)
            {
                if (levelMaps[i].group == group && levelMaps[i].idx == idx)
                {
                    return levelMaps[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Refills a caller-owned list with the nodes of one group in index order; a null list is
        /// ignored so nothing is allocated here.
        /// </summary>
        public static void GetGroupNodes(uint group, List<HeroPathPVENode> list)
        {
            if (list == null)
            {
                return;
            }
            list.Clear();
            for (int i = 0; i < levelMaps.Count; i++)
            {
                if (levelMaps[i].group == group)
                {
                    list.Add(levelMaps[i]);
                }
            }
        }

        /// <summary>
        /// Returns the tracked record for a uid, or null when the uid is in neither HeroList nor
        /// MyHpList.
        /// </summary>
        public static HeroPathHeroInfo GetHeroInfo(uint uid)
        {
            var hero = heros.Find((HeroPathHeroInfo p) => { return p.info.uid == uid; });
            if (hero != null)
            {
                return hero;
            }
            return null;
        }

        /// <summary>
        /// Convenience overload that takes group and index from an existing node.
        /// </summary>
        public static HeroPathPVENode GetNearNode(bool per, bool up, HeroPathPVENode nodeData)
        {
            return GetNearNode2(per, up, nodeData.group, nodeData.idx);
        }

        /// <summary>
        /// Finds a linked node on the previous layer (per) or the next layer (otherwise), on the
        /// upper or lower side. Even groups have three nodes and their odd neighbours two, so the
        /// index shifts by one. From an even group, up means index - 1 and down means the same
        /// index: (2,1) up gives (1,0), which does not exist, so null; (2,1) down gives (1,1). From
        /// an odd group, up keeps the index and down means index + 1: (3,1) up gives (2,1), down
        /// gives (2,2).
        /// </summary>
        public static HeroPathPVENode GetNearNode2(bool per, bool up, uint group, uint index)
        {
            if (group % 2 == 0)
            {
                //前一个
                if (per)
                {
                    if (up)
                    {
                        return GetNode(group - 1, index - 1);
                    }
                    else
                    {
                        return GetNode(group - 1, index);
                    }
                }
                //后一个
                else
                {
                    if (up)
                    {
                        return GetNode(group + 1, index - 1);
                    }
                    else
                    {
                        return GetNode(group + 1, index);
                    }
                }
            }
            else
            {
                //前一个
                if (per)
                {
                    // Group 1 is the first layer, so it has no previous layer.
                    if (group == 1)
                    {
                        return null;
                    }
                    if (up)
                    {
                        return GetNode(group - 1, index + 0);
                    }
                    else
                    {
                        return GetNode(group - 1, index + 1);
                    }
                }
                //后一个
                else
                {
                    if (up)
                    {
                        return GetNode(group + 1, index + 0);
                    }
                    else
                    {
                        return GetNode(group + 1, index + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Asks the server for the full run state. Every action reply in this class calls it again
        /// so the local state reloads after each change.
        /// </summary>
        public static void ReqInitInfo()
        {
            SocketConnection.SendAsyncDiscRetry("c4301", null, OnInitInfoBack);
        }

        /// <summary>
        /// Applies the c4301 reply. The order is Clear, re-subscribe, rebuild the skeleton, then
        /// fill nodes and heroes, then derive groupList, and only then restore the lineup and raise
        /// OnInit, so listeners see complete data.
        /// </summary>
        static void OnInitInfoBack(SpRpcResult result)
        {
            Clear();
            TimeManager.AddTimeResetListener(OnTimeReset);
            InitMap();
            isInit = true;
            SpObject data = result.Data;
            if (data["StartTime"] != null)
            {
                // StartTime comes as a long and is converted to server-local time before
                // GetEndTime reads its date.
                _startTime = TimeUtil.ToServerLocalDateTime(data["StartTime"].AsLong());
            }

            if (data["Layer"] != null)
            {
                layer = data["Layer"].AsUint();
            }

            // Offered and owned buffs are replaced outright. A missing field leaves the list
            // empty, not stale.
            chooseBuffs.Clear();
            if (data["BuffRandom"] != null)
            {
                var randomBuffIds = SpUtil.ToUintArray(data["BuffRandom"]);
                chooseBuffs.AddRange(randomBuffIds);
            }


            buffList.Clear();
            if (data["Buff"] != null)
            {
                var buffIds = SpUtil.ToUintArray(data["Buff"]);
                buffList.AddRange(buffIds);
            }

            if (data["LevelList"] != null)
            {
                var levelArray = SpUtil.ToSpObjectArray(data["LevelList"]);
                foreach (var item in levelArray)
                {
                    // Entries without both Level and Index are skipped silently; entries pointing
                    // at a node the skeleton lacks are logged and skipped.
                    if (item["Level"] != null && item["Index"] != null)
                    {
                        var group = item["Level"].AsUint();
                        var idx = item["Index"].AsUint();
                        var node = GetNode(group, idx);
                        if (node == null)
                        {
                            Debug.LogError("节点位置错误:" + group + "," + idx);
                        }
                        else
                        {
                            if (item["Type"] != null)
                            {
                                var type = item["Type"].AsInt();
                                // Type arrives as an int and is narrowed to a byte for NodeType.
                                node.NodeType = (byte)type;
                            }

                            if (item["Id"] != null)
                            {
                                var id = item["Id"].AsUint();
                                node.enmeyId = id;
                            }

                            if (item["EnemyList"] != null)
                            {
                                SpObject[] enemyList = SpUtil.ToSpObjectArray(item["EnemyList"]);
                                // enemyInfos is only replaced when the list has entries. A present
                                // but empty EnemyList leaves the node's previous value as is.
                                if (enemyList != null && enemyList.Length != 0)
                                {
                                    node.enemyInfos = new List<HeroPathPVEEnenmyInfo>();
                                    foreach (var enemy in enemyList)
                                    {
                                        var enemyInfo = new HeroPathPVEEnenmyInfo();
                                        if (enemy["Pos"] != null)
                                        {
                                            enemyInfo.pos = enemy["Pos"].AsInt();
                                        }
                                        if (enemy["Id"] != null)
                                        {
                                            enemyInfo.id = enemy["Id"].AsUint();
                                        }
                                        if (enemy["Hp"] != null)
                                        {
                                            enemyInfo.hp = enemy["Hp"].AsInt();
                                        }
                                        if (enemy["HpMax"] != null)
                                        {
                                            enemyInfo.hpMax = enemy["HpMax"].AsInt();
                                        }
                                        node.enemyInfos.Add(enemyInfo);
                                    }
                                }
                            }

                            if (item["IsPass"] != null)
                            {
                                var isPass = item["IsPass"].AsBoolean();
                                node.isPassed = isPass;
                            }

                            if (item["Hero"] != null)
                            {
                                // Granted-hero offers on an AddHero node come as a JSON string
                                // holding an array of objects with UnitId, Rank and Level, not as
                                // protocol fields.
                                var hero = JsonUtil.jsonDecode(item["Hero"].AsString()) as ArrayList;
                                if (hero != null)
                                {
                                    // The magic definitions are read from the private _magicDict
                                    // field of EquipDefined through GetPrivateField; AddEquip uses
                                    // them for part-5 equipment.
                                    var magicDic = EquipDefined.GetInstance().GetPrivateField("_magicDict") as Dictionary<uint, EquipMagicDefinition>;
                                    node.addHero = new List<HeroInfo>();
                                    for (int i = 0; i < hero.Count; i++)
                                    {
                                        var heroItem = hero[i] as Hashtable;
                                        var unitId = Convert.ToUInt32(heroItem["UnitId"]);
                                        var rank = Convert.ToUInt32(heroItem["Rank"]);
                                        var levl = Convert.ToUInt32(heroItem["Level"]);
                                        var info = new HeroInfo();
                                        info.unitId = unitId;
                                        info.rank = (byte)rank;
                                        info.level = levl;
                                        node.addHero.Add(info);
                                        
                                        // Equipment is derived from rank and the advance level
                                        // from level, using HeroPathPVEDefined tables, so the
                                        // offered hero shows a full loadout.
                                        List<uint> equips = HeroPathPVEDefined.GetInstance().GetHeroEquipes(info.rank);
                                        uint advanced = HeroPathPVEDefined.GetInstance().GetAdvance(info.level);
                                        info.advanced = (byte)advanced;
                                        info.equipTotalList = new List<EquipInfo>();
                                        AddEquip(magicDic, info, equips);
                                        
                                    }
                                }
                            }

                            if (item["Shop"] != null)
                            {
                                var shopItems = SpUtil.ToUintArray(item["Shop"]);
                                node.shopItems = new List<uint>();
                                node.shopItems.AddRange(shopItems);
                            }
                        }
                    }
                }
            }

            if (data["HeroList"] != null)
            {
                // Granted heroes get the same treatment as offers on AddHero nodes, and each
                // record is appended to both addHeros and heros before its fields are filled.
                var magicDic = EquipDefined.GetInstance().GetPrivateField("_magicDict") as Dictionary<uint, EquipMagicDefinition>;
                var heroArray = SpUtil.ToSpObjectArray(data["HeroList"]);
                foreach (var item in heroArray)
                {
                    HeroPathHeroInfo info = new HeroPathHeroInfo();
                    HeroInfo fakeInfo = new HeroInfo();
                    info.info = fakeInfo;
                    // Marks the HeroInfo as a granted run hero in passHotData; the same key is
                    // written again below.
                    fakeInfo.passHotData["IsAdd2"] = "1";
                    addHeros.Add(info);
                    heros.Add(info);
                    if (item["Id"] != null)
                    {
                        var id = item["Id"].AsUint();
                        // uid is the server Id plus UidAdd, e.g. Id 7 becomes 100000007;
                        // ReqFightNode subtracts the offset again before sending.
                        fakeInfo.uid = id + UidAdd;
                    }
                    if (item["UnitId"] != null)
                    {
                        var unitid = item["UnitId"].AsUint();
                        fakeInfo.unitId = unitid;
                    }
                    if (item["Rank"] != null)
                    {
                        var rank = item["Rank"].AsUint();
                        fakeInfo.rank = (byte)rank;
                    }
                    if (item["Level"] != null)
                    {
                        var level = item["Level"].AsUint();
                        fakeInfo.level = level;
                    }

                    fakeInfo.passHotData["IsAdd2"] = "1";
                    List<uint> equips = HeroPathPVEDefined.GetInstance().GetHeroEquipes(fakeInfo.rank);
                    uint advanced = HeroPathPVEDefined.GetInstance().GetAdvance(fakeInfo.level);
                    fakeInfo.advanced = (byte)advanced;
                    fakeInfo.equipTotalList = new List<EquipInfo>();
                    AddEquip(magicDic, fakeInfo, equips);

                    // Hp defaults to full when the field is absent. The server sends hp scaled by
                    // 10000, so 2500 becomes 0.25. Any value of 0 or below marks the hero dead.
                    info.hpRatio = 1;
                    if (item["hp"] != null)
                    {
                        var hp = (float)item["hp"].AsInt() / 10000;
                        info.hpRatio = hp;
                    }
                    if (info.hpRatio <= 0)
                    {
                        info.isDie = true;
                    }
                    else
                    {
                        info.isDie = false;
                    }
                }
            }

            // Hp of the player's own heroes. A hero not yet in heros is taken from HeroManager and
            // added; a uid unknown to HeroManager is logged and skipped.
            if (data["MyHpList"] != null)
            {
                var hpArray = SpUtil.ToSpObjectArray(data["MyHpList"]);
                foreach (var item in hpArray)
                {
                    if (item["Uid"] != null && item["hp"] != null)
                    {
                        var heroUid = item["Uid"].AsUint();
                        var hp = (float)item["hp"].AsInt() / 10000;
                        var hero = heros.Find((HeroPathHeroInfo p) => { return p.info.uid == heroUid; });
                        if (hero == null)
                        {
                            HeroInfo rew = HeroManager.GetInfoByUid(heroUid);
                            if (rew != null)
                            {
                                hero = new HeroPathHeroInfo();
                                hero.info = rew;

                                heros.Add(hero);
                            }
                            else
                            {
                                Debug.LogWarning("不存在的英雄" + UserManager.roleId + " :" +  heroUid);
                                continue;
                            }
                        }
                        hero.hpRatio = hp;
                        // Only an exact 0 marks an own hero dead here; a negative value only sets
                        // hpRatio.
                        if (hp == 0)
                        {
                            hero.isDie = true;
                        }
                    }
                }
            }

            // groupList is derived from the freshly built skeleton, one entry per distinct group
            // in map order.
            for (int i = 0; i < levelMaps.Count; i++)
            {
                if (!groupList.Contains(levelMaps[i].group))
                {
                    groupList.Add(levelMaps[i].group);
                }
            }

            // A missing IsQuick field means false.
            if(data["IsQuick"] != null)
            {
                isQuick = data["IsQuick"].AsBoolean();
            }
            else
            {
                isQuick = false;
            }

            // The saved lineup is restored only after heros is filled, because ReadFightSetting
            // checks each saved hero against this run's death and hp data.
            ReadFightSetting();
            DispatchInit();
        }

        /// <summary>
        /// Turns equipment ids into entries on the hero's equipTotalList. Ids without a definition
        /// are skipped. Part 5 becomes a MagicInfo carrying the first key of magicDic in
        /// enumeration order as its magic attribute. Part 6, and every part other than 5 and 6,
        /// becomes a plain EquipInfo.
        /// </summary>
        static void AddEquip(Dictionary<uint, EquipMagicDefinition> magicDic, HeroInfo heroInfo, List<uint> equips)
        {
            foreach (var equipId in equips)
            {
                EquipDefinition def = EquipDefined.GetInstance().GetEquipDefinition(equipId);
                if (def != null)
                {
                    if (def.part != 5 && def.part != 6)
                    {
                        EquipInfo info = new EquipInfo();
                        info.equipId = equipId;
                        heroInfo.equipTotalList.Add(info);
                    }
                    else if (def.part == 5)
                    {
                        MagicInfo magicInfo = new MagicInfo();
                        magicInfo.equipId = equipId;
                        foreach (var item in magicDic)
                        {
                            magicInfo.magicAttrId = item.Key;
                            //跳出循环，获取第一个魔法id
                            break;
                        }
                        heroInfo.equipTotalList.Add(magicInfo);
                    }
                    else if (def.part == 6)
                    {
                        EquipInfo info = new EquipInfo();
                        info.equipId = equipId;
                        heroInfo.equipTotalList.Add(info);
                    }
                }
            }
        }

        /// <summary>
        /// Persists the current lineup to player prefs as JSON of the form {"h": {cellIndex: {"i":
        /// heroUid}}}, with pets stored as {"p": petUid} under their cell. Slots with uid 0 are
        /// skipped.
        /// </summary>
        public static void SaveFightSetting()
        {
            Hashtable all = new Hashtable();
            Hashtable heroTable = new Hashtable();
            all["h"] = heroTable;

            if (HotFightSettingHandler.heroPathPVEInfo != null)
            {
                for (int i = 0; i < HotFightSettingHandler.heroPathPVEInfo.list.Count; i++)
                {
                    FightPositionInfo fight = HotFightSettingHandler.heroPathPVEInfo.list[i];
                    if (fight.uid != 0)
                    {
                        Hashtable heroEntry = new Hashtable();
                        heroEntry["i"] = fight.uid;
                        // The table is keyed by cell index, so a pet written below to the same
                        // cell replaces the hero entry for that cell.
                        heroTable[fight.cellIndex] = heroEntry;
                    }
                }

                for (int i = 0; i < HotFightSettingHandler.heroPathPVEInfo.petList.Count; i++)
                {
                    FightPositionInfo fight = HotFightSettingHandler.heroPathPVEInfo.petList[i];
                    if (fight.uid != 0)
                    {
                        Hashtable petEntry = new Hashtable();
                        petEntry["p"] = fight.uid;
                        heroTable[fight.cellIndex] = petEntry;
                    }
                }
            }
            // The whole table is rewritten each time. With no current setting it stores an empty
            // "h" table.
            HotfixPlayerPrefsUtil.SetHeroPathPVEFightJson(JsonUtil.jsonEncode(all));
        }

        /// <summary>
        /// Rebuilds the lineup from the JSON written by SaveFightSetting and hands it to
        /// HotFightSettingHandler. Any exception while parsing skips the hand-over, and the handler
        /// keeps whatever setting it had.
        /// </summary>
        public static void ReadFightSetting()
        {
            string json = HotfixPlayerPrefsUtil.GetHeroPathPVEFightJson();
            if (!string.IsNullOrEmpty(json))
            {
                FightSettingInfo all = new FightSettingInfo();
                all.list = new List<FightPositionInfo>();
                try
                {
                    var jsonTable = JsonUtil.jsonDecode(json) as Hashtable;
                    if (jsonTable.ContainsKey("h"))
                    {
                        var heroTable = jsonTable["h"] as Hashtable;
                        foreach (DictionaryEntry item in heroTable)
                        {
                            // After the JSON round trip the cell keys are strings, so
                            // Convert.ToInt32 turns them back into cell indexes.
                            var cellId = Convert.ToInt32(item.Key);
                            var value = item.Value as Hashtable;
                            if (value.ContainsKey("i"))
                            {
                                var id = Convert.ToUInt32(value["i"]);

                                // A tracked hero that is dead or has a zero hp ratio is dropped
                                // from the lineup. An untracked uid above UidAdd is a granted hero
                                // this run no longer has and is dropped too. An untracked uid at
                                // or below UidAdd is an own hero with no run data and is kept.
                                HeroPathHeroInfo hero = GetHeroInfo(id);
                                if (hero != null)
                                {
                                    if (hero.isDie)
                                    {
                                        continue;
                                    }
                                    else if (hero.hpRatio == 0)
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (id > UidAdd)
                                    {
                                        continue;
                                    }
                                }
                                if (id != 0)
                                {
                                    FightPositionInfo fight = new FightPositionInfo();
                                    fight.uid = id;
                                    fight.cellIndex = cellId;
                                    all.list.Add(fight);
                                }
                            }
                            else if (value.ContainsKey("p"))
                            {
                                var id = Convert.ToUInt32(value["p"]);
                                if (id != 0)
                                {
                                    FightPositionInfo fight = new FightPositionInfo();
                                    fight.uid = id;
                                    fight.cellIndex = cellId;
                                    all.petList.Add(fight);
                                }
                            }
                        }
                    }
                    // Called only on a successful parse, so a corrupt JSON string leaves the
                    // previous lineup untouched.
                    HotFightSettingHandler.SetHeroPathPVEInfo(all);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Enters a node. The node must exist in the local map, otherwise nothing is sent. Only idx
        /// goes on the wire as Index. Tag comes from parm2 when given, else from parm as a
        /// one-element list, and is omitted when parm is -1.
        /// </summary>
        public static void ReqEnterNode(uint group, uint idx, int parm = -1, List<uint> parm2 = null)
        {
            HeroPathPVENode targetNode = GetNode(group, idx);
            if (targetNode == null)
            {
                return;
            }
            // The current node is captured before sending, so the callback sees the node reached
            // before this step, not after it.
            HeroPathPVENode currentNode = GetCurrentNode();
            // On success the node action is announced and the full state is reloaded; the reply
            // body itself is not read.
            System.Action<SpRpcResult> onBack = delegate (SpRpcResult r)
            {
                HandleEnterNodeData(parm, targetNode, currentNode);
                DispatchNodeAction(group, idx);
                ReqInitInfo();
            };

            if (parm2 != null)
            {
                SpList<uint> parmList = new SpList<uint>(parm2);
                SpTable tbale = new SpTable("Index", idx, "Tag", parmList);
                SocketConnection.SendAsyncDiscRetry("c4302", tbale, onBack);
            }
            else if (parm == -1)
            {
                SpTable tbale = new SpTable("Index", idx);
                SocketConnection.SendAsyncDiscRetry("c4302", tbale, onBack);
            }
            else
            {
                SpList<uint> parmList = new SpList<uint>(new List<uint>() { ((uint)parm) });
                SpTable tbale = new SpTable("Index", idx, "Tag", parmList);
                SocketConnection.SendAsyncDiscRetry("c4302", tbale, onBack);
            }
        }

        private static void HandleEnterNodeData(int parm, HeroPathPVENode targetNode, HeroPathPVENode currentNode)
        {
            if (targetNode.NodeType == HeroPathPVENodeType.Revive ||
                targetNode.NodeType == HeroPathPVENodeType.EasyEnmey ||
                targetNode.NodeType == HeroPathPVENodeType.HardEnmey ||
               targetNode.NodeType == HeroPathPVENodeType.Heal ||
               targetNode.NodeType == HeroPathPVENodeType.Store)
            {
            }
            else if (targetNode.NodeType == HeroPathPVENodeType.AddHero)
            {

            }
            else
            {

            }
        }

        /// <summary>
        /// Chooses a buff. Local state changes only in the reply callback: any held buff of the
        /// same type is removed, the new one is added, the offered list is emptied, and
        /// OnChooseBuff fires.
        /// </summary>
        public static void ReqChooseBuff(uint buffid)
        {
            System.Action<SpRpcResult> onBack = delegate (SpRpcResult r)
            {
                var def = HeroPathPVEDefined.GetInstance().GetBuffDef(buffid);
                // The loop walks backwards so RemoveAt does not skip entries. Example: held [A
                // type 1, B type 2], choosing C of type 1 leaves [B, C].
                for (int i = buffList.Count - 1; i >= 0; i--)
                {
                    var sameTypeDef = HeroPathPVEDefined.GetInstance().GetBuffDef(buffList[i]);
                    if (sameTypeDef.type == def.type)
                    {
                        buffList.RemoveAt(i);
                    }
                }
                buffList.Add(buffid);
                chooseBuffs.Clear();
                DispatchNodeAction(buffid);
            };
            SpTable tbale = new SpTable("BuffId", buffid);
            SocketConnection.SendAsyncDiscRetry("c4305", tbale, onBack);
        }

        /// <summary>
        /// The revive item id comes from project config; ReqRevive spends one of it.
        /// </summary>
        public static uint ReviveItemId
        {
            get
            {
                return HotProjectDefined.heroPathPVEReviveItemId;
            }
        }

        /// <summary>
        /// Sums the fight power of the given heroes with the first pet of the lineup attached. For
        /// each hero, passHotData["Pet"] is set to the pet uid while fightPower is read and reset
        /// to "0" afterwards. A null or empty list gives 0.
        /// </summary>
        public static long GetAllFightPower(List<HeroInfo> list)
        {
            long maxFight = 0;
            FightSettingInfo setting = HotFightSettingHandler.heroPathPVEInfo;
            if (list == null || list.Count == 0)
            {
                return 0;
            }
            uint petUid = 0;
            if (setting != null && setting.petList.Count > 0)
            {
                petUid = setting.petList[0].uid;
            }
            if (petUid != 0)
            {
                PetNewManager.GetPetInfoByUid(petUid);
            }
            for (int i = 0; i < list.Count; i++)
            {
                var h = HeroManager.GetInfoByUid(list[i].uid);
                // The run's own record takes precedence over the HeroManager entry, so granted
                // heroes, which HeroManager does not know, are counted too; a hero in neither
                // source adds nothing.
                HeroPathHeroInfo hero = heros.Find((HeroPathHeroInfo p) => { return p.info.uid == list[i].uid; });
                if (hero != null)
                {
                    hero.info.passHotData["Pet"] = petUid.ToString();
                    // An exception while computing fightPower is swallowed, and that hero then
                    // adds 0 to the total.
                    try
                    {
                        maxFight += hero.info.fightPower;
                    }
                    catch
                    {

                    }
                    hero.info.passHotData["Pet"] = "0";
                    continue;
                }
                if (h != null)
                {
                    h.passHotData["Pet"] = petUid.ToString();
                    try
                    {
                        maxFight += h.fightPower;
                    }
                    catch
                    {

                    }
                    h.passHotData["Pet"] = "0";
                }
            }
            return maxFight;
        }

        /// <summary>
        /// Spends one revive item only when at least one is held; with none, nothing is sent. Local
        /// hero state is not touched here.
        /// </summary>
        public static void ReqRevive()
        {
            if (ItemManager.GetItemCount(ReviveItemId) > 0)
            {
                ItemManager.UseItemToServer(ReviveItemId, 1);
            }
        }

        /// <summary>
        /// Marks every tracked hero, own and granted, alive at full hp (ratio 1).
        /// </summary>
        public static void RevieAllHero()
        {
            foreach (var h in heros)
            {
                h.isDie = false;
                h.hpRatio = 1;
            }
        }

        /// <summary>
        /// Claims the reward box after the boss. PropertyManager.OpenGet runs before the request
        /// and ShowItemList in the reply, which brackets the items gained by this request. The
        /// request is c4302 with Index 1.
        /// </summary>
        public static void ReqGetBox(uint id)
        {
            System.Action<SpRpcResult> onBack =
            delegate (SpRpcResult r) {
                PropertyManager.ShowItemList();
                // Group BossLevel + 1 is the single-node layer after the boss built by InitMap, so
                // marking it passed ends the layer locally before the reload.
                GetNode(BossLevel + 1, 1).isPassed = true;
                DispatchOnClearLayer((int)layer);
                DispatchGetBox();
                ReqInitInfo();
                return;
            };
            PropertyManager.OpenGet();
            SpTable tbale = new SpTable("Index", 1);
            SocketConnection.SendAsyncDiscRetry("c4302", tbale, onBack);
        }

        /// <summary>
        /// Starts a fight on a node of the given index. It does nothing without a current lineup.
        /// It builds the HeroList and PetList from the lineup, saves the lineup, starts watching
        /// for the fight and sends c4310.
        /// </summary>
        public static void ReqFightNode(uint index, bool isSkipFight = false)
        {
            if (HotFightSettingHandler.heroPathPVEInfo == null)
            {
                return;
            }
            PropertyManager.OpenGet();
            FightSettingInfo info = HotFightSettingHandler.heroPathPVEInfo;
            SpTable tbale = new SpTable();
            tbale.Insert("Index", index);

            List<SpObject> hero = new List<SpObject>();
            for (int i = 0; i < info.list.Count; i++)
            {
                var fight = info.list[i];
                var hfight = GetHeroInfo(fight.uid);
                // Tracked heroes that are dead or at 0 hp are left out of the request, even though
                // they are still in the saved lineup.
                if (hfight != null && hfight.info != null)
                {
                    if (hfight.isDie || hfight.hpRatio <= 0)
                    {
                        continue;
                    }
                }
                SpObject sp = new SpObject();
                // Granted heroes are sent by their server Id, taken from the uid minus UidAdd:
                // 100000007 goes out as 7 under UnitId. Own heroes go out with Uid, UnitId and
                // CellIndex.
                if (addHeros.Find((HeroPathHeroInfo p) => { return p.info.uid == fight.uid; }) != null)
                {
                    sp.Insert("UnitId", fight.uid - UidAdd);
                    sp.Insert("CellIndex", fight.cellIndex);
                }
                else
                {
                    var myInfo = HeroManager.GetInfoByUid(fight.uid);
                    // Own heroes missing from HeroManager, or below heroPathHeroLevelLimit, are
                    // logged and left out.
                    if (myInfo == null || myInfo.level < ProjectDefined.GetInstance().heroPathHeroLevelLimit)
                    {
                        UnityEngine.Debug.LogWarning("ReqFightNode->不存在的英雄:" + fight.uid);
                        continue;
                    }
                    sp.Insert("Uid", fight.uid);
                    sp.Insert("UnitId", fight.unitId);
                    sp.Insert("CellIndex", fight.cellIndex);
                }

                hero.Add(sp);
            }
            tbale.Insert("HeroList", new SpList<SpObject>(hero));
            List<SpObject> petHero = new List<SpObject>();

            for (int i = 0; i < info.petList.Count; i++)
            {
                var fight = info.petList[i];
                // Empty pet slots, and pets unknown to PetNewManager, are left out of PetList.
                if (fight != null && fight.uid != 0)
                {
                    var finfo = PetNewManager.GetPetInfoByUid(fight.uid);
                    if (finfo != null)
                    {
                        SpObject sp = new SpObject();
                        sp.Insert("Uid", fight.uid);
                        sp.Insert("Id", finfo.petId);
                        sp.Insert("CellIndex", fight.cellIndex);
                        petHero.Add(sp);
                    }
                }
            }
            tbale.Insert("PetList", new SpList<SpObject>(petHero));

            // Called before the request so the fight view is ready for the reply; the skip branch
            // undoes it with RemoveLookFight.
            FightManager.AddLookFight();

            // The lineup is saved before the reply arrives, so it persists even if the fight
            // request fails.
            SaveFightSetting();

            System.Action<SpRpcResult> onBack =
            delegate (SpRpcResult r) {
                // A fresh result is built for every reply. The win flag and the drops collected
                // since OpenGet are filled only when the reply carries IsWin; otherwise the result
                // stays at its defaults.
                battleResultInfo = new BattleResultInfo();
                var dropList = PropertyManager.GetAllList();
                if (r.Data != null && r.Data["IsWin"] != null)
                {
                    var isWin = r.Data["IsWin"].AsBoolean();

                    battleResultInfo.isWin = isWin;

                    if (dropList != null)
                    {
                        for (int i = 0; i < dropList.Count; i++)
                        {
                            var drop = new DuplicateDropBoxInfo();
                            var item = dropList[i];
                            drop.count = (int)item.count;
                            drop.id = item.id;
                            drop.propertyType = item.type;
                            battleResultInfo.drops.Add(drop);
                        }
                    }
                }

                // A skipped fight goes straight to the result panel with battleResultInfo.
                // Otherwise the fight is played through LookFight with fight way 108 on a random
                // scene.
                if(isSkipFight)
                {
                    FightManager.RemoveLookFight();
                    battleResultInfo.isSkipFight = true;
                    UIManager.ShowModule("AdventureResultPanel", battleResultInfo);
                }
                else
                {
                    battleResultInfo.isSkipFight = false;
                    FightManager.LookFight(new SceneFightInfo()
                    {
                        fightWayType = 108,
                        sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition()
                    });
                }
                // The same fight way 108 is written to the decoder in both branches. OnFightOver
                // then fires, and the state reloads.
                HotFightBaseDecode.fightWayType = 108;
                DispatchFightOver();
                ReqInitInfo();
                return;
            };
            SocketConnection.SendAsyncDiscRetry("c4310", tbale, onBack);
        }


        /// <summary>
        /// Each Dispatch method below invokes its Action only when a listener is attached, so
        /// raising an event with no subscribers is a no-op.
        /// </summary>
        static void DispatchInit()
        {
            if (OnInit != null)
            {
                OnInit();
            }
        }

        static void DispatchNodeAction(uint group, uint idx)
        {
            if (OnNodeAction != null)
            {
                OnNodeAction(group, idx);
            }
        }

        /// <summary>
        /// Shares its name with the node-action overload, but raises OnChooseBuff with the chosen
        /// buff id.
        /// </summary>
        static void DispatchNodeAction(uint buffid)
        {
            if (OnChooseBuff != null)
            {
                OnChooseBuff(buffid);
            }
        }

        static void DispatchGetBox()
        {
            if (OnGetBox != null)
            {
                OnGetBox();
            }
        }

        static void DispatchFightOver()
        {
            if (OnFightOver != null)
            {
                OnFightOver();
            }
        }

        /// <summary>
        /// Public, unlike the other dispatchers, so code outside this class can raise OnClearLayer;
        /// ReqGetBox raises it with the current layer.
        /// </summary>
        public static void DispatchOnClearLayer(int layer)
        {
            if (OnClearLayer != null)
            {
                OnClearLayer(layer);
            }
        }

        /// <summary>
        /// Raised after every full state load applied by OnInitInfoBack.
        /// </summary>
        public static Action OnInit;
        /// <summary>
        /// Receives the group and index passed to ReqEnterNode once the server confirms entry.
        /// </summary>
        public static Action<uint, uint> OnNodeAction;
        public static Action<uint> OnChooseBuff;
        /// <summary>
        /// No code in this class raises it.
        /// </summary>
        public static Action OnRevive;
        public static Action OnGetBox;
        public static Action OnFightOver;
        /// <summary>
        /// Receives the layer number that was cleared by claiming the box.
        /// </summary>
        public static Action<int> OnClearLayer;
    }


}
