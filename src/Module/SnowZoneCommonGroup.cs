/*
 * Fills the shared lower part of the snow and sand mode screens: a fixed set of buff slots, the
 * player's snow-rank reward icons and the next first-clear reward icons. The owning panel calls
 * RefreshBuff, RefreshRankList and RefreshFirstList, which read from SnowZoneManager or
 * SandGreenManager, SnowZoneDefined and RankManager. The uiType given to RefreshBuff is kept in
 * _uiType and passed to the award panel when the open button is clicked. Rank and first-clear
 * icons are created on demand and reused across refreshes; surplus icons are hidden, not
 * destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.SnowZone;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// 冰雪界面的公共部分
    /// </summary>
    public class SnowZoneCommonGroup : IGameHotFixItemInterface
    {
        //Buff列表
        List<SnowZoneBuffItem> _buffList = new List<SnowZoneBuffItem>();
        /// <summary>
        /// Mode last passed to RefreshBuff. OnOpenAwardClick forwards it, so until RefreshBuff
        /// runs, the award panel opens with the field's default of 0.
        /// </summary>
        private byte _uiType;
        private UIScrollView _buffSv;
        private UIGrid _buffGrid;

        //名次
        private UILabel _rankLabel;
        private UIScrollView _rankSv;
        private UIGrid _rankGrid;
        /// <summary>
        /// Rank reward icons reused across refreshes. Index i holds the icon for reward i, and
        /// entries past the current reward count are hidden.
        /// </summary>
        ListCache<CommonIcon> _rankList = new ListCache<CommonIcon>();

        private GameObject _openAwardButtton;

        //首通奖励
        private UIScrollView _firstSv;
        private UIGrid _firstGrid;
        private UILabel _firstLabel;
        ListCache<CommonIcon> _firstList = new ListCache<CommonIcon>();

        public override void Awake()
        {
            _openAwardButtton = transform.Find("FirstAward/OpenButton").gameObject;
            _buffSv = transform.Find("BuffScrollView").GetComponent<UIScrollView>();
            _buffGrid = _buffSv.transform.Find("Grid").GetComponent<UIGrid>();
            //往预制件中添加HotFixItem的脚本
            for (int i = 0; i < _buffGrid.transform.childCount; i++)
            {
                HotfixItem item = _buffGrid.transform.GetChild(i).AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(SnowZoneBuffItem).Name);
                SnowZoneBuffItem buffItem = item.panel as SnowZoneBuffItem;
                _buffList.Add(buffItem);
            }

            _rankSv = transform.Find("RankAward/ScrollView").GetComponent<UIScrollView>();
            _rankGrid = _rankSv.transform.Find("Grid").GetComponent<UIGrid>();
            _rankLabel = transform.Find("RankAward/RankLabel").GetComponent<UILabel>();

            _firstSv = transform.Find("FirstAward/ScrollView").GetComponent<UIScrollView>();
            _firstGrid = _firstSv.transform.Find("Grid").GetComponent<UIGrid>();
            _firstLabel = transform.Find("FirstAward/Label").GetComponent<UILabel>();
        }

        /// <summary>
        /// 刷新buff列表
        /// </summary>
        public void RefreshBuff(byte uiType)
        {
            _uiType = uiType;
            List<SnowZoneBuffInfo> tempList;
            if(_uiType == SnowZonePanel.ModeType_Snow)
            {
                tempList = SnowZoneManager.buffList;
            }
            else
            {
                tempList = SandGreenManager.buffList;
            }
            // Buffs beyond the slot count are dropped: with 5 buffs and 4 slots, only the first 4
            // are shown.
            for (int i = 0; i < tempList.Count; i++)
            {
                if(i < _buffList.Count)
                {
                    SnowZoneBuffItem item = _buffList[i];
                    item.Init(tempList[i], _uiType);
                    item.gameObject.SetActive(true);
                }
            }
            // Slots past the buff count get a null buff so that SnowZoneBuffItem can blank them.
            // They are not deactivated here.
            for (int i = tempList.Count; i < _buffList.Count; i++)
            {
                _buffList[i].Init(null, _uiType);
            }
            // The grid is laid out again after the slots change, and the scroll view snaps back to
            // its start.
            _buffGrid.Reposition();
            _buffSv.ResetPosition();
        }

        /// <summary>
        /// 获取名次的奖励
        /// </summary>
        /// <param name="rank"></param>
        /// <returns></returns>
        List<AwardInfoDefinition> GetMyRankAward(uint rank)
        {
            // Rank 0 means not ranked, so there is no reward.
            if (rank == 0) return null;

            List<SnowZoneRankDefinition> rankDefList = SnowZoneDefined.GetInstance().rankList;
            // Ranges are inclusive and the first match wins. With ranges 1–3 and 4–10, rank 5
            // returns the second entry's items; a rank outside every range returns null.
            for (int i = 0; i < rankDefList.Count; i++)
            {
                SnowZoneRankDefinition rankDef = rankDefList[i];
                if (rank >= rankDef.start && rank <= rankDef.end)
                {
                    return rankDef.itemList.list;
                }
            }
            return null;
        }

        /// <summary>
        /// 刷新排行榜
        /// </summary>
        public void RefreshRankList()
        {
            RankInfoList<RankInfo> rankList = RankManager.GetRankList<RankInfo>(RankType.SnowRank);
            // Missing data and rank 0 both read as not ranked: the label shows that text and every
            // icon under the grid is hidden.
            if (rankList == null || rankList.rank == 0)
            {
                _rankLabel.text = LangDefined.GetText("未入榜");
                _rankGrid.Reposition();
                _rankSv.ResetPosition();
                NGUITools.SetActiveChildren(_rankGrid.gameObject, false);
                return;
            }
            _rankLabel.text = string.Format(LangDefined.GetText("第{0}名"),rankList.rank);
            
            List<AwardInfoDefinition> itemList = GetMyRankAward(rankList.rank);
            if (itemList != null)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    AwardInfoDefinition itemDef = itemList[i];
                    CommonIcon icon = null;
                    // Existing icons are reactivated and reused. Only when the rewards outnumber
                    // the cached icons is a new one taken from the shared icon cache and parented
                    // to the grid.
                    if (i < _rankList.Count)
                    {
                        icon = _rankList[i];
                        icon.gameObject.SetActive(true);
                    }
                    else
                    {
                        icon = GameObjectPoolManager.iconCache.AddComponent(_rankGrid.gameObject);
                        _rankList.Add(icon);
                    }
                    icon.AddComponent<UIDragScrollView>();
                    icon.SetSize(60, 60, false);
                    UIUtil.UpdateIconShow(icon, itemDef.id, itemDef.type, itemDef.count, false, icon.gameObject, TipsTriggerType.Custom, OtherPropertyTipsPosition.Center);
                }

                // Hides leftovers from a longer earlier list; for example, 4 cached icons and 2
                // rewards hides indices 2 and 3.
                for (int i = itemList.Count; i < _rankList.Count; i++)
                {
                    _rankList[i].gameObject.SetActive(false);
                }
            }
            else
            {
                // A rank that falls in no configured range shows the rank number but no icons.
                NGUITools.SetActiveChildren(_rankGrid.gameObject, false);
            }
            _rankGrid.Reposition();
            _rankSv.ResetPosition();
        }

        /// <summary>
        /// 刷新首通奖励
        /// </summary>
        public void RefreshFirstList(byte uiType)
        {
            // Null means no level is left whose first-clear reward is still unclaimed.
            SnowZoneDefinition def = GetNextFirstAward(uiType);

            if (def == null)
            {
                _firstLabel.text = LangDefined.GetText("无");
                NGUITools.SetActiveChildren(_firstGrid.gameObject, false);
            }
            else
            {
                _firstLabel.text = string.Format(LangDefined.GetText("第{0}关首通奖励"), def.levelId);
                List<AwardInfoDefinition> itemList;
                // Snow mode reads firstList and the other mode reads eternalFirstList. This
                // matches the list that GetNextFirstAward required to be non-empty.
                if(uiType == SnowZonePanel.ModeType_Snow)
                {
                    itemList = def.firstList.list;
                }
                else
                {
                    itemList = def.eternalFirstList.list;
                }
                for (int i = 0; i < itemList.Count; i++)
                {
                    AwardInfoDefinition itemDef = itemList[i];
                    CommonIcon icon = null;
                    if (i < _firstList.Count)
                    {
                        icon = _firstList[i];
                        icon.gameObject.SetActive(true);
                    }
                    else
                    {
                        icon = GameObjectPoolManager.iconCache.AddComponent(_firstGrid.gameObject);
                        _firstList.Add(icon);
                    }
                    icon.AddComponent<UIDragScrollView>();
                    icon.SetSize(60, 60, false);
                    UIUtil.UpdateIconShow(icon, itemDef.id, itemDef.type, itemDef.count, false, icon.gameObject, TipsTriggerType.Custom, OtherPropertyTipsPosition.Center);
                }

                for (int i = itemList.Count; i < _firstList.Count; i++)
                {
                    _firstList[i].gameObject.SetActive(false);
                }
            }
            _firstGrid.Reposition();
            _firstSv.ResetPosition();
        }

        //释放
        public override void OnDisable()
        {
            // Releases both icon caches and removes the click handler that OnEnable adds, so each
            // enable/disable cycle adds and removes it once.
            _firstList.OnDisable();
            _rankList.OnDisable();
            UIEventListener.Get(_openAwardButtton).onClick -= OnOpenAwardClick;
        }

        /// <summary>
        /// 下一个未通关的关卡
        /// </summary>
        /// <returns></returns>
        public SnowZoneDefinition GetNextFirstAward(byte uiType)
        {
            // Scans levels in list order and returns the first one whose id is at least the
            // current level, above the last claimed first-clear id, and with a reward. Example:
            // current level 3 and last claimed 4, with levels 1–6 all rewarded, gives level 5.
            if(uiType == SnowZonePanel.ModeType_Snow)
            {
                List<SnowZoneDefinition> levelList = SnowZoneDefined.GetInstance().GetLevelList(false);
                for (int i = 0; i < levelList.Count; i++)
                {
                    SnowZoneDefinition def = levelList[i];
                    if (SnowZoneManager.levelId <= def.levelId && def.levelId > SnowZoneManager.getFirstLevelId && def.firstList.list.Count > 0)
                    {
                        return def;
                    }
                }
            }
            else
            {
                // Same scan over the list fetched with true, using SandGreenManager's level and
                // claimed ids and the eternal reward list.
                List<SnowZoneDefinition> levelList = SnowZoneDefined.GetInstance().GetLevelList(true);
                for (int i = 0; i < levelList.Count; i++)
                {
                    SnowZoneDefinition def = levelList[i];
                    if (SandGreenManager.levelId <= def.levelId && def.levelId > SandGreenManager.sandGetFirstLevelId && def.eternalFirstList.list.Count > 0)
                    {
                        return def;
                    }
                }
            }
            return null;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_openAwardButtton).onClick += OnOpenAwardClick;
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Opens the award panel for the mode kept in _uiType.
        /// </summary>
        private void OnOpenAwardClick(GameObject go)
        {
            UIManager.ShowModule("SnowZoneAwardPanel", _uiType);
        }
    }
}
