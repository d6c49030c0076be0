/*
 * Lists the player's heroes who can enter a hero trial, filters them by camp tab, and drives a
 * revive button with a red dot. Init stores the trial id, resets the tab to 0 and keeps only
 * heroes at or above the level limit of the trial's first difficulty node. RefreshUI then filters,
 * sorts and feeds the scroll view. Tab changes and the manager's revive, history-info and init
 * events all lead back to RefreshUI, and OnEnable and OnDisable add and remove those handlers in
 * matching pairs. The static HaveDieRed and CanRevive use the same first-node level limit, so the
 * list and the revive state judge the same heroes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Misc;
using Dalnoro.App.Property;
using Dalnoro.App.Statistics;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Object = UnityEngine.Object;

namespace Dalnoro.Module
{
    class HeroLegendHeroListPanel : IGameHotFixPanelInterface
    {
        UILabel _noHeroLabel;
        TabBar _tab;
        HotfixCurrencyLoopScrollView _svList;
        PrefabMount _prefabMount;
        GameObject _recoverBtn;
        GameObject _red;
        List<App.Property.HeroInfo> _heroList = new List<App.Property.HeroInfo>();
        private UInt32 timeDefId;
        private HeroLegendData _dataTemp;

        public override void Awake()
        {
            maskClickClose = false;
            _noHeroLabel = transform.Find("NoHeroLabel").GetComponent<UILabel>();
            _svList = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _prefabMount = transform.GetComponent<PrefabMount>();
            GameObject itemPrefab = _prefabMount.GetGameObject("HeroLegendHeroListItem");
            _svList.ConfigScrollView(itemPrefab, ArrangeDirection.TopLeft, 125, 125, 0f, 7, false);
            _tab = transform.Find("CampTabBar/Grid").AddComponent<TabBar>();
            _tab.Initialize(0);
            _recoverBtn = transform.Find("RecoverBtn").gameObject;
            _red = transform.Find("RecoverBtn/Red").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            //数据处理
            timeDefId = Convert.ToUInt32(obj);
            _tab.SelectIndex = 0;

            var selfHeroList = HotfixHeroManager.GetCanFightHeroList();
            _heroList.Clear();
            // Only nodes[0].limit is read, so nodes must have at least one entry, and heroes below
            // the first node's level never enter _heroList on any tab.
            UInt32 LvLimit = HeroLegendManager.GetDataById(timeDefId).diffcultDef.nodes[0].limit;
            foreach (var item in selfHeroList)
            {
                if (item.level >= LvLimit)
                    _heroList.Add(item);
            }
            RefreshUI();
        }

        private void RefreshUI()
        {
            //更改页签
            var curList = new List<App.Property.HeroInfo>();
            // Tab 0 shows every hero in _heroList. Any other tab index is compared directly with
            // definition.camp, so tab order must match camp values; for example, tab 2 shows
            // heroes whose camp is 2.
            if (_tab.SelectIndex == 0)
            {
                curList.AddRange(_heroList);
            }
            else
            {
                curList.AddRange(_heroList.FindAll(p => p.definition.camp == _tab.SelectIndex));
            }

            //转化为水集显示数据
            List<HotfixCurrencyLoopBaseInfo> sourceData = new List<HotfixCurrencyLoopBaseInfo>();
            {
                // _dataTemp is refreshed before sorting because HeroSort reads it for the current
                // HP records.
                _dataTemp = HeroLegendManager.GetDataById(timeDefId);
                curList.Sort(HeroSort);
                for (int i = 0; i < curList.Count; i++)
                {
                    HotfixCurrencyLoopBaseInfo heroInfo = new HotfixCurrencyLoopBaseInfo();
                    heroInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    // Each scroll entry carries the hero under the key "hero" and the trial's
                    // timeDef under the key "def".
                    heroInfo.hotfixExtendedDict["hero"] = curList[i];
                    heroInfo.hotfixExtendedDict["def"] = _dataTemp.timeDef;
                    sourceData.Add(heroInfo);
                }
            }

            _noHeroLabel.gameObject.SetActive(sourceData.Count <= 0);
            _svList.Init(sourceData, -1, false);

            //复活按钮
            _recoverBtn.GetComponent<UIWidget>()?.SetGray(!CanRevive(timeDefId));
            _red.gameObject.SetActive(HaveDieRed(timeDefId));
        }

        /// <summary>
        /// Puts heroes whose HP record is below 1 ahead of the others, and ties on that test fall
        /// through to UnitSortUtil's level, rank, camp, id and uid order. For example, x at hpRatio
        /// 1 and y at 0.4 returns 1, which puts y first.
        /// </summary>
        private int HeroSort(App.Property.HeroInfo x, App.Property.HeroInfo y)
        {
            if (_dataTemp != null)
            {
                bool isDieX = false;
                bool isDieY = false;

                HeroPathHeroInfo tempX = null;
                HeroPathHeroInfo tempY = null;
                // The dictionary lookups run only when selfHeroHpInfo is non-null, and a hero with
                // no record counts as undamaged.
                if (_dataTemp.otherData.selfHeroHpInfo != null)
                {
                    _dataTemp.otherData.selfHeroHpInfoDic.TryGetValue(x.uid, out tempX);
                    _dataTemp.otherData.selfHeroHpInfoDic.TryGetValue(y.uid, out tempY);
                }

                if (tempX != null && tempX.hpRatio < 1)
                {
                    isDieX = true;
                }

                if (tempY != null && tempY.hpRatio < 1)
                {
                    isDieY = true;
                }

                if (!isDieX && isDieY)
                    return 1;
                else if (isDieX && !isDieY)
                    return -1;
            }
            return UnitSortUtil.HeroSort_Lv_Rank_Camp_Id_Uid(x, y);
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Each removal mirrors a subscription in OnEnable, so repeated enable cycles do not
            // stack handlers.
            _tab.OnSelectChanged -= OnSelectChanged;
            UIEventListener.Get(_recoverBtn).onClick -= OnClickRecover;
            HeroLegendManager.OnSelectDataRevive -= OnReqReviveCallback;
            HeroLegendManager.OnReqGetHistoryInitInfo -= OnReqGetHistoryInitInfo;
            HeroLegendManager.OnInit -= OnInit;
        }

        public override void OnEnable()
        {
            _tab.OnSelectChanged += OnSelectChanged;
            UIEventListener.Get(_recoverBtn).onClick += OnClickRecover;
            HeroLegendManager.OnSelectDataRevive += OnReqReviveCallback;
            HeroLegendManager.OnReqGetHistoryInitInfo += OnReqGetHistoryInitInfo;
            HeroLegendManager.OnInit += OnInit;
        }

        void OnInit()
        {
            RefreshUI();
        }

        void OnReqGetHistoryInitInfo()
        {
            RefreshUI();
        }

        void OnSelectChanged(int index)
        {
            RefreshUI();
        }
        public override void Start()
        {
        }

        private void OnClickRecover(GameObject go)
        {
            // Repeats the test that greys the button, so ReqRevive is sent only when CanRevive
            // holds.
            if (CanRevive(timeDefId))
                HeroLegendManager.ReqRevive();
        }

        /// <summary>
        /// True only when the trial data exists, has at least one HP record and isCover is false,
        /// and some hero at or above the first node's level limit has hpRatio at or below 0. A
        /// wounded hero at 0.5 does not light the dot.
        /// </summary>
        public static bool HaveDieRed(UInt32 timeDef)
        {
            bool timeRed = false;
            bool dieRed = false;
            var _eventDefineServer = HeroLegendManager.GetDataById(timeDef);
            if (_eventDefineServer != null && _eventDefineServer.otherData.selfHeroHpInfo.Count > 0)
            {
                timeRed = !_eventDefineServer.otherData.isCover;
                foreach (var item in _eventDefineServer.otherData.selfHeroHpInfo)
                {
                    if (item.info.level >= _eventDefineServer.diffcultDef.nodes[0].limit && item.hpRatio <= 0)
                    {
                        dieRed = true;
                        break;
                    }
                }
            }
            return timeRed && dieRed;
        }

        /// <summary>
        /// Makes the same checks as HaveDieRed, except that any hpRatio below 1 counts. A hero at
        /// 0.5 enables revive, while only a hero at 0 also shows the red dot. Returns false when
        /// the data is missing, the record list is empty or isCover is true.
        /// </summary>
        public static bool CanRevive(UInt32 timeDef)
        {
            bool timeRed = false;
            bool dieRed = false;
            var _eventDefineServer = HeroLegendManager.GetDataById(timeDef);
            if (_eventDefineServer != null && _eventDefineServer.otherData.selfHeroHpInfo.Count > 0)
            {
                timeRed = !_eventDefineServer.otherData.isCover;
                foreach (var item in _eventDefineServer.otherData.selfHeroHpInfo)
                {
                    if (item.info.level >= _eventDefineServer.diffcultDef.nodes[0].limit && item.hpRatio < 1)
                    {
                        dieRed = true;
                        break;
                    }
                }
            }
            return timeRed && dieRed;
        }

        void OnReqReviveCallback()
        {
            RefreshUI();
        }
    }
}
