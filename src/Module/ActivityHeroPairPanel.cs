/*
 * Builds the hero-pairing activity panel from the child definitions of the inherited activityInfo.
 * Children whose para1 equals 1 become reward cells in the "AllSv" strip, with their awards laid
 * out one after another. Every other child becomes an ActivityHeroPairItem row in the main scroll
 * view. Init fills both lists and starts a per-second countdown label, and a server push for this
 * activity rebuilds both lists. The help button opens a description module, and the hooks added in
 * Init and OnEnable are removed in OnDisable.
 */
using System.Collections.Generic;
using Qingame;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    class ActivityHeroPairPanel:IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Row items in creation order, reused by list index; the reward strip instead reuses grid
        /// children directly.
        /// </summary>
        private List<HotfixItem> _itemList;

        private UIScrollView _sv;
        private UIGrid _grid;
        /// <summary>
        /// Row prefab, read from the PrefabMount under "ActivityHeroPairItem".
        /// </summary>
        private GameObject _itemGo;

        private UIGrid _allGrid;
        private UIScrollView _allSv;

        private UILabel _timeLabel;
        private GameObject _rewardGo;
        private GameObject _helpBtn;


        public override void ActivityListInfoToReset()
        {

        }


        public override void Awake()
        {
            _itemList = new List<HotfixItem>();
            _sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _itemGo = transform.GetComponent<PrefabMount>().GetGameObject("ActivityHeroPairItem");

            _allSv = transform.Find("AllSv").GetComponent<UIScrollView>();
            _allGrid = _allSv.transform.Find("Grid").GetComponent<UIGrid>();

            _timeLabel = gameObject.transform.Find("TimeLabel").GetComponent<UILabel>();

            _rewardGo = transform.GetComponent<PrefabMount>().GetGameObject("RewardPairItem");

            _helpBtn = transform.Find("HelpBtn").gameObject;
        }


        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }


        public override void Init(ActivityInfo info)
        {
            // Fills both lists and draws the countdown at once; removing OnTime before adding it
            // keeps repeated Init calls from registering it twice.
            RefreshUI();
            OnTime();
            Tick.RemoveSecondsInvoke(OnTime);
            Tick.AddSecondsInvoke(OnTime);
        }


        /// <summary>
        /// Each child is cast to ActivityHeroMarryDefintion, so the definition list is expected to
        /// hold only that type.
        /// </summary>
        private void RefreshAllItem()
        {
            NGUITools.SetActiveChildren(_grid.gameObject, false);
            if (activityInfo == null || activityInfo.definition == null || activityInfo.definition.childList == null || activityInfo.definition.childList.Count <= 0)
            {
                return;
            }

            // Counts the skipped para1 == 1 children, so i - leng is the row index. Example: child
            // kinds 1, 2, 1, 3 put index 1 in row 0 and index 3 in row 1.
            int leng = 0;
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                ActivityHeroMarryDefintion definiton = activityInfo.definition.childList[i] as ActivityHeroMarryDefintion;
                if (definiton.para1 == 1)
                {
                    leng++;
                    continue;
                }

                HotfixItem item = null;
                if (i - leng >= _itemList.Count)
                {
                    GameObject go = NGUITools.AddChild(_grid.gameObject, _itemGo);
                    item = go.GetComponent<HotfixItem>();
                    if (item == null)
                    {
                        item = go.AddComponent<HotfixItem>();
                    }

                    item.InitWithHotfixName(typeof(ActivityHeroPairItem).Name);
                    _itemList.Add(item);
                }
                else
                {
                    item = _itemList[i - leng];
                }

                item.gameObject.SetActive(true);
                (item.panel as ActivityHeroPairItem).Init(definiton, this.activityInfo);
            }

            // Lays out the rows at once, unlike the deferred repositionNow used for the reward
            // strip.
            _grid.Reposition();
            _sv.ResetPosition();
        }

        private void RefreshIcon()
        {
            NGUITools.SetActiveChildren(_allGrid.gameObject, false);
            if (activityInfo == null || activityInfo.definition == null || activityInfo.definition.childList == null || activityInfo.definition.childList.Count <= 0)
            {
                return;
            }
            // Here leng is the number of reward cells placed so far, so every award gets its own
            // grid child. Example: two para1 == 1 children with 3 and 2 awards use children 0–2
            // and 3–4; a child with no awards adds none.
            int leng = 0;
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                ActivityHeroMarryDefintion definiton = activityInfo.definition.childList[i] as ActivityHeroMarryDefintion;
                if (definiton.para1 != 1)
                {
                    continue;
                }

                var isOver = ActivityManager.IsGetAwardOver(definiton);
                if (definiton.getList != null && definiton.getList.list != null && definiton.getList.list.Count > 0)
                {
                    for (int j = 0; j < definiton.getList.list.Count; j++)
                    {
                        AwardInfoDefinition award = definiton.getList.list[j];
                        HotfixItem item = null;
                        if (leng + j >= _allGrid.transform.childCount)
                        {
                            GameObject go = NGUITools.AddChild(_allGrid.gameObject, _rewardGo);
                            item = go.GetComponent<HotfixItem>();
                            if (item == null)
                            {
                                item = go.AddComponent<HotfixItem>();
                            }

                            item.InitWithHotfixName(typeof(RewardPairItem).Name);
                        }
                        else
                        {
                            item = _allGrid.transform.GetChild(leng + j).GetComponent<HotfixItem>();
                        }

                        item.gameObject.SetActive(true);

                        // A cell's claim state comes from its own definition, so cells from
                        // different children can differ.
                        HeorPairInfo info = new HeorPairInfo(definiton, activityInfo, award);
                        (item.panel as RewardPairItem).Init(info);
                    }

                    leng += definiton.getList.list.Count;
                }
            }

            _allGrid.repositionNow = true;

            _allSv.ResetPosition();
        }


        private void RefreshUI()
        {
            this.RefreshAllItem();
            this.RefreshIcon();
        }

        /// <summary>
        /// Called every second through Tick after Init; the text comes entirely from
        /// GetActivityTimeDes.
        /// </summary>
        private void OnTime()
        {
            var dec = string.Empty;
            ActivityManager.GetActivityTimeDes(out dec, activityInfo, true);
            _timeLabel.text = _timeLabel.text = dec;
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            Tick.RemoveSecondsInvoke(OnTime);

            // Unregisters tips on every reward cell, active or not.
            for (var i = 0; i < _allGrid.transform.childCount; i++)
            {
                TipsManager.UnRegister(_allGrid.transform.GetChild(i).gameObject);
            }

            UIEventListener.Get(_helpBtn).onClick -= OnHelpClick;
        }

        private void OnHelpClick(GameObject go)
        {
            // The help text is looked up under the "ActivityHeroMarryTip" key.
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("ActivityHeroMarryTip"));
        }

        public override void OnEnable()
        {
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            UIEventListener.Get(_helpBtn).onClick += OnHelpClick;
        }

        /// <summary>
        /// Pushes for other activities are ignored, and the flag is not used; a matching push
        /// rebuilds rows and reward cells.
        /// </summary>
        private void OnServicePushActivityChange(uint id, bool flag)
        {
            if (activityInfo == null)
            {
                return;
            }

            if (activityInfo.id == id)
            {
                this.RefreshUI();
            }
        }

        public override void Start()
        {
        }
    }
}
