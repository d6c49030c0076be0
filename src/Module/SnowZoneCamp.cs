using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.App.Rank;
using Dalnoro.App.SnowZone;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// The camp view of SnowZonePanel, shown for either mode (SnowZonePanel.ModeType_Snow or
    /// ModeType_Sand) while no run is under way. Like SnowZoneFight and SandGreenFight it holds the
    /// shared SnowZoneCommonGroup and raises OnBgChange when shown; it lists the snow zone ranking
    /// with SnowRankinglistItem rows. Its fight button first has the mode's squad picked (the
    /// client's HeroSelectPanel, up to the mode's heroPool heroes, sent with ReqSelectHero); once
    /// there is a squad it raises OnFight, on which the panel leaves the camp for the fight view.
    /// </summary>
    public class SnowZoneCamp : IGameHotFixItemInterface
    {
        public SnowZoneCommonGroup commonGroup;
        public GameObject SnowRankinglistItem;
        public Action OnBgChange;
        public Action OnFight;

        private byte _uiType;
        private GameObject _fightButton;
        private UIScrollView _rankSv;
        private UIGrid _rankGrid;
        private List<SnowRankinglistItem> _rankItems = new List<SnowRankinglistItem>();

        public override void Awake()
        {
            _fightButton = transform.Find("FightButton").gameObject;
            _rankSv = transform.Find("RankGroup/ScrollView").GetComponent<UIScrollView>();
            _rankGrid = _rankSv.transform.Find("Grid").GetComponent<UIGrid>();

            HotfixItem com = transform.Find("CommonGroup").AddComponent<HotfixItem>();
            com.InitWithHotfixName(typeof(SnowZoneCommonGroup).Name);
            commonGroup = com.panel as SnowZoneCommonGroup;
        }

        public void Init(byte uiType)
        {
            _uiType = uiType;
            commonGroup.RefreshBuff(_uiType);
            commonGroup.RefreshFirstList(_uiType);
            commonGroup.RefreshRankList();
            RefreshRankList();
            OnBgChange?.Invoke();
        }

        /// <summary>
        /// One row per entry of the snow zone ranking that SnowZonePanel asks for; rows are reused
        /// by index and the extra ones hidden.
        /// </summary>
        private void RefreshRankList()
        {
            RankInfoList<RankInfo> rankList = RankManager.GetRankList<RankInfo>(RankType.SNOWZONE);
            int count = 0;
            if (rankList != null && rankList.list != null)
            {
                count = rankList.list.Count;
                for (int i = 0; i < count; i++)
                {
                    SnowRankinglistItem item;
                    if (i < _rankItems.Count)
                    {
                        item = _rankItems[i];
                        item.gameObject.SetActive(true);
                    }
                    else
                    {
                        item = NGUITools.AddChild(_rankGrid.gameObject, SnowRankinglistItem).transform.GetOrAddHotfixItemComponent<SnowRankinglistItem>();
                        _rankItems.Add(item);
                    }
                    item.Init(rankList.list[i]);
                }
            }
            for (int i = count; i < _rankItems.Count; i++)
            {
                _rankItems[i].gameObject.SetActive(false);
            }
            _rankGrid.Reposition();
            _rankSv.ResetPosition();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_fightButton).onClick += OnFightClick;
            RankManager.OnRankListBack += OnRankListBack;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_fightButton).onClick -= OnFightClick;
            RankManager.OnRankListBack -= OnRankListBack;
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        private void OnFightClick(GameObject go)
        {
            int heroCount = _uiType == SnowZonePanel.ModeType_Snow ? SnowZoneManager.heroList.Count : SandGreenManager.heroList.Count;
            if (heroCount == 0)
            {
                OpenHeroSelect();
                return;
            }
            OnFight?.Invoke();
        }

        /// <summary>
        /// Opens the hero picker on all of the player's heroes, strongest first, allowing as many
        /// as the mode's hero pool holds.
        /// </summary>
        private void OpenHeroSelect()
        {
            int pool = _uiType == SnowZonePanel.ModeType_Snow ? SnowZoneManager.heroPool : SandGreenManager.heroPool;
            HeroSelectPassData passData = new HeroSelectPassData(OnHeroSelect, (uint)pool);
            List<HeroInfo> heroes = new List<HeroInfo>(HeroManager.GetList());
            heroes.Sort(UnitSortUtil.HeroSort_Rank_Lv_Camp_Id_Uid);
            for (int i = 0; i < heroes.Count; i++)
            {
                passData.list.Add(new HeroSelectItemInfo(heroes[i], false));
            }
            UIManager.ShowModule("HeroSelectPanel", passData);
        }

        /// <summary>
        /// The picked heroes become the squad; the reply fires OnSelectHeroList, on which the
        /// panel redraws. Empty slots in the returned list are skipped.
        /// </summary>
        private void OnHeroSelect(object obj, List<HeroSelectItemData> dataList)
        {
            List<uint> uids = new List<uint>();
            for (int i = 0; i < dataList.Count; i++)
            {
                if (dataList[i].heroInfo != null)
                {
                    uids.Add(dataList[i].heroInfo.uid);
                }
            }
            if (uids.Count == 0)
            {
                return;
            }
            if (_uiType == SnowZonePanel.ModeType_Snow)
            {
                SnowZoneManager.ReqSelectHero(uids);
            }
            else
            {
                SandGreenManager.ReqSelectHero(uids);
            }
        }

        private void OnRankListBack(RankType type)
        {
            if (type == RankType.SNOWZONE)
            {
                RefreshRankList();
            }
        }
    }
}
