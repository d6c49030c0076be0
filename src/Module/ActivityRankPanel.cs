/*
 * Runs an activity leaderboard panel with three parts: top slots for the leading players, a loop
 * scroll view for entries ranked above 3, and an own-rank group for the current user. Awake finds
 * and wires the widgets. OnEnable and OnDisable attach and detach the
 * ActivityManager.OnGetRankInfo listener and the button clicks. Init fills the static text and
 * starts a once-per-second time refresh. It draws from the cached rank list when that list is at
 * least 10 seconds old, then calls ActivityManager.ReqRankInfo. Each OnGetRankInfo for this
 * activity re-reads the cache, rewrites entry ranks through CalLimitRank against the activity's
 * tier definitions, and redraws every part.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
namespace Dalnoro.Module
{
    public class ActivityRankPanel : IGameHotFixActivityPanelInterface
    {
        PrefabMount _prefabMount;

        HotfixCurrencyLoopScrollView _rankSv;

        GameObject _noRankLabel;

        UILabel _timeLabel;

        /// <summary>
        /// Index i holds the slot that shows rank i + 1. OnGetRankInfo relies on this order when it
        /// matches entries to slots.
        /// </summary>
        List<ActivityRankTop> _rankList = new List<ActivityRankTop>();


        PlayerHeadIcon _head;
        UILabel _nameLabel;
        UILabel _scoreLabel;

        UILabel _scoreDesLabel;

        RankGroup _rankGroup;


        GameObject _helpButton;
        GameObject _awardButton;

        /// <summary>
        /// Built in Init only when the activity has both a name and a description. OnHelpClick
        /// opens nothing while it is null.
        /// </summary>
        TextDefinition _textDef;

        public override void ActivityListInfoToReset()
        {

        }


        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();

            _rankSv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();

            // The row prefab gets a HotfixCurrencyLoopBaseItem whose hotfixName matches the
            // ActivityRankItem class. That class's Init receives each HotfixCurrencyLoopBaseInfo
            // built in OnGetRankInfo.
            GameObject rankItem = _prefabMount.GetGameObject("ActivityRankItem");

            (rankItem.AddComponent<HotfixCurrencyLoopBaseItem>()).hotfixName = "ActivityRankItem";

            UIGrid grid = _rankSv.transform.Find("Grid").GetComponent<UIGrid>();
            // Without a UIGrid the cell size falls back to 100 by 120. Otherwise it copies the
            // grid's cell width and height.
            if (grid == null)
            {
                _rankSv.ConfigScrollView(rankItem, ArrangeDirection.Vertical, 100, 120, 0, 1, false);
            }
            else
            {
                _rankSv.ConfigScrollView(rankItem, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0, 1, false);
            }
            _rankSv.immediatelyNum = 5;
            _rankSv.isImmediately = true;

            _noRankLabel = transform.Find("NoRankLabel").gameObject;
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            {
                Transform rankTopTr = transform.Find("Top");
                // Top-slot children must be named Item1 to ItemN, where N is the child count,
                // because each name is built from the loop index.
                for (int i = 1; i <= rankTopTr.childCount; i++)
                {
                    var topTr = rankTopTr.Find("Item" + i);

                    HotfixItem hot = topTr.AddComponent<HotfixItem>();

                    hot.InitWithHotfixName(nameof(ActivityRankTop));

                    ActivityRankTop rankTop = hot.panel as ActivityRankTop;
                    _rankList.Add(rankTop);
                }
            }

            //OwnRank
            {
                Transform trans = transform.Find("OwnRankGroup");
                _head = AssetManager.AddUIComponent<PlayerHeadIcon>(trans.Find("Head").gameObject);
                _nameLabel = trans.Find("NameLabel").GetComponent<UILabel>();
                _scoreLabel = trans.Find("ScoreLabel").GetComponent<UILabel>();
                _scoreDesLabel = trans.Find("Label")?.GetComponent<UILabel>();

                _rankGroup = trans.Find("RankGroup").AddComponent<RankGroup>();

            }

            _helpButton = transform.Find("HelpButton").gameObject;
            _awardButton = transform.Find("AwardButton").gameObject;

        }

        public override void CompleteBg(GameObject go)
        {

        }

        public override void CompleteTitle(GameObject go)
        {

        }

        /// <summary>
        /// Init takes the activity as a parameter but later reads base.activityInfo for the cache
        /// key and time text, so both must refer to the same activity.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            if (_scoreDesLabel != null)
            {
                _scoreDesLabel.text = RankSystemHelper.ActivityToScoreName(info);
            }

            //如果两个都有才显示帮助
            if (!string.IsNullOrEmpty(info.definition.name) && !string.IsNullOrEmpty(info.definition.des))
            {

                _helpButton.SetActive(true);
                _textDef = new TextDefinition();
                _textDef.text = info.definition.des;
                _textDef.title = info.definition.name;
            }
            else
            {
                _helpButton.SetActive(false);
            }


            _nameLabel.text = UserManager.nickname;
            _head.Init(UserManager.HeadImgId, UserManager.HeadBorderId, UserManager.headPath,(byte)PlayerHeadIconType.Head);

            // RefreshTime is removed before it is added so that a second Init never registers it
            // twice.
            RefreshTime();
            Tick.RemoveSecondsInvoke(RefreshTime);
            Tick.AddSecondsInvoke(RefreshTime);

            //ReqRankInfo目前无法判断返回任务信息
            RankInfoList<RankInfo> cache = ActivityManager.GetRank(base.activityInfo.id, 0);

            if (cache != null)
            {
                // Example: a cache stored 12 seconds ago gives time = 12, so the cached list is
                // drawn at once and its CacheTime is cleared. At 5 seconds nothing is drawn here,
                // and the panel waits for the OnGetRankInfo event.
                var time = (Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime() - cache.CacheTime).TotalSeconds;
                //10秒之内继续打开面板不用重新请求,超过10秒就重新请求
                if (time >= 10)
                {
                    OnGetRankInfo(info.id, 1);
                    //强制更新
                    cache.CacheTime = DateTime.MinValue;
                }

            }
            else
            {
                // With no cache the call still runs and takes the empty-data branch, which blanks
                // the score and every slot.
                OnGetRankInfo(info.id, 1);

            }

            //请求新的数据吧
            ActivityManager.ReqRankInfo(info.id, 1);
        }


        /// <summary>
        /// Called every second through Tick while the panel is initialised; OnDisable and OnDestory
        /// stop it.
        /// </summary>
        void RefreshTime()
        {
            string timeDes = string.Empty;
            ActivityManager.GetActivityTimeDes(out timeDes, this.activityInfo, true);
            _timeLabel.text = timeDes;
        }


        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(RefreshTime);

            ActivityManager.OnGetRankInfo -= OnGetRankInfo;
        }
        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(RefreshTime);

            ActivityManager.OnGetRankInfo -= OnGetRankInfo;

            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            UIEventListener.Get(_awardButton).onClick -= OnAwardClick;
        }
        public override void OnEnable()
        {
            ActivityManager.OnGetRankInfo += OnGetRankInfo;

            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            UIEventListener.Get(_awardButton).onClick += OnAwardClick;
        }

        private void OnAwardClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ActivityRankAwardPanel, base.activityInfo);
        }

        private void OnHelpClick(GameObject go)
        {
            if (_textDef != null)
            {
                UIManager.ShowModule("DesPanel", _textDef);

            }
        }

        /// <summary>
        /// Ignores events for other activities. The second argument is not read; the data is always
        /// taken from the cache.
        /// </summary>
        void OnGetRankInfo(uint id, uint? arg2)
        {
            if (id == base.activityInfo.id)
            {
                RankInfoList<RankInfo> info = ActivityManager.GetRank(base.activityInfo.id, 0);
                // Every child definition is cast to ActivityRankDefinition. A child of another
                // type becomes null in this list.
                List<ActivityRankDefinition> childList = new List<ActivityRankDefinition>();
                foreach (var item in base.activityInfo.definition.childList)
                {
                    childList.Add(item as ActivityRankDefinition);
                }
                if (info != null)
                {
                    uint limitRank = 1;
                    if (info.list != null)
                    {
                        // Ranks in info.list are rewritten in place before anything is drawn, so
                        // the slots and rows below show the tier-adjusted ranks.
                        limitRank = CalLimitRank(info, childList, limitRank);
                    }

                    _rankGroup.gameObject.SetActive(true);
                    _scoreLabel.text = info.score.ToString();

                    // A rank of zero or less means the user is not on the board, so the localized
                    // "not ranked" text replaces the number.
                    if (info.rank <= 0)
                    {
                        _rankGroup.InitStr(LangDefined.GetText("未上榜"));
                    }
                    else
                    {
                        _rankGroup.Init(info.rank);
                    }



                    // Each top slot looks up the entry whose adjusted rank equals its position. A
                    // missing entry shows the slot's empty state.
                    for (int i = 0; i < _rankList.Count; i++)
                    {
                        // A missing info.list leaves every top slot empty.
                        RankInfo rankInfo = info.list?.Find(p => p.rank == i + 1);
                        if (rankInfo != null)
                        {
                            _rankList[i].Init(rankInfo);
                        }
                        else
                        {
                            _rankList[i].Init(null);
                        }
                    }

                    List<HotfixCurrencyLoopBaseInfo> list = new List<HotfixCurrencyLoopBaseInfo>();
                    for (int i = 0; info.list != null && i < info.list.Count; i++)
                    {
                        RankInfo rankInfo = info.list[i];
                        // Ranks 1 to 3 appear only in the top slots. The scroll view gets every
                        // entry ranked above 3, in list order.
                        if (rankInfo.rank > 3)
                        {
                            var loopInfo = new HotfixCurrencyLoopBaseInfo();
                            loopInfo.hotfixExtendedDict = new Dictionary<string, object>();
                            loopInfo.hotfixExtendedDict["info"] = rankInfo;
                            loopInfo.hotfixExtendedDict["Activity"] = base.activityInfo;
                            list.Add(loopInfo);
                        }
                    }

                    _rankSv.Init(list, -1, false);

                    // The no-rank label appears only when nobody is ranked below the top three.
                    _noRankLabel.gameObject.SetActive(list.Count <= 0);


                }
                else
                {
                    // With no cached data the panel hides both the no-rank label and the rank
                    // group, and clears the scroll view and all slots.
                    _noRankLabel.gameObject.SetActive(false);
                    _rankGroup.gameObject.SetActive(false);
                    _scoreLabel.text = string.Empty;

                    for (int i = 0; i < _rankList.Count; i++)
                    {
                        _rankList[i].Init(null);
                    }
                    _rankSv.Init(null, -1, false);



                }


            }
        }


        /// <summary>
        /// Reassigns each entry's rank so that a player only holds a place inside a tier whose
        /// minScore they meet. limitRank is the next free rank; it starts at 1 and moves up by one
        /// per placed entry.
        /// </summary>
        public static uint CalLimitRank(RankInfoList<RankInfo> rankList, List<ActivityRankDefinition> childList, uint limitRank)
        {
            bool _isOwnRank = false;
            // Entries are processed in list order, so an entry's new rank depends on every entry
            // before it.
            for (int i = 0; i < rankList.list.Count; i++)
            {
                bool isIn = false;
                RankInfo rInfo = rankList.list[i];
                long score = rInfo.score;
                int index = -1;
                // Finds the last tier whose start..end range contains the entry's current rank.
                // Entries outside every tier are skipped and keep their rank.
                for (int j = 0; j < childList.Count; j++)
                {
                    if (childList[j].start <= rInfo.rank && childList[j].end >= rInfo.rank)
                    {
                        index = j;
                    }
                }
                //没找到,可能脏数据,也有可能显示符合玩家名次需求的.
                if (index == -1)
                {
                    continue;
                }


                // From that tier onward, the first tier whose minScore the score reaches decides
                // the place. If limitRank is still below that tier's start, it jumps to the start.
                // Example: tiers A (1..1, min 1000), B (2..10, min 500) and C (11..50, min 0); the
                // first entry has rank 1 and score 800. It fails A, passes B, limitRank jumps from
                // 1 to 2, the entry gets rank 2, and limitRank becomes 3.
                for (int j = index; j < childList.Count; j++)
                {
                    ActivityRankDefinition definition = childList[j];
                    //第一:玩家分数本来就够得下
                    if (score >= definition.minScore)
                    {
                        //第二:如果他有一半钉在第三名以下 2018/11/12 改可能钉在前3的问题
                        if (limitRank < definition.start)
                        {
                            limitRank = definition.start;
                        }
                        rInfo.rank = limitRank;
                        isIn = true;
                        limitRank++;
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }

                // If no tier from the found one onward accepts the score, the entry still takes
                // the next free rank.
                if (!isIn)
                {
                    rInfo.rank = limitRank;
                    limitRank++;
                }
                //计算完毕,如果这个人是自己,就把自己的名次防一下
                if (rInfo.userId == UserManager.roleId)
                {
                    _isOwnRank = true;
                    rankList.rank = rInfo.rank;
                }

            }
            // When the user is ranked but absent from the list, a rank below limitRank is pushed
            // up to limitRank so it never clashes with a place already given out.
            if (!_isOwnRank && rankList.rank != 0 && rankList.rank < limitRank)
            {
                rankList.rank = limitRank;
            }

            return limitRank;
        }

        public override void Start()
        {

        }
    }
}
