/*
 * Completes the quest when the heroes listed in para2 are found at a displayed rank-up rank,
 * rechecking at Init and on each hero activation event. InitStep first marks every listed id 0 and
 * groups the owned heroes by unitId. For each group whose first hero's definition id is listed, it
 * walks that unit's rank-up definitions and marks the definition's uintId with 1 once a hero in
 * the group holds that displayed rank. Progress is only ever set to 1.
 */
using Dalnoro.Defined;
using System.Collections.Generic;
using Dalnoro.App.Property;

namespace Dalnoro.App.Quest
{
    /// <summary>
    /// 圣象搭配
    /// </summary>
    class HeroPairQuestProcess : BaseQuestProcess
   {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            InitStep();
            HeroManager.OnActivateEvent += OnActivateEvent;
        }
        private void InitStep()
        {
            if (Info != null && Info.processParam != null && Info.processParam.para2 != null)
            {
                // para2 is a comma-separated id list, such as "101,205".
                uint[] IDs = Info.processParam.para2.ToUintArray(',');//[0]hero1ID [1]hero2ID
                Dictionary<uint, uint> _dic = new Dictionary<uint, uint>();
                // With fewer than two ids nothing is marked and _dic stays empty.
                if (IDs != null && IDs.Length >= 2)
                {
                    for (int i = 0; i < IDs.Length; i++)
                    {
                        // Duplicate ids collapse into one key, so "101,101" leaves a single entry.
                        _dic[IDs[i]] = 0;
                    }
                    List<HeroInfo> heroList = HeroManager.heroStateList;
                    Dictionary<uint, HeroRankInfo> _heroDic = new Dictionary<uint, HeroRankInfo>();
                    if (heroList != null && heroList.Count > 0)
                    {
                        //分组
                        for (int i = 0; i < heroList.Count; i++)
                        {
                            HeroInfo hero = heroList[i];
                            // Several HeroInfo entries can share a unitId, and each group collects
                            // all of them so any copy's rank can satisfy a definition.
                            if (_heroDic.ContainsKey(hero.unitId) == false)
                            {
                                HeroRankInfo _heroRankInfo = new HeroRankInfo();
                                _heroRankInfo.list = new List<HeroInfo>();
                                _heroDic[hero.unitId] = _heroRankInfo;
                            }
                            _heroDic[hero.unitId].list.Add(hero);
                        }
                        //分组后的进阶hero信息列表
                        if (_heroDic.Count > 0)
                        {
                            foreach (var item in _heroDic)
                            {
                                // Only the first hero of a group is matched against the listed
                                // ids; the rest of the group is searched by rank below.
                                HeroInfo heroInfo = item.Value.list[0];
                                if (_dic.ContainsKey(heroInfo.definition.id))
                                {
                                    // An id already marked 1 is not checked again.
                                    if (_dic[heroInfo.definition.id] == 0)
                                    {
                                        List<HeroRankUpDefinition> rankUpdefs = HeroUpgradeDefined.GetInstance().GetRankUpDefiendList(heroInfo.unitId);
                                        if (rankUpdefs != null && rankUpdefs.Count > 0)
                                        {
                                            for (int i = 0; i < rankUpdefs.Count; i++)
                                            {
                                                HeroRankUpDefinition def = rankUpdefs[i];
                                                if (def.display)
                                                {
                                                    // Searches the whole group for a hero at this
                                                    // displayed rank. The first match marks the
                                                    // definition's uintId and ends the walk over this
                                                    // unit's definitions.
                                                    HeroInfo heroInfo2 = item.Value.list.Find((HeroInfo x) =>
                                                    {
                                                        return x.rank == def.rank;
                                                    });
                                                    if (heroInfo2 != null)
                                                    {
                                                        _dic[def.uintId] = 1;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                //两对都必须达成
                if (_dic.Count >= 2)
                {
                    // Any entry still at 0 returns without progress. When _dic has fewer than two
                    // keys, this test is skipped and the quest completes.
                    foreach (var item in _dic)
                    {
                        if (item.Value == 0)
                        {
                            return;
                        }
                    }
                }
                SetProcessComplete(1);
            }
        }
        private void OnActivateEvent(HeroInfo info, bool isflag)
        {
            InitStep();
        }
        public override void Destroy()
        {
            base.Destroy();
            Property.HeroManager.OnActivateEvent -= OnActivateEvent;
        }
    }
    /// <summary>
    /// Holds every HeroInfo that shares one unitId; InitStep's grouping pass builds it.
    /// </summary>
    class HeroRankInfo
    {
        public List<HeroInfo> list;
    }
}
