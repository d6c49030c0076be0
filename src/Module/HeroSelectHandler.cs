/*
 * Builds rank-up plans for heroes automatically and lets the player adjust their costs by hand.
 * HeroSelectHandler.Init rebuilds the shared HotfixHeroManager.campDict4 and campDict3 pools,
 * which group eligible rank-4 and rank-3 heroes by camp and unitId. For each rank-4 group it then
 * tries to pair the group's highest-level hero with cost heroes taken from the same camp's pools,
 * and keeps each complete plan as a HeroSelectInfo. A plan keys its HeroSigleData slots by index:
 * 0 is the rank-up target, 1 the hero being upgraded, and 2 and up the cost requirements. Heroes
 * move between a group's list (free) and its selectlist (taken) as slots add or release them;
 * HeroRankSelectPanel and HeroRankSelectItem edit one slot over the same pools, and SendData sends
 * the selected plans as request tables in batches of 20.
 */
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 检测英雄选择
    /// </summary>
    class HeroSelectHandler
    {
        public HeroSelectHandler()
        {

            _list = new List<HeroSelectInfo>();
        }

        /// <summary>
        /// Holds the plans produced by Init, one for each upgrade attempt that found all its costs;
        /// SendData reads it and GetList exposes it.
        /// </summary>
        List<HeroSelectInfo> _list;

        public List<HeroSelectInfo> GetList
        {
            get { return _list; }
        }

        
        /// <summary>
        /// Turns every selected plan into a table holding the upgraded hero's Uid and a CostList of
        /// its cost heroes, then sends the tables through HotfixHeroManager.ReqOnePutRank. It
        /// returns quietly when there are no plans, but shows a tip when plans exist and none of
        /// them is selected.
        /// </summary>
        public void SendData()
        {
            if (_list == null || _list.Count <= 0)
            {
                return;
            }

            if (!_list.Exists(x => x.isSelect))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("无可升星英雄"), 1f);
                return;
            }

            List<SpObject> hero_list = new List<SpObject>();
            
            for (int i = 0; i < _list.Count; i++)
            {
                HeroSelectInfo info = _list[i];
                if (info.isSelect)
                {
                    List<SpObject> cost_list = new List<SpObject>();

                    if (info.data != null && info.data.Count > 0)
                    {
                        // Slots 0 and 1 are the target and the upgraded hero, so only keys 2 and
                        // above become cost entries, with one entry for each hero filled into such
                        // a slot.
                        for (int k = 2; k < info.data.Count; k++)
                        {
                            List<HeroInfo> lst = info.data[(uint)k].heroList;
                            if (lst != null && lst.Count > 0)
                            {
                                for (int m = 0; m < lst.Count; m++) 
                                {
                                    var cost = new SpTable();
                                    cost.Insert("Type", (byte)7);
                                    cost.Insert("CostId", lst[m].uid);
                                    cost_list.Add(cost);
                                }
                            }
                        }

                        // A plan whose slot 1 has no hero is dropped, and the cost entries built
                        // for it above are discarded with it.
                        if (info.data[1].heroInfo != null)
                        {
                            var hero = new SpTable();
                            hero.Insert("Uid", info.data[1].heroInfo.uid);
                            hero.Insert("CostList", new SpList<SpObject>(cost_list));
                            hero_list.Add(hero);
                        }
                    }
                }
            }

            // Nothing is sent when no selected plan had a hero in slot 1.
            if (hero_list.Count <= 0) 
            {
                return; 
            }

            // Batch size per request; a list of exactly 20 still goes out as one request on the
            // path below.
            int every_num = 20;
            

            if (hero_list.Count <= every_num)
            {
                //   缩减为20个一组
                HotfixHeroManager.ReqOnePutRank(hero_list);
                return;
            }

            // req counts the full batches already sent. After the fourth full batch the loop stops
            // and new_list is already empty, so 90 entries give four requests carrying entries 1
            // to 80 and the last 10 are not sent. With 75 entries, three full batches go out and
            // the 15 left over are sent below.
            int req = 0;
            List<SpObject> new_list = new List<SpObject>();
            for (int j = 0; j < hero_list.Count; j++)
            {
                new_list.Add(hero_list[j]);
                if (new_list.Count >= every_num)
                {
                    HotfixHeroManager.ReqOnePutRank(new_list);
                    new_list.Clear();
                    req++;
                    if (req >= 4) { break; }
                }
            }

            // Sends the partial batch left when the count is not a multiple of 20; for example, 45
            // entries give batches of 20, 20 and 5.
            if (new_list.Count > 0) 
            {
                HotfixHeroManager.ReqOnePutRank(new_list);
                new_list.Clear();
            }
          
        }


        /// <summary>
        /// Rebuilds the shared pools from scratch and then recomputes _list. It must run before the
        /// slot and panel code, which look groups up in HotfixHeroManager.campDict4 and campDict3
        /// by camp.
        /// </summary>
        public void Init()
        {
            // Only camps 1 to 6 get fresh lists, and every pooled hero's definition.camp is then
            // used as a key into these dictionaries.
            for (byte i = 1; i <= 6; i++)
            {
                HotfixHeroManager.campDict4[i] = new List<HeroRankInfo>();
                HotfixHeroManager.campDict3[i] = new List<HeroRankInfo>();
            }

            List<HeroInfo> hero_info_list = new List<HeroInfo>(HeroManager.GetList());
            for (int i = 0; i < hero_info_list.Count; i++)
            {
                HeroInfo info = hero_info_list[i];
                // A hero enters a pool only if it passes this check and
                // HeroManager.IsHeroCanDelete; rank-4 and rank-3 heroes go to separate
                // dictionaries.
                if (HotHeroManager.CheckInFetter(info, false)) //  是否已装备缘分
                {
                    if (info.rank == 4 && HeroManager.IsHeroCanDelete(info, false))
                    {
                        List<HeroRankInfo> camp_info_list = HotfixHeroManager.campDict4[info.definition.camp];
                        // Within a camp, heroes are grouped by unitId, so all heroes of one unit
                        // share a single HeroRankInfo.
                        HeroRankInfo rankInfo = camp_info_list.Find(p => p.id == info.unitId);
                        if (rankInfo != null)
                        {
                            // Keeps each rank-4 group ordered by level, highest first. Scanning
                            // from the end, the new hero goes right after the last hero whose
                            // level is at least its own. For levels [50, 30, 10], a new 30 stops
                            // at index 1 and is inserted at 2, giving [50, 30, 30, 10]; if no hero
                            // is that high, start_index stays 0 and the new hero goes first.
                            int start_index = 0;
                            for (int j = rankInfo.list.Count - 1; j >= 0; j--)
                            {
                                if (rankInfo.list[j].level >= info.level)
                                {
                                    start_index = j + 1;
                                    break;
                                }
                            }
                            // start_index equals Count when every hero in the group is at least as
                            // high, so the new hero is appended.
                            if (start_index >= rankInfo.list.Count)
                            {
                                rankInfo.list.Add(info);
                            }
                            else
                            {
                                rankInfo.list.Insert(start_index, info);
                            }
                        }
                        else
                        {
                            rankInfo = new HeroRankInfo();
                            rankInfo.list.Add(info);
                            rankInfo.id = info.unitId;
                            camp_info_list.Add(rankInfo);
                        }
                    }
                    else if (info.rank == 3 && HeroManager.IsHeroCanDelete(info, false))
                    {
                        List<HeroRankInfo> camp_info_list = HotfixHeroManager.campDict3[info.definition.camp];
                        HeroRankInfo rankInfo = camp_info_list.Find(p => p.id == info.unitId);
                        if (rankInfo != null)
                        {
                            // Rank-3 groups are not sorted; they keep the order of HeroManager's
                            // list.
                            rankInfo.list.Add(info);
                        }
                        else
                        {
                            rankInfo = new HeroRankInfo();
                            rankInfo.list.Add(info);
                            rankInfo.id = info.unitId;
                            camp_info_list.Add(rankInfo);
                        }
                    }
                }
            }

            _list.Clear();
            // Scratch lists reused to snapshot a group's selectlist and list before each attempt.
            List<HeroInfo> tempfo = new List<HeroInfo>();
            List<HeroInfo> templist = new List<HeroInfo>();
            foreach(var kv in HotfixHeroManager.campDict4)
            {
                List<HeroRankInfo> campList4 = kv.Value;
                // Groups with more heroes come first, so isSatify, which scans rank-4 groups from
                // the end, draws costs from the smallest groups first.
                campList4.Sort(CampListSort);
                // Cost heroes are only sought in the same camp as the hero being upgraded.
                List<HeroRankInfo> campList3 = HotfixHeroManager.campDict3[kv.Key];

                for (int i = 0; i < campList4.Count; i++)
                {
                    HeroRankInfo heroRankInfo = campList4[i];
                    heroRankInfo.list.Sort(HeroListSort);
                    // Each pass tries one upgrade with the group's current highest-level hero. A
                    // success removes that hero and its costs from the list and a failure restores
                    // the list, so the loop ends once the list shrinks below two or j reaches its
                    // length.
                    for (int j = 0; j < heroRankInfo.list.Count; j++)
                    {
                        if (heroRankInfo.list.Count < 2)  //   只有一个就不需要出战
                        {
                            break;
                        }

                        HeroInfo ChuZhanHero = heroRankInfo.list[0];

                        // Looks up the requirements for going from this hero's rank to the next
                        // one; skipping on a null result leaves the group unchanged.
                        HeroRankUpDefinition heroRankUpDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(ChuZhanHero.unitId, (byte)(ChuZhanHero.rank + 1));

                        if (heroRankUpDef == null)   // 已到达该品阶上限
                        {
                            continue;
                        }

                        // Key 0 holds the target built from the rank-up definition, and key 1
                        // holds the upgraded hero, which needs exactly one.
                        Dictionary<uint, HeroSigleData> dict = new Dictionary<uint, HeroSigleData>();
                        HeroSigleData HeroZChuZhan = new HeroSigleData(heroRankUpDef);
                        dict[0] = HeroZChuZhan;
                        HeroSigleData HeroZZhan = new HeroSigleData(ChuZhanHero.definition.camp, 1, ChuZhanHero.definition.id, (uint)ChuZhanHero.definition.rank);
                        dict[1] = HeroZZhan;      //   出战英雄  栏位  index =1

                        // The snapshots are taken before AddHeroInfo moves the upgraded hero out
                        // of this group below.
                        tempfo.Clear();
                        tempfo.AddRange(heroRankInfo.selectlist);

                        templist.Clear();
                        templist.AddRange(heroRankInfo.list);

                        // AddHeroInfo reaches this same group through HotfixHeroManager.campDict4,
                        // removes the hero from list and adds it to selectlist, so list[0] changes
                        // before the cost search.
                        dict[1].AddHeroInfo(ChuZhanHero);

                       
                        // heroCamps, costs, heroIds and heroRanks are read as parallel arrays
                        // indexed by k. The keys stay contiguous from 0, so data.Count equals the
                        // number of requirements plus 2, which isSatify and SendData rely on when
                        // looping up to data.Count.
                        for (int k = 0, len = heroRankUpDef.heroIds.Length; k < len; k++)
                        {
                            HeroSigleData HeroZ = new HeroSigleData((uint)heroRankUpDef.heroCamps[k], heroRankUpDef.costs[k], heroRankUpDef.heroIds[k], (uint)heroRankUpDef.heroRanks[k]);    //   消耗英雄  index = 2 ~...
                            dict[(uint)k + 2] = HeroZ;
                        }

                        if (dict != null && dict.Count > 0)
                        {
                            HeroSelectInfo info = new HeroSelectInfo();
                            info.data = dict;
                            // On failure, isSatify returns the heroes it took to their groups;
                            // this group's lists are also restored here.
                            if (info.isSatify(campList4, campList3))
                            {
                                // isSatify has already stored each cost slot's heroes and set
                                // isSelect, so the plan is ready for SendData.
                                _list.Add(info);
                            }
                            else
                            {
                                heroRankInfo.selectlist.Clear();
                                heroRankInfo.selectlist.AddRange(tempfo);

                                heroRankInfo.list.Clear();
                                heroRankInfo.list.AddRange(templist);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Orders groups by size descending and breaks ties by id ascending. For example, groups
        /// (id 5, 3 heroes), (id 2, 3 heroes) and (id 9, 1 hero) sort as id 2, id 5, id 9.
        /// </summary>
        private int CampListSort(HeroRankInfo x, HeroRankInfo y)
        {
            if (x.list.Count > y.list.Count)
            {
                return -1;
            }
            else if (x.list.Count < y.list.Count)
            {
                return 1;
            }
            else if (x.id > y.id)
            {
                return 1;
            }
            else if (x.id < y.id)
            {
                return -1;
            }
            return 0;
        }


        /// <summary>
        /// Orders heroes by level, highest first; heroes with equal levels keep no guaranteed order
        /// because List.Sort is unstable.
        /// </summary>
        private int HeroListSort(HeroInfo x, HeroInfo y)
        {
            if (x.level > y.level)
            {
                return -1;
            }
            else if (x.level < y.level)
            {
                return 1;
            }
            return 0;
        }

    }

    /// <summary>
    /// One rank-up plan: the slot dictionary built by HeroSelectHandler.Init, plus a flag that is
    /// set once every cost slot is filled.
    /// </summary>
    class HeroSelectInfo
    {
        /// <summary>
        /// Fills every cost slot from the spare pools, removing the picked heroes from the pool
        /// lists and recording them in selectlist. Fails on the first slot it cannot fill exactly.
        /// Heroes taken before that point are returned to their pools.
        /// </summary>
        public bool isSatify(List<HeroRankInfo> campList4, List<HeroRankInfo> campList3)
        {

            // Slots are filled in key order, and heroes taken for one slot have already left the
            // pools when the next slot is searched, so two slots here never take the same hero.
            if (data != null && data.Count > 0)
            {
                Dictionary<uint, List<HeroInfo>> dict = new Dictionary<uint, List<HeroInfo>>();
                for (uint i = 2; i < data.Count; i++)
                {
                    HeroSigleData info = data[i];

                    // Rank-4 requirements scan campList4 from the end, which puts the smallest
                    // groups first after CampListSort. The group being upgraded is in campList4
                    // too, so its remaining heroes can pay for its own upgrade.
                    if (info.heroRank == 4)
                    {
                        for (int j = campList4.Count - 1; j >= 0; j--)
                        {
                            HeroRankInfo rankInfo = campList4[j];
                            if (dict.ContainsKey(i) && dict[i].Count >= info.heroNum)
                            {
                                break;
                            }
                            // Only the group's first hero is tested; a group holds a single unitId
                            // from a single rank pool, so the result stands for the whole group.
                            if (rankInfo.list.Count > 0 && info.isCan(rankInfo.list[0]))
                            {
                                if (!dict.ContainsKey(i))
                                {
                                    dict[i] = new List<HeroInfo>();
                                }
                                // Heroes are taken from the end of the list, which in a rank-4
                                // group are the lowest levels. A slot needing 3 that meets a group
                                // of 2 and then a group of 4 takes 2 heroes from the first and 1
                                // from the second.
                                int need = Math.Min((int)(info.heroNum - dict[i].Count), rankInfo.list.Count);
                                for (int k = need - 1; k >= 0; k--)
                                {
                                    HeroInfo heroinfo = rankInfo.list[rankInfo.list.Count - 1];
                                    rankInfo.list.RemoveAt(rankInfo.list.Count - 1);
                                    dict[i].Add(heroinfo);
                                    rankInfo.selectlist.Add(heroinfo);
                                }
                            }
                        }
                    }
                    else if (info.heroRank == 3)
                    {
                        // Rank-3 requirements scan campList3 in its stored order and also take
                        // from each group's end.
                        for (int k = 0; k < campList3.Count; k++)
                        {
                            HeroRankInfo rankInfo = campList3[k];
                            if (dict.ContainsKey(i) && dict[i].Count >= info.heroNum)
                            {
                                break;
                            }
                            if (rankInfo.list.Count > 0 && info.isCan(rankInfo.list[0]))
                            {
                                if (!dict.ContainsKey(i))
                                {
                                    dict[i] = new List<HeroInfo>();
                                }
                                int need = (int)(info.heroNum - dict[i].Count);
                                need = Math.Min(need, rankInfo.list.Count);
                                for (int j = 0; j < need; j++)
                                {
                                    HeroInfo heroinfo = rankInfo.list[rankInfo.list.Count - 1];
                                    rankInfo.list.RemoveAt(rankInfo.list.Count - 1);
                                    dict[i].Add(heroinfo);
                                    rankInfo.selectlist.Add(heroinfo);
                                }
                            }
                        }
                    }

                    // A slot counts as met only with exactly heroNum heroes. A rank other than 3
                    // or 4, or no matching group, leaves the key absent and fails. With heroNum 0,
                    // a matching group still creates an empty entry, and that counts as met.
                    if (!dict.ContainsKey(i) || dict[i].Count != info.heroNum)
                    {
                        PutBack(dict, i, campList4, campList3);
                        return false;
                    }
                }

                // This is reached only when every slot from 2 up has an entry, so dict.Count + 2
                // equals data.Count and each slot receives its own list.
                for (uint i = 2; i < dict.Count + 2; i++)
                {
                    data[i].AddHeroList(dict[i]);
                }

                isSelect = true;

                return isSelect;
            }

            return false;
        }

        /// <summary>
        /// Undoes the takes of slots last down to 2 by appending each hero to its group's list and
        /// removing it from selectlist. Walking each slot's heroes backwards restores a group's
        /// order: [A, B, C] that gave up C and then B gets B and then C back, ending as [A, B, C].
        /// The group is found by the hero's rank (4, otherwise 3) and unitId; a hero whose group is
        /// not found stays out of the pools.
        /// </summary>
        private void PutBack(Dictionary<uint, List<HeroInfo>> dict, uint last, List<HeroRankInfo> campList4, List<HeroRankInfo> campList3)
        {
            // i is unsigned; the loop ends when it drops to 1, and no pass runs when last is below
            // 2.
            for (uint i = last; i >= 2; i--)
            {
                if (!dict.ContainsKey(i))
                {
                    continue;
                }
                List<HeroInfo> taken = dict[i];
                for (int k = taken.Count - 1; k >= 0; k--)
                {
                    HeroInfo hero = taken[k];
                    List<HeroRankInfo> list = hero.rank == 4 ? campList4 : campList3;
                    HeroRankInfo rankInfo = list.Find(p => p.id == hero.unitId);
                    if (rankInfo != null)
                    {
                        rankInfo.list.Add(hero);
                        rankInfo.selectlist.Remove(hero);
                    }
                }
            }
        }

        /// <summary>
        /// Filled by Init before isSatify is called; isSatify returns false when it is null or
        /// empty.
        /// </summary>
        public Dictionary<uint,HeroSigleData> data;

        //  是否可转星
        public bool isSelect = false;
    }

    /// <summary>
    /// One requirement slot: which heroes qualify (by rank, camp and id), how many are needed
    /// (heroNum), and the heroes chosen so far in heroList. Choosing and releasing through
    /// AddHeroInfo and RemoveHeroInfo move heroes between a pool group's list and its selectlist.
    /// </summary>
    class HeroSigleData
    {
        public HeroSigleData(uint Camp, uint Num, uint Id, uint Rank)
        {
            heroCamp = Camp;
            heroNum = Num;
            heroId = Id;
            heroRank = Rank;
            heroList = new List<HeroInfo>();
        }

        /// <summary>
        /// Target slot: heroList holds a new HeroInfo carrying only the definition's unit id and
        /// rank. heroNum and the other requirement fields stay 0, so isMax is already true.
        /// </summary>
        public HeroSigleData(HeroRankUpDefinition def)
        {
            heroList = new List<HeroInfo>();
            HeroInfo info = new HeroInfo();
            info.unitId = def.uintId;
            info.rank = def.rank;
            if (info != null)
            {
                heroList.Add(info);
            }
        }

        /// <summary>
        /// A heroCamp or heroId of zero means any camp or any id, but the rank must match. For
        /// example, a requirement of (rank 3, camp 0, id 0) accepts every rank-3 hero.
        /// </summary>
        public bool isCan(HeroInfo info, bool isNeedSelf = true)
        {
            if (info.rank != heroRank)
            {
                return false;
            }
            if (heroCamp != 0 && info.definition.camp != heroCamp)
            {
                return false;
            }
            if (heroId != 0 && heroId != info.definition.id)
            {
                return false;
            }
            return true;
        }

        public bool isSelect(HeroInfo info)
        {
            if (heroList == null || heroList.Count <= 0)
            {
                return false;
            }
            return heroList.Contains(info);
        }

        /// <summary>
        /// Fills the slot straight from HeroManager's list until isMax, scanning front to back for
        /// rank 3 and back to front for rank 4. AddHeroInfo ignores heroes that are not free in a
        /// pool group, and for any other rank nothing is added, so the result is just isMax.
        /// </summary>
        public bool isSatify()
        {
            List<HeroInfo> list = HeroManager.GetList();
            if (list == null || list.Count <= 0)
            {
                return false;
            }

            // 三品循环卡
            if (heroRank == 3)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (isMax) { break; }
                    HeroInfo info = list[i];
                    if (isCan(info))
                    {
                        AddHeroInfo(info);
                    }
                }
            }
            else if (heroRank == 4)  //   四品卡
            {
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (isMax) { break; }
                    HeroInfo info = list[i];
                    if (isCan(info))
                    {
                        AddHeroInfo(info);
                    }
                }
            }

            return isMax;
        }

        /// <summary>
        /// Releases every chosen hero back to the pools; HeroRankSelectPanel calls this before
        /// auto-filling.
        /// </summary>
        public void OnePut()
        {
            RemoveAllInfo();
        }

        /// <summary>
        /// The slot is full once heroList reaches heroNum; with heroNum 0, even an empty slot
        /// counts as full.
        /// </summary>
        public bool isMax
        {
            get
            {
                if (heroList == null)
                {
                    return false;
                }
                return heroList.Count >= heroNum;
            }
        }

        /// <summary>
        /// Returns the first chosen hero, or null. For slot 1 this is the hero being upgraded, as
        /// read by SendData.
        /// </summary>
        public HeroInfo heroInfo
        {
            get 
            {
                if (heroList == null || heroList.Count <= 0)
                {
                    return null;
                }

                return heroList[0];
            }
        }

        #region  更改

        /// <summary>
        /// Returns a chosen hero to the end of its pool group and removes it from selectlist.
        /// Nothing changes for a hero whose rank is not 3 or 4; if the hero's group is missing, it
        /// leaves heroList without being pooled again.
        /// </summary>
        public void RemoveHeroInfo(HeroInfo info)
        {
            if (isSelect(info))
            {
                List<HeroRankInfo> list = null;
                if (info.rank == 4)
                {
                    list = HotfixHeroManager.campDict4[info.definition.camp];
                }
                else if (info.rank == 3)
                {
                    list = HotfixHeroManager.campDict3[info.definition.camp];
                }

                if (list != null)
                {
                    heroList.Remove(info);
                    HeroRankInfo rankInfo = list.Find(p => p.id == info.unitId);
                    if (rankInfo != null)
                    {
                        rankInfo.list.Add(info);
                        rankInfo.selectlist.Remove(info);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a hero only while the slot is not full, and only if the hero was really removed
        /// from its group's free list, so this method never takes a hero that is not currently
        /// free.
        /// </summary>
        public void AddHeroInfo(HeroInfo info)
        {
            if (!isMax)
            {
                List<HeroRankInfo> list = null;
                if (info.rank == 4)
                {
                    list = HotfixHeroManager.campDict4[info.definition.camp];
                }
                else if (info.rank == 3)
                {
                    list = HotfixHeroManager.campDict3[info.definition.camp];
                }

                if (list != null)
                {
                    HeroRankInfo rankInfo = list.Find(p => p.id == info.unitId);
                    if (rankInfo != null)
                    {
                        int index = rankInfo.list.Count;
                        rankInfo.list.Remove(info);
                        if (index != rankInfo.list.Count)  //  移除去需要的英雄列表  才能添加
                        {
                            heroList.Add(info);
                            rankInfo.selectlist.Add(info);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Puts every chosen hero back at the end of its group's list, then empties heroList;
        /// unlike RemoveHeroInfo, it clears heroList even for heroes whose group was not found.
        /// </summary>
        public void RemoveAllInfo()
        {
            if (heroList == null)
            {
                return;
            }

            for (int i = 0; i < heroList.Count; i++)
            {
                HeroInfo info = heroList[i];

                List<HeroRankInfo> list = null;
                if (info.rank == 4)
                {
                    list = HotfixHeroManager.campDict4[info.definition.camp];
                }
                else if (info.rank == 3)
                {
                    list = HotfixHeroManager.campDict3[info.definition.camp];
                }

                if (list != null)
                {
                    HeroRankInfo rankInfo = list.Find(p => p.id == info.unitId);
                    if (rankInfo != null)
                    {
                        rankInfo.selectlist.Remove(info);
                        rankInfo.list.Add(info);
                    }
                }
            }
            heroList.Clear();
        }
        #endregion


        /// <summary>
        /// Called by HeroSelectInfo.isSatify after the heroes have already left the pools, so no
        /// pool update happens here. The given list object becomes heroList, and each hero is
        /// tagged in emptyHotObject under "isSelect" with HeroState.Select. The call is ignored
        /// when the slot is already full.
        /// </summary>
        public void AddHeroList(List<HeroInfo> list)
        {
            if (!isMax)
            {
                heroList = list;
                if (heroList != null)
                {
                    for (int i = 0; i < heroList.Count; i++)
                    {
                        HeroInfo info = heroList[i];
                        if (info.emptyHotObject == null)
                        {
                            info.emptyHotObject = new Dictionary<string, object>();
                        }
                        info.emptyHotObject["isSelect"] = HeroState.Select;
                    }
                }
            }
        }


        /// <summary>
        /// 品阶
        /// </summary>
        public uint heroRank;

        /// <summary>
        /// 需求阵营
        /// </summary>
        public uint heroCamp;

        /// <summary>
        /// 需求数量
        /// </summary>
        public uint heroNum;


        /// <summary>
        /// 需求英雄ID
        /// </summary>
        public uint heroId;

        /// <summary>
        /// 消耗英雄列表
        /// </summary>
        public List<HeroInfo> heroList;
    }


    /// <summary>
    /// Values stored under the "isSelect" key of a hero's emptyHotObject; AddHeroList writes
    /// Select.
    /// </summary>
    class HeroState
    {
        /// <summary>
        /// 可选择
        /// </summary>
        public const byte UnSelect = 1;
        /// <summary>
        /// 不可选择
        /// </summary>
        public const byte Select = 2;
    }


    /// <summary>
    /// Panel for choosing the heroes of one requirement slot by hand. It lists the slot's chosen
    /// heroes followed by the matching free heroes from the pools, and every change goes through
    /// the slot's AddHeroInfo and RemoveHeroInfo.
    /// </summary>
    class HeroRankSelectPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Heroes currently shown, in display order; OnRankClick sorts this list and reuses it for
        /// auto-filling.
        /// </summary>
        private List<HeroInfo> _heroList = new List<HeroInfo>();

        private HeroSigleData _data = null;

        private HotfixCurrencyLoopScrollView _sv;

        private GameObject _rankBtn;
        private GameObject _sureBtn;

        public override void Awake()
        {
            _sv = (HotfixCurrencyLoopScrollView)transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            // Each cell is built from the mounted "HeroRankSelectItem" prefab and laid out
            // horizontally in 122 by 122 cells.
            _sv.ConfigScrollView(this.transform.GetComponent<Mount.PrefabMount>().GetGameObject("HeroRankSelectItem"), ArrangeDirection.Horizontal, 122f, 122f, 0, 6, false);
            _sv.immediatelyNum = 5;
            _sv.isImmediately = true;
            _rankBtn = transform.Find("RankBtn").gameObject;
            _sureBtn = transform.Find("SureBtn").gameObject;
            
            maskClickClose = false;
           
        }


        /// <summary>
        /// Anything that is not a HeroSigleData is ignored, leaving the previous slot and list in
        /// place.
        /// </summary>
        public override  void Init(object obj = null, bool isResume = false)
        {
            if (obj != null && obj is HeroSigleData)
            {
                _data = obj as HeroSigleData;
                RefreshUI();
            }
        }

        /// <summary>
        /// The pool is picked by the slot's rank and camp; for a rank other than 3 or 4, the list
        /// is not rebuilt.
        /// </summary>
        private void RefreshUI()
        {
            List<HeroRankInfo> list = null;
            if (_data.heroRank == 4)
            {
                list = HotfixHeroManager.campDict4[(byte)_data.heroCamp];
            }
            else if (_data.heroRank == 3)
            {
                list = HotfixHeroManager.campDict3[(byte)_data.heroCamp];
            }

            if (list == null)
            {
                return;
            }
            
            List<HotfixCurrencyLoopBaseInfo> m_list = new List<HotfixCurrencyLoopBaseInfo>();

            _heroList.Clear();

            // Chosen heroes are listed first; they are no longer in the pool lists, so they do not
            // appear twice.
            for (int i = 0; i < _data.heroList.Count; i++)
            {
                var heroInfo = new HotfixCurrencyLoopBaseInfo();
                heroInfo.hotfixExtendedDict = new Dictionary<string, object>();
                // Every cell gets the slot and its hero, which HeroRankSelectItem.Init reads back
                // under these keys.
                heroInfo.hotfixExtendedDict["data"] = _data;
                heroInfo.hotfixExtendedDict["heroInfo"] = _data.heroList[i];
                m_list.Add(heroInfo);
                _heroList.Add(_data.heroList[i]);
            }

            for (int i = 0; i < list.Count; i++)
            {
                HeroRankInfo rankInfo = list[i];
                // A group is matched on its first hero, and each of its heroes must still pass
                // HotHeroManager.CheckInFetter to be shown.
                if (rankInfo.list.Count > 0 && _data.isCan(rankInfo.list[0]))
                {
                    for (int j = 0; j < rankInfo.list.Count; j++)
                    {
                        if (HotHeroManager.CheckInFetter(rankInfo.list[j], false))
                        {
                            HotfixCurrencyLoopBaseInfo data = new HotfixCurrencyLoopBaseInfo();
                            data.hotfixExtendedDict = new Dictionary<string, object>();
                            data.hotfixExtendedDict["data"] = _data;
                            data.hotfixExtendedDict["heroInfo"] = rankInfo.list[j];
                            m_list.Add(data);
                            _heroList.Add(rankInfo.list[j]);
                        }
                    }

                }
            }

            _sv.Init(m_list, -1, false);
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Paired with OnEnable, so the click handlers are not added twice when the panel is
            // shown again.
            UIEventListener.Get(_sureBtn).onClick -= OnSureClick;
            UIEventListener.Get(_rankBtn).onClick -= OnRankClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_sureBtn).onClick += OnSureClick;
            UIEventListener.Get(_rankBtn).onClick += OnRankClick;
        }

        /// <summary>
        /// Closes the panel only once the slot is full; otherwise it shows a tip and the panel
        /// stays open.
        /// </summary>
        void OnSureClick(GameObject go)
        {
            if (_data == null)
            {
                return;
            }
            if (_data.isMax)
            {
                UIManager.HideModule(HotfixUIModuleName.HeroRankSelectPanel, true);
            }
            else 
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请选择英雄"),1f);
            }
            
        }

        /// <summary>
        /// Auto-fill releases the slot's heroes, then adds heroes from the last shown list in
        /// HeroSort order until the slot is full, and redraws. The released heroes are free in the
        /// pools again, so AddHeroInfo accepts them.
        /// </summary>
        void OnRankClick(GameObject go)
        {
            if (_data == null)
            {
                return;
            }
            _data.OnePut();

            _heroList.Sort(HeroSort);
            for (int i = 0; i < _heroList.Count; i++)
            {
                if (_data.isMax)
                {
                    break;
                }
                if (!_data.isSelect(_heroList[i]))
                {
                    _data.AddHeroInfo(_heroList[i]);
                }
            }
            RefreshUI();
        }

        /// <summary>
        /// Sorts by unitId descending, then level ascending. For example, (id 10, lv 5), (id 10, lv
        /// 1), (id 8, lv 1) sort as (10, 1), (10, 5), (8, 1), so auto-fill prefers the highest unit
        /// ids and their lowest levels.
        /// </summary>
        private int HeroSort(HeroInfo x, HeroInfo y)
        {
            if (x.unitId < y.unitId) 
            {
                return 1;
            }
            else if (x.unitId > y.unitId) 
            {
                return -1;
            }
            else if (x.level > y.level)
            {
                return 1;
            }
            else if (x.level < y.level)
            {
                return -1;
            }
            return 0;
        }

        public override void Start()
        {
        }
    }



    /// <summary>
    /// One cell of the selection panel: it shows a hero icon with its level and toggles that hero
    /// in or out of the panel's slot when tapped.
    /// </summary>
    class HeroRankSelectItem : IGameHotFixLoopItemInterface
    {
        private CommonIcon _icon;

        private HeroInfo _info;

        private HeroSigleData _data;


        public override void Awake()
        {
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(gameObject.transform.Find("Icon"));
                // The drag forwarder lets a drag that starts on the icon scroll the parent list.
                _icon.AddComponent<UIDragScrollView>().scrollView = gameObject.transform.GetComponentInParent<UIScrollView>();
                _icon.isTrigger = true;
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            if (_icon != null) { UIEventListener.Get(_icon).onClick -= OnIconClick; }
        }

        public override void OnEnable()
        {
            if (_icon != null) { UIEventListener.Get(_icon).onClick += OnIconClick; }
        }

        /// <summary>
        /// Toggles the hero: a chosen hero is released, a free one is added, and a full slot
        /// refuses new heroes with a tip. Only this cell is redrawn; the other cells and the
        /// panel's _heroList are not rebuilt.
        /// </summary>
        void OnIconClick(GameObject go)
        {
            if (_data == null || _info == null)
            {
                return;
            }

            if (!_data.isSelect(_info) && _data.isMax)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("英雄选择数量已满"), 1f);
                return;
            }

            if (_data.isSelect(_info))
            {
                _data.RemoveHeroInfo(_info);
            }
            else 
            {
                _data.AddHeroInfo(_info);
            }
            Refresh();
        }

        public override void Start()
        {

        }

        /// <summary>
        /// A key that is missing or holds another type leaves the field from the previous Init, so
        /// a reused cell keeps its old hero or slot.
        /// </summary>
        public override void Init(object obj)
        {
            var info = obj as HotfixCurrencyLoopBaseInfo;
            if (info != null)
            {
                object heroinfo;
                if (info.hotfixExtendedDict.TryGetValue("heroInfo", out heroinfo) && heroinfo is HeroInfo)
                {
                    _info = heroinfo as HeroInfo;
                }

                object data;
                if (info.hotfixExtendedDict.TryGetValue("data", out data) && data is HeroSigleData)
                {
                    _data = (HeroSigleData)data;
                }

                Refresh();
            }
        }


        /// <summary>
        /// Shows the hero's level as the icon number and highlights the icon when the slot has
        /// chosen this hero; if either field is missing, the icon is cleared.
        /// </summary>
        void Refresh()
        {
            if (_info == null || _data == null)
            {
                _icon.Clear();
                return;
            }
            _icon.Init(_info);
            _icon.isSelect = _data.isSelect(_info);
            _icon.numLabel = _info.level.ToString();
        }

        public override void OnItemSelected(bool flag)
        {
        }


        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
        }
    }
}
