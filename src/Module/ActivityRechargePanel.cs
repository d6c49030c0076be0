/*
 * Shows a board-game activity's stacked prize tiers beside the player's own standing in a linked
 * ranking activity. The two panels build their parts from the panel's transform in Awake, then
 * fill them in Init. Group1 maps each child definition onto one prize item by position. Group2
 * follows the activity's first related id to a "rank" activity and shows the local player's row
 * and the reward tier that row falls into. While a panel is enabled, a per-second tick rewrites
 * its time label, and the second panel also redraws its title-item count whenever item counts
 * change.
 */
#pragma warning disable

namespace Dalnoro.Module
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;
    using Dalnoro.App.Loader;
    using Dalnoro.App.Activity;
    using Dalnoro.App.Cache;
    using Dalnoro.App.Property;
    using Dalnoro.App.Rank;
    using Dalnoro.App.TimeDate;
    using Dalnoro.App.UI;
    using Dalnoro.App.User;
    using Dalnoro.App.Util;
    using Dalnoro.Defined;
    using Dalnoro.Hotfix;
    using Dalnoro.Mount;

    using UIModuleName = Dalnoro.Enums.HotfixUIModuleName;
    using UnityObject = UnityEngine.Object;
    using BaseActivityManager = Dalnoro.App.Activity.ActivityManager;
    using IconCache = Dalnoro.App.Cache.GameObjectPoolManager;

    using wxb;

    /// <summary>
    /// One prize tier: its description, the stepMax threshold and a single award icon, greyed out
    /// once that tier has been claimed.
    /// </summary>
    public class ActivityBigMonopolyPilePrizeItem : IGameHotFixItemInterface
    {
        private ActivityPilePrizeDefinition _def;
        private CommonIcon awardIcon;
        private UILabel _desLabel;
        private UILabel _countLabel;

        /// <summary>
        /// Both labels must exist as direct children with these exact names, because Find returns
        /// null otherwise and GetComponent would then fail.
        /// </summary>
        private void GenAwake()
        {
            _desLabel = transform.Find("_desLabel").GetComponent<UILabel>();
            _countLabel = transform.Find("_countLabel").GetComponent<UILabel>();
        }

        public override void Awake()
        {
            GenAwake();
        }

        /// <summary>
        /// Called by Group1 each time the list is refreshed, so an item can be re-pointed at a
        /// different definition and redrawn.
        /// </summary>
        public void Init(ActivityPilePrizeDefinition subDef)
        {
            _def = subDef;
            _desLabel.text = _def.des;
            _countLabel.text = _def.stepMax.ToString();
            Refresh();
        }

        /// <summary>
        /// The icon is taken from the shared icon cache only on first use and reused on later
        /// refreshes. Only the first entry of getList is shown, so a tier with several rewards
        /// displays just that one, and an empty list fails at the index. isSelect reflects whether
        /// this tier has already been claimed.
        /// </summary>
        private void Refresh()
        {
            if (awardIcon == null)
            {
                awardIcon = IconCache.iconCache.AddComponent(transform.Find("icon").gameObject);
            }
            AwardInfoDefinition single = _def.getList.list[0];
            UIUtil.UpdateIconShow(awardIcon, single.id, single.type, single.count, false, awardIcon.gameObject);
            awardIcon.isSelect = ActivityManager.IsGetAwardOver(_def);
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Unsubscribes, then hands the icon back to the cache and clears the reference, so the
        /// next Init or update after re-enabling fetches a fresh icon.
        /// </summary>
        public override void OnDisable()
        {
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnRefresh;
            if (awardIcon != null)
            {
                IconCache.ManualDropToCache(awardIcon, true);
                awardIcon = null;
            }
        }

        /// <summary>
        /// Subscribed only while enabled, matching the unsubscribe in OnDisable, so hidden items do
        /// not redraw.
        /// </summary>
        public override void OnEnable()
        {
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnRefresh;
        }

        public override void Start()
        {
        }

        /// <summary>
        /// The update payload is ignored and the whole item is redrawn from its stored definition,
        /// so Init must have run before any update arrives.
        /// </summary>
        private void OnRefresh(PilePrizeInfo obj)
        {
            Refresh();
        }
    }

    /// <summary>
    /// Plain helper, not a component: the owning panel passes its transform to Awake and then calls
    /// Init.
    /// </summary>
    public class ActivityBigMonopolyPilePrizeGroup1
    {
        public List<ActivityBigMonopolyPilePrizeItem> _items;
        private Transform _transform;
        private Transform transform
        {
            get { return _transform; }
        }

        /// <summary>
        /// Creates one item component for every child under "Award", in child order. That order is
        /// the order that definitions are matched to.
        /// </summary>
        public void Awake(Transform transform)
        {
            _transform = transform;
            _items = new List<ActivityBigMonopolyPilePrizeItem>();
            var awardsTrans = transform.Find("Award");
            for (int i = 0; i < awardsTrans.childCount; i++)
            {
                var item = HotfixUIUtil.AddHotfixItemComponent<ActivityBigMonopolyPilePrizeItem>(awardsTrans.GetChild(i));
                _items.Add(item);
            }
        }

        public void Init(ActivityInfo info)
        {
            RefreshPileList(info);
        }

        /// <summary>
        /// Definitions and items are paired by index. For example, 3 definitions and 5 items show
        /// items 0–2 and hide 3–4. With 6 definitions and 5 items, the sixth definition is skipped.
        /// If the info, its definition or childList is null, nothing changes and earlier visibility
        /// stays.
        /// </summary>
        public void RefreshPileList(ActivityInfo activityInfo)
        {
            if (activityInfo != null && activityInfo.definition != null && activityInfo.definition.childList != null)
            {
                for (int i = 0; i < activityInfo.definition.childList.Count; i++)
                {
                    var subDef = activityInfo.definition.childList[i] as ActivityPilePrizeDefinition;
                    if (_items.Count > i)
                    {
                        _items[i].gameObject.SetActive(true);
                        _items[i].Init(subDef);
                    }
                }
                for (int i = activityInfo.definition.childList.Count; i < _items.Count; i++)
                {
                    _items[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Shows the player's own row in the linked rank activity plus the reward list for that row's
    /// bracket, and buttons that open the full ranking and the reward table.
    /// </summary>
    public class ActivityBigMonopolyPilePrizeGroup2
    {
        private Transform _transform;
        public ActivityRankTop _selfRank;
        public RankGroup _selfRankGroup;
        public ActivityInfo _rankActivityInfo;
        public UIGrid _curAwardGrid;
        public UIScrollView _curAwardSv;
        public GameObject _rankBtn;
        public GameObject _awardBtn;
        public Transform _empty;
        public ListCache<CommonIcon> _curAward = new ListCache<CommonIcon>(null);

        private Transform transform
        {
            get { return _transform; }
        }

        public void Awake(Transform transform)
        {
            _transform = transform;
            _selfRank = HotfixUIUtil.AddHotfixItemComponent<ActivityRankTop>(transform.Find("Rank/RankItem"));
            _selfRankGroup = transform.Find("Rank/RankItem/RankGroup").AddComponent<RankGroup>();
            _curAwardSv = transform.Find("Rank/AwardScrollView").GetComponent<UIScrollView>();
            _curAwardGrid = transform.Find("Rank/AwardScrollView/AwardGrid").GetComponent<UIGrid>();
            _rankBtn = transform.Find("Rank/RankBtn").gameObject;
            _awardBtn = transform.Find("Rank/awardBtn").gameObject;
            _empty = transform.Find("Rank/emptyLabel");
        }

        /// <summary>
        /// Only relationIds[0] is consulted, and only an activity whose definition type is "rank"
        /// is stored and drawn. Otherwise _rankActivityInfo keeps its previous value.
        /// </summary>
        public void Init(ActivityInfo info)
        {
            if (info.definition.relationIds != null && info.definition.relationIds.Length > 0)
            {
                var rankActivity = ActivityManager.GetActivityInfo(info.definition.relationIds[0]);
                if (rankActivity != null && rankActivity.definition.type == "rank")
                {
                    _rankActivityInfo = rankActivity;
                    RefreshRank(rankActivity);
                }
            }
        }

        /// <summary>
        /// Every path draws from the cached ranking through OnGetRankInfo. A cached list at least
        /// 10 seconds old also has its CacheTime reset to DateTime.MinValue after drawing. For
        /// example, a cache from 12 seconds ago is drawn and then marked with the minimum time.
        /// </summary>
        public void RefreshRank(ActivityInfo rankActivity)
        {
            var lastInfo = ActivityManager.GetRank(rankActivity.id, 0);
            if (lastInfo != null)
            {
                DateTime localTime = TimeManager.GetServerLocalDateTime();
                if ((localTime - lastInfo.CacheTime).TotalSeconds >= 10)
                {
                    OnGetRankInfo(rankActivity.id, 1);
                    lastInfo.CacheTime = DateTime.MinValue;
                }
                else
                {
                    OnGetRankInfo(rankActivity.id, 1);
                }
            }
            else
            {
                OnGetRankInfo(rankActivity.id, 1);
            }
        }

        /// <summary>
        /// Ignores ids other than the stored rank activity. It reads the cached list for that
        /// activity and looks for the local role's entry; a later matching entry overwrites an
        /// earlier one.
        /// </summary>
        public void OnGetRankInfo(uint id, uint? arg2)
        {
            if (_rankActivityInfo != null && _rankActivityInfo.id == id)
            {
                var defs = new List<ActivityRankDefinition>();
                foreach (var childDef in _rankActivityInfo.definition.childList)
                {
                    defs.Add(childDef as ActivityRankDefinition);
                }

                RankInfoList<RankInfo> rankList = ActivityManager.GetRank(_rankActivityInfo.id, 0);
                RankInfo temp = null;
                if (rankList != null && rankList.list != null)
                {
                    uint limitRank = 1;
                    if (rankList.list != null)
                    {
                        limitRank = ActivityRankPanel.CalLimitRank(rankList, defs, limitRank);
                    }
                    for (int i = 0; i < rankList.list.Count; i++)
                    {
                        if (rankList.list[i].userId == UserManager.roleId)
                        {
                            temp = rankList.list[i];
                        }
                    }
                }

                // When the role is not in the list, a placeholder row is built from the local
                // profile, taking rank and score from the list's own fields. When there is no list
                // at all, the row keeps the RankInfo defaults.
                if (temp == null)
                {
                    temp = new RankInfo();
                    temp.userId = UserManager.roleId;
                    temp.headBorder = UserManager.HeadBorderId;
                    temp.headImgId = UserManager.HeadImgId;
                    temp.titleId = HotfixUserManager.titleId;
                    temp.honorId = HotfixUserManager.honorId;
                    temp.name = UserManager.nickname;
                    if (rankList != null)
                    {
                        temp.rank = rankList.rank;
                        temp.score = rankList.score;
                    }
                }
                // A rank of zero or less shows the unranked text instead of a number.
                if (temp.rank <= 0)
                {
                    _selfRankGroup.InitStr(LangDefined.GetText("未上榜"));
                }
                else
                {
                    _selfRankGroup.Init(temp.rank);
                }
                // Picks the last definition whose [start, end] contains the rank, so later
                // brackets win on overlap. For example, rank 5 with brackets 1–3 and 4–10 selects
                // 4–10. If no bracket matches, the reward icons are released and the empty label
                // is shown.
                ActivityRankDefinition cur = null;
                foreach (var def in defs)
                {
                    if (temp.rank >= def.start && temp.rank <= def.end)
                    {
                        cur = def;
                    }
                }
                _selfRank.Init(temp);
                if (cur != null)
                {
                    ActivityRankAwardItem.RefreshList(cur.getList2.list, _curAward, _curAwardGrid, _curAwardSv);
                    _empty.gameObject.SetActive(false);
                }
                else
                {
                    _curAward.OnDisable();
                    _empty.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Button handlers are added here and removed in OnDisable, and the owning panel forwards
        /// both calls. Both open their module with _rankActivityInfo, which is whatever Init last
        /// stored.
        /// </summary>
        public void OnEnable()
        {
            UIEventListener.Get(_rankBtn).onClick += OnClickRank;
            UIEventListener.Get(_awardBtn).onClick += OnClickRankAward;
        }

        public void OnDisable()
        {
            UIEventListener.Get(_rankBtn).onClick -= OnClickRank;
            UIEventListener.Get(_awardBtn).onClick -= OnClickRankAward;
        }

        private void OnClickRank(GameObject go)
        {
            UIManager.ShowModule(UIModuleName.ActivitySingleRankPanel, _rankActivityInfo);
        }

        private void OnClickRankAward(GameObject go)
        {
            UIManager.ShowModule(UIModuleName.ActivityRankAwardPanel, _rankActivityInfo);
        }
    }

    /// <summary>
    /// Panel with both groups. The rank group is filled before the prize list, then the time label
    /// is set.
    /// </summary>
    public class ActivityBigMonopolyPilePrizePanel : IGameHotFixActivityPanelInterface
    {
        private ActivityBigMonopolyPilePrizeGroup1 awardShowGroup;
        private ActivityBigMonopolyPilePrizeGroup2 rankShowGroup;
        public UILabel _timeLabel;

        public override void Awake()
        {
            awardShowGroup = new ActivityBigMonopolyPilePrizeGroup1();
            awardShowGroup.Awake(transform);

            rankShowGroup = new ActivityBigMonopolyPilePrizeGroup2();
            rankShowGroup.Awake(transform);
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
        }

        public override void Init(ActivityInfo info)
        {
            rankShowGroup.Init(info);
            awardShowGroup.Init(info);
            RefreshTime();
        }

        /// <summary>
        /// activityInfo comes from the base panel, so this must not run before Init has given the
        /// panel its activity.
        /// </summary>
        public void RefreshTime()
        {
            string dateStr;
            BaseActivityManager.GetActivityTimeDes(out dateStr, activityInfo, true);
            _timeLabel.text = dateStr;
        }

        public override void ActivityListInfoToReset()
        {
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// RefreshTime runs every second only while enabled, and removing it in OnDisable stops
        /// updates on hidden panels.
        /// </summary>
        public override void OnEnable()
        {
            Qingame.Utils.Tick.AddSecondsInvoke(RefreshTime);
            rankShowGroup.OnEnable();
        }

        public override void OnDisable()
        {
            Qingame.Utils.Tick.RemoveSecondsInvoke(RefreshTime);
            rankShowGroup.OnDisable();
        }
    }

    /// <summary>
    /// Variant without the ranking: the prize list plus a description, the time label and a title
    /// item with the player's owned count.
    /// </summary>
    public class ActivityBigMonopolyPilePrizePanel2 : IGameHotFixActivityPanelInterface
    {
        private ActivityBigMonopolyPilePrizeGroup1 awardShowGroup;
        public CommonIcon icon;
        public UILabel _timeLabel;
        public UILabel _itemCountLabel;
        public UILabel _desLabel;

        public override void Awake()
        {
            awardShowGroup = new ActivityBigMonopolyPilePrizeGroup1();
            awardShowGroup.Awake(transform);
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _itemCountLabel = transform.Find("Icon/_itemCountLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
        }

        public override void Init(ActivityInfo info)
        {
            awardShowGroup.Init(info);
            _desLabel.text = info.definition.des;
            RefreshTime();
            RefreshItem();
        }

        /// <summary>
        /// Does nothing unless titleItemId has at least one id, and only the first id is used. The
        /// icon is fetched and drawn once while the reference is null, but the count text is
        /// rewritten on every call, e.g. "x12" for 12 owned.
        /// </summary>
        private void RefreshItem()
        {
            if (activityInfo.definition.titleItemId != null && activityInfo.definition.titleItemId.Length > 0)
            {
                if (icon == null)
                {
                    icon = IconCache.iconCache.AddComponent(transform.Find("Icon").gameObject);
                    UIUtil.UpdateIconShow(icon, activityInfo.definition.titleItemId[0], 5);
                }
                _itemCountLabel.text = string.Format("x{0}", ItemManager.GetItemCount(activityInfo.definition.titleItemId[0]));
            }
        }

        public override void ActivityListInfoToReset()
        {
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            Qingame.Utils.Tick.AddSecondsInvoke(RefreshTime);
            ItemManager.OnCountChange += OnItemCountChange;
        }

        /// <summary>
        /// Returning the icon to the cache and clearing the reference means the next RefreshItem
        /// (from Init or a count change) fetches and draws a new one.
        /// </summary>
        public override void OnDisable()
        {
            Qingame.Utils.Tick.RemoveSecondsInvoke(RefreshTime);
            if (icon != null)
            {
                IconCache.ManualDropToCache(icon, true);
                icon = null;
            }
            ItemManager.OnCountChange -= OnItemCountChange;
        }

        public void RefreshTime()
        {
            string dateStr;
            BaseActivityManager.GetActivityTimeDes(out dateStr, activityInfo, true);
            _timeLabel.text = dateStr;
        }

        /// <summary>
        /// Any item's count change redraws the label, whether or not it is the title item, because
        /// the changed id is not checked.
        /// </summary>
        private void OnItemCountChange(uint arg1, long arg2)
        {
            RefreshItem();
        }
    }

}
