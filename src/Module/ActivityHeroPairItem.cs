/*
 * Shows one hero-pairing entry: a row of hero icons and a scrollable row of reward cells, both
 * filled from the ActivityHeroMarryDefintion and ActivityInfo given to Init. A hero icon is grayed
 * while that hero rank has never been active. Each reward cell is a RewardPairItem hotfix panel
 * built from a prefab and given its own HeorPairInfo. Grid children are reused by index and
 * created only when the grid has too few, and any left over stay hidden. While enabled,
 * HeroManager activation and rank-up events redraw the hero icons when the hero belongs to this
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class ActivityHeroPairItem:IGameHotFixItemInterface
    {
        private UIScrollView _sv;
        /// <summary>
        /// Definition last given to Init; the icon builders return early while it is null.
        /// </summary>
        private ActivityHeroMarryDefintion _def;
        private UIGrid _heroGrid;
        private UIGrid _rewardGrid;
        /// <summary>
        /// Prefab for reward cells, read from the PrefabMount under "RewardPairItem".
        /// </summary>
        private GameObject _rewardGo;
        private ActivityInfo _info;
        public override void Awake()
        {
             _sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
             _heroGrid = transform.Find("HeroGrid").GetComponent<UIGrid>();
             _rewardGrid = _sv.transform.Find("ItemGrid").GetComponent<UIGrid>();
             this._heroGrid.gameObject.SetActive(true);
             this._rewardGrid.gameObject.SetActive(true);

             Dalnoro.App.UI.UIUtil.UpdatePanelOrder(_sv.GetComponent<UIPanel>(), 1);
             
             _rewardGo = transform.GetComponent<PrefabMount>().GetGameObject("RewardPairItem");
        }

        /// <summary>
        /// Uses the grids found in Awake, so it must run after Awake.
        /// </summary>
        public void Init(ActivityHeroMarryDefintion def,ActivityInfo info)
        {
            _info = info;
            _def = def;
            RefreshUI();
        }


        /// <summary>
        /// Hides every child first, so heroes left from an earlier definition do not stay visible.
        /// para2 holds the hero unit ids; with fewer than two of them the grid stays empty.
        /// </summary>
        private void RefreshHeroIcon()
        {
            NGUITools.SetActiveChildren(_heroGrid.gameObject, false);

            if (_def == null)
            {
                return;
            }
            if (_def.para2 != null && _def.para2.Length >= 2)
            {
                for (int i = 0; i < _def.para2.Length; i++)
                {
                    CommonIcon commonIcon = null;
                    // Child i is reused when it exists, otherwise a CommonIcon is added, so the
                    // icon index always matches the para2 index.
                    if (i >= _heroGrid.transform.childCount)
                    {
                        commonIcon = AssetManager.AddUIComponent<CommonIcon>(_heroGrid.gameObject);
                    }
                    else
                    {
                        commonIcon = _heroGrid.transform.GetChild(i).GetComponent<CommonIcon>();
                    }
                    commonIcon.gameObject.SetActive(true);
                    var rankUpDefList = HeroUpgradeDefined.GetInstance().GetRankUpDefiendList(_def.para2[i]);

                    if (rankUpDefList != null && rankUpDefList.Count > 0)
                    {
                        for (int j = 0; j < rankUpDefList.Count; j++)
                        {
                            HeroRankUpDefinition rankDefinition = rankUpDefList[j];
                            if (!rankDefinition.display)
                            {
                                continue;
                            }
                            // Only the first rank entry marked display sets the icon; the break
                            // skips the rest.
                            commonIcon.Init(0, rankDefinition.uintId, rankDefinition.rank);

                            bool isActive = HeroManager.IsEverActive(rankDefinition.uintId, (uint)rankDefinition.rank);
                            // Grayed when the hero has never been active at that rank.
                            commonIcon.SetGray(!isActive);

                            commonIcon.Star.gameObject.SetActive(false);
                            break;

                        }
                    }
                }


                // repositionNow asks the grid to lay out its active children on its next update
                // rather than at once.
                _heroGrid.repositionNow = true;
            }
        }

        /// <summary>
        /// Each award in getList becomes one reward cell, reusing grid child j or instantiating the
        /// prefab when there are too few.
        /// </summary>
        private void RefreshItemIcon()
        {
            NGUITools.SetActiveChildren(_rewardGrid.gameObject, false);

            if (_def == null)
            {
                return;
            }


            if (_def != null && _def.getList != null && _def.getList.list != null && _def.getList.list.Count> 0)
            {
                List<AwardInfoDefinition> definitionList = _def.getList.list;
                for (int j = 0; j < definitionList.Count; j++)
                {
                    AwardInfoDefinition award = definitionList[j];
                    HotfixItem item = null;
                    if ( j >= _rewardGrid.transform.childCount)
                    {
                        GameObject go = NGUITools.AddChild(_rewardGrid.gameObject, _rewardGo);
                        item = go.GetComponent<HotfixItem>();
                        if (item == null)
                        {
                            item = go.AddComponent<HotfixItem>();
                        }

                        // Binds the hotfix panel by type name, which is what lets item.panel be
                        // cast to RewardPairItem below.
                        item.InitWithHotfixName(typeof(RewardPairItem).Name);
                    }
                    else
                    {
                        item = _rewardGrid.transform.GetChild(j).GetComponent<HotfixItem>();
                    }

                    item.gameObject.SetActive(true);

                    // Each cell gets the whole definition and activity along with its own award,
                    // so it can judge the claim state by itself.
                    HeorPairInfo info = new HeorPairInfo(_def, _info, award);
                    (item.panel as RewardPairItem).Init(info);
                }
            }


            _rewardGrid.repositionNow = true;
            // Resets the scroll view after the grid's content may have changed size.
            _sv.ResetPosition();
        }


        private void RefreshUI()
        {
            this.RefreshHeroIcon();
            this.RefreshItemIcon();
        }

        public override void OnDestory()
        {

        }

        private void OnActivateEvent(HeroInfo heroInfo, bool isShow)
        {
            // isShow is not used; any activation of a hero in this entry redraws the icons.
            RefreshHero(heroInfo);
        }

        /// <summary>
        /// Rebuilds all hero icons when the hero's unit id is among para2, with the same guard of
        /// at least two ids; an id listed twice redraws twice.
        /// </summary>
        private void RefreshHero(HeroInfo heroInfo)
        {
            if (_def == null)
            {
                return;
            }
            if (_def.para2 != null && _def.para2.Length >= 2)
            {
                for (int i = 0; i < _def.para2.Length; i++)
                {
                    if ((heroInfo).unitId == _def.para2[i])
                    {
                        this.RefreshHeroIcon();
                    }
                }
            }
        }


        public override void OnDisable()
        {
            HeroManager.OnActivateEvent -= this.OnActivateEvent;
            HeroManager.OnRankUpEvent -= this.OnRankUpEvent;

            // Tips are unregistered on every reward child, active or not.
            for (var i = 0; i < _rewardGrid.transform.childCount; i++)
            {
                TipsManager.UnRegister(_rewardGrid.GetChild(i).gameObject);
            }
        }

        public override void OnEnable()
        {
            HeroManager.OnActivateEvent += this.OnActivateEvent;
            HeroManager.OnRankUpEvent += this.OnRankUpEvent;
        }

        private void OnRankUpEvent(HeroInfo info)
        {
            this.RefreshHero(info);
        }

        public override void Start()
        {
        }
    }
}
