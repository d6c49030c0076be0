/*
 * Runs a dragon boat activity panel: the player spends configured cost items for one or ten runs,
 * watches a boat animation and a mileage progress bar, and sees a short leaderboard plus their own
 * mileage. Awake caches child widgets, and Init builds the rank rows and refreshes the bar, ranks,
 * own info and button costs. OnEnable and OnDisable add and remove the same set of handlers. A run
 * click passes the animation lock and cost check and then sends a join request; the matching join
 * event starts AnimCoroutine, which shows the reward list and waits for "ItemGetPanel" to close
 * before the progress bar animates. A per-second tick updates the time label and re-requests ranks
 * at most every 300 seconds, sharing LastReq with RefreshRankInfo.
 */
namespace Dalnoro.Module
{
    using System.Collections;
    using System.Collections.Generic;
    using App;
    using App.Activity;
    using App.Loader;
    using App.Property;
    using App.Rank;
    using App.Sound;
    using App.UI;
    using App.User;
    using App.Utils;
    using Defined;
    using Enums;
    using Hotfix;
    using Mount;
    using Protocol;
    using Qingame.Utils;
    using UnityEngine;


    class ActivityDragonBoatPanel : IGameHotFixActivityPanelInterface
    {
        GameObject onceBtn;
        GameObject tenBtn;
        GameObject rankBtn;
        UI.ItemIconLoad onceCostIcon;
        UI.ItemIconLoad tenCostIcon;
        UILabel onceCostLabel;
        UILabel tenCostLabel;
        UILabel fromNextLabel;
        /// <summary>
        /// One entry per child of "Table", built once in Init; rows past the end of the received
        /// ranking are cleared rather than hidden.
        /// </summary>
        public List<DragonBoatSampleRankItem> rankList;
        UIProgressBar procgressBar;
        ToggleButton skipToggle;
        public GameObject jumpBtn;
        UILabel selfRankLabel;
        UILabel selfMileLabel;
        UILabel selfNameLabel;
        RankGroup selfRankGroup;
        Animator animator;

        public const string Anim_Run = "run";
        public const string Anim_Idle = "Idle";

        UILabel ItemNum;
        UILabel timeLabel;

        /// <summary>
        /// Loaded from player prefs in Init, flipped and saved by the skip toggle; when true the
        /// boat animation, its sounds and the bar tween are skipped.
        /// </summary>
        bool _isSkip = false;
        /// <summary>
        /// Set by PlayAnim and cleared when AnimCoroutine ends or the panel is disabled; both run
        /// buttons refuse clicks while it is set.
        /// </summary>
        bool _isPlayAnim = false;

        /// <summary>
        /// The handle is kept so that a new run, or OnDisable, can stop the coroutine that is still
        /// running.
        /// </summary>
        Coroutine _animCoroutine;  //动画
        Coroutine _animCoroutine2; //进度条

        /// <summary>
        /// Runs the seconds tick at once, so the time label and a rank request that is due do not
        /// wait for the next second.
        /// </summary>
        public override void ActivityListInfoToReset()
        {
            SecondsInvoke();
        }

        public override void Awake()
        {
            onceBtn = this.transform.Find("OnceBtn").gameObject;
            tenBtn = this.transform.Find("TenBtn").gameObject;
            onceCostIcon = onceBtn.transform.Find("costIcon").AddComponent<UI.ItemIconLoad>();
            tenCostIcon = tenBtn.transform.Find("costIcon").AddComponent<UI.ItemIconLoad>();
            fromNextLabel = this.transform.Find("formNextLabel/numLabel").GetComponent<UILabel>();
            onceCostLabel = this.onceBtn.transform.Find("costLabel").GetComponent<UILabel>();
            tenCostLabel = this.tenBtn.transform.Find("costLabel").GetComponent<UILabel>();
            procgressBar = this.transform.Find("Bar").GetComponent<UIProgressBar>();
            skipToggle = this.transform.Find("SkipFightToggle").GetComponent<ToggleButton>();
            jumpBtn = this.transform.Find("CostIcon").gameObject;
            rankBtn = this.transform.Find("RankBtn").gameObject;

            selfRankLabel = this.transform.Find("SeflRankItem/RankLabel").GetComponent<UILabel>();
            selfRankGroup = this.transform.Find("SeflRankItem/RankGroup").AddComponent<RankGroup>();

            ItemNum = this.transform.Find("CostNumLabel").GetComponent<UILabel>();
            selfMileLabel = this.transform.Find("SeflRankItem/MileageLabel").GetComponent<UILabel>();
            selfNameLabel = this.transform.Find("SeflRankItem/NameLabel").GetComponent<UILabel>();

            timeLabel = this.transform.Find("TimeLabel").GetComponent<UILabel>();

            animator = this.transform.Find("BoatBg").GetComponent<Animator>();
        }


        /// <summary>
        /// Rank rows are built only while rankList is null, so a repeated Init reuses them. The
        /// skip state and idle animator are restored before the data refreshes.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            if (rankList == null) {
                rankList = new List<DragonBoatSampleRankItem>();
                var container = this.transform.Find("Table");
                for (int i = 0; i < container.childCount; i++) {
                    DragonBoatSampleRankItem item = new DragonBoatSampleRankItem();
                    var t = container.GetChild(i);
                    item.Init(t.gameObject);
                    rankList.Add(item);
                }
            }

            _isSkip = HotfixPlayerPrefsUtil.GetDragBoatSkipAnim();

            RefreshSkip();

            ResetAnimToIdle();

            RefreshBar(); //进度条
            RefreshRankInfo();//排行信息
            RefreshSelfInfo();
            RefreshBtnState();
        }

        void RefreshBtnState()
        {
            // Only the first cost entry is shown on the buttons; the ten-run label is that amount
            // times ten, e.g. a cost of 3 shows 30.
            ActivityDragonBoatDefinition fullInfo = (ActivityDragonBoatDefinition)this.activityInfo.definition.childList[0];
            if (fullInfo.costList.list != null && fullInfo.costList.list.Count > 0) {
                onceCostIcon.Init(fullInfo.costList.list[0].id);
                tenCostIcon.Init(fullInfo.costList.list[0].id);
                onceCostLabel.text = fullInfo.costList.list[0].count.ToString();
                tenCostLabel.text = (fullInfo.costList.list[0].count * 10).ToString();
            }
        }

        void RefreshSelfInfo()
        {
            //刷新自己
            selfNameLabel.text = UserManager.nickname;

            var data = HotfixActivityManager.activityDragonBoatHandler.GetData(this.activityInfo.id);
            ActivityDragonBoatDefinition fullInfo = (ActivityDragonBoatDefinition)this.activityInfo.definition.childList[0];
            // Shows total mileage followed by the last run's gain in green, e.g. "2350m(+120m)".
            selfMileLabel.text = string.Format(LangDefined.GetText("{0}m[c][3DB426](+{1}m)[-][/c]"), data.allmileage, data.lastRun);

            // Distance to the next stage is stMileage minus mileage, e.g. 1000 - 350 shows "650m".
            fromNextLabel.text = string.Format(LangDefined.GetText("{0}m"), fullInfo.stMileage - data.mileage);


            // The owned count is shown only when the first stage reward is of item type; otherwise
            // the label keeps its previous text.
            if (fullInfo.stRewardList.list != null && fullInfo.stRewardList.list.Count > 0) {
                //道具
                if (fullInfo.stRewardList.list[0].type == (uint)ItemType.ITEM) {
                    ItemNum.text = ItemManager.GetItemCount(fullInfo.stRewardList.list[0].id).ToString();
                }
            }
        }

        public void RefreshSkip()
        {
            this.skipToggle.selected = _isSkip;
        }

        /// <summary>
        /// Every cost entry must be owned at its amount times count; the first shortfall optionally
        /// shows a tip and returns false. An empty or null cost list passes. Example: 5 per run for
        /// ten runs needs 50, so owning 49 fails.
        /// </summary>
        bool CheckCost(int count, bool showTips)
        {
            ActivityDragonBoatDefinition fullInfo = (ActivityDragonBoatDefinition)this.activityInfo.definition.childList[0];
            if (fullInfo.costList.list != null && fullInfo.costList.list.Count > 0) {
                foreach (var item in fullInfo.costList.list) {
                    if (ItemManager.GetItemCount(item.id) < item.count * count) {
                        if (showTips) {
                            UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足"), ItemDefined.GetInstance().GetItemName(item.id)), 1f);
                        }
                        return false;
                    }
                }
            }
            return true;
        }

        void PlayAnim()
        {
            // Stopping the previous coroutine first keeps only one run animation alive at a time.
            if (_animCoroutine != null) {
                Tick.StopCoroutineInvoke(_animCoroutine);
            }
            this._isPlayAnim = true;
            _animCoroutine = Tick.StartCoroutineInvoke(AnimCoroutine());
        }
        void PlayProcessBarAnim()
        {
            if (_animCoroutine2 != null) {
                Tick.StopCoroutineInvoke(_animCoroutine2);
            }

            _animCoroutine2 = Tick.StartCoroutineInvoke(AnimCoroutine2());
        }

        /// <summary>
        /// The bar shows progress within the current stage: mileage modulo stMileage, divided by
        /// stMileage, e.g. 2350 with 1000 gives 0.35. It is left unchanged when stMileage is not
        /// positive, which avoids dividing by zero.
        /// </summary>
        void RefreshBar()
        {
            float oldProcess = HotfixActivityManager.activityDragonBoatHandler.GetCurMileage(this.activityInfo.id);
            var info = (ActivityDragonBoatDefinition)this.activityInfo.definition.childList[0];
            if (info.stMileage > 0) {
                this.procgressBar.value = (oldProcess % info.stMileage) / info.stMileage;
            }
        }

        public override void CompleteBg(GameObject go)
        {

        }

        public override void CompleteTitle(GameObject go)
        {

        }

        public override void OnDestory()
        {

        }

        public override void Start()
        {

        }

        /// <summary>
        /// Also removes the module-hide handler that AnimCoroutine adds, so a closing item window
        /// cannot start the bar tween on a disabled panel.
        /// </summary>
        public override void OnDisable()
        {
            _isPlayAnim = false;
            if (_animCoroutine != null) {
                Tick.StopCoroutineInvoke(_animCoroutine);
            }
            if (_animCoroutine2 != null) {
                Tick.StopCoroutineInvoke(_animCoroutine2);
            }

            Tick.RemoveSecondsInvoke(SecondsInvoke);

            UIEventListener.Get(skipToggle.gameObject).onClick -= OnClickSkipToggle;
            UIEventListener.Get(onceBtn).onClick -= OnClikcOnce;
            UIEventListener.Get(tenBtn).onClick -= OnClickTen;
            UIEventListener.Get(rankBtn).onClick -= OnClickRank;
            UIEventListener.Get(jumpBtn).onClick -= OnClickJump;
            ActivityManager.OnGetRankInfo -= OnGetRankInfo;
            ActivityManager.OnJoinActivityEvent -= OnJonActivityEvent;
            UIManager.OnModuleHide -= OnItemGetWindowHide;
        }

        public override void OnEnable()
        {
            Tick.AddSecondsInvoke(SecondsInvoke);

            UIEventListener.Get(skipToggle.gameObject).onClick += OnClickSkipToggle;
            UIEventListener.Get(onceBtn).onClick += OnClikcOnce;
            UIEventListener.Get(tenBtn).onClick += OnClickTen;
            UIEventListener.Get(rankBtn).onClick += OnClickRank;
            UIEventListener.Get(jumpBtn).onClick += OnClickJump;
            ActivityManager.OnGetRankInfo += OnGetRankInfo;
            ActivityManager.OnJoinActivityEvent += OnJonActivityEvent;

        }

        private void OnClickJump(GameObject go)
        {
            // The target is read from the "panelGotoId" entry of the definition's passHotData and
            // converted to a uint before navigating.
            if (this.activityInfo != null && this.activityInfo.definition.passHotData.TryGetValue("panelGotoId", out string gotos)) {
                PanelGoToUtil.GoTo(gotos.ToUInt32(), null);
            }

        }

        void ResetAnimToIdle()
        {
            animator.SetTrigger(Anim_Idle);
        }
        /// <summary>
        /// Waits one frame. Unless skipping, it triggers the run, plays the start sound and waits
        /// 4.3 seconds before refreshing own mileage, so the new number appears after the boat has
        /// run. It then shows the reward list.
        /// </summary>
        IEnumerator AnimCoroutine()
        {
            yield return null;

            if (!_isSkip) {
                animator.SetTrigger(Anim_Run);
                SoundManager.StopPanelAudio();
                SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("DragonBoatStart"), false, 0.3f);
                yield return new WaitForSeconds(4.3f);
                //刷新里程
                RefreshSelfInfo();
            }

            yield return null;

            PropertyManager.ShowItemList("", 1);

            // Removing before adding keeps a single handler however many runs have been played.
            UIManager.OnModuleHide -= OnItemGetWindowHide;
            UIManager.OnModuleHide += OnItemGetWindowHide;

            this._isPlayAnim = false;
        }

        /// <summary>
        /// Tweens the bar from the handler's animParmTempStart to animParmTempEnd over about half a
        /// second, because progress grows by twice deltaTime per frame. Each value is wrapped into
        /// the current stage, e.g. start 900, end 1100, stage 1000: at progress 0.5 the value is
        /// 1000, so the bar shows 0.
        /// </summary>
        IEnumerator AnimCoroutine2()
        {
            yield return null;

            if (!_isSkip) {
                SoundManager.StopPanelAudio();
                SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("DragonBoatEnd"), false, 0.3f);

                float process = 0;
                float startValue = HotfixActivityManager.activityDragonBoatHandler.animParmTempStart;
                float endValue = HotfixActivityManager.activityDragonBoatHandler.animParmTempEnd;
                var def = (ActivityDragonBoatDefinition)activityInfo.definition.childList[0];
                yield return null;
                while (process < 1) {
                    process += Time.deltaTime * 2f;
                    var n = startValue + (endValue - startValue) * process;
                    if (def.stMileage > 0) {
                        this.procgressBar.value = (n % def.stMileage) / def.stMileage;
                    }
                    yield return null;
                }
                // The loop can overshoot 1, so the exact end value is applied once more.
                process = 1;
                var nn = startValue + (endValue - startValue) * process;
                if (def.stMileage > 0) {
                    this.procgressBar.value = (nn % def.stMileage) / def.stMileage;
                }
            } else {
                // When skipping, the bar jumps straight to the current mileage.
                RefreshBar();
            }


        }

        void OnJonActivityEvent(uint activityId, uint subId, string type, int? parm1)
        {
            if (activityId == this.activityInfo.id) {
                // The delayed mileage refresh in AnimCoroutine happens only when not skipping, so
                // the skip path refreshes here.
                if (_isSkip) {
                    //刷新里程
                    RefreshSelfInfo();
                }

                PlayAnim();
            }

        }

        void OnItemGetWindowHide(string moduleName, bool ishide)
        {
            // Only the reward window opened by AnimCoroutine starts the bar tween; other modules
            // closing are ignored.
            if (moduleName == "ItemGetPanel") {
                PlayProcessBarAnim();
            }
        }

        void SecondsInvoke()
        {
            if (this.activityInfo != null) {
                ActivityManager.GetActivityTimeDes(out string timeDes, this.activityInfo, false);
                timeLabel.text = timeDes;

                // Shares LastReq with RefreshRankInfo, so the two places together send at most one
                // request every 300 seconds.
                if (Time.time - LastReq > 300) {
                    LastReq = Time.time;
                    ActivityManager.ReqRankInfo(this.activityInfo.id, 1, null, null, true);
                }

            }
        }

        /// <summary>
        /// Starting at float.MinValue makes the first throttle check pass, so the first refresh
        /// requests ranks at once.
        /// </summary>
        float LastReq = float.MinValue;

        void OnGetActivityListInfo()
        {

        }


        void OnServicePushActivityChange(uint id, bool flag)
        {

        }

        /// <summary>
        /// 获取排名信息
        /// </summary>
        void RefreshRankInfo()
        {
            // The request is throttled; the rows below are filled from whatever ranking is already
            // cached, and OnGetRankInfo calls this again when fresh data arrives.
            if (Time.time - LastReq > 300) {
                LastReq = Time.time;
                ActivityManager.ReqRankInfo(this.activityInfo.id, 1, null, null, true);
            }

            RankInfoList<RankInfo> data = ActivityManager.GetRank(this.activityInfo.id);
            if (data != null) {
                for (int i = 0; i < rankList.Count; i++) {
                    if (data.list.Count > i) {
                        rankList[i].Show(data.list[i]);
                    } else {
                        rankList[i].Clear();
                    }
                }
                // A rank of 0 means the player is not on the list, and the group shows text
                // instead of a number.
                if (data.rank != 0) {
                    this.selfRankGroup.gameObject.SetActive(true);
                    this.selfRankGroup.Init(data.rank);
                } else {
                    selfRankGroup.InitStr(Defined.LangDefined.GetText("未上榜"));
                }
            } else {
                // With no cached ranking all rows are cleared and the plain self-rank label is
                // used instead of the rank group.
                for (int i = 0; i < rankList.Count; i++) {
                    rankList[i].Clear();
                }
                selfRankLabel.text = Defined.LangDefined.GetText("未上榜");
            }
        }

        /// <summary>
        /// 排行榜
        /// </summary>
        void OnClickRank(GameObject go)
        {
            // The rank panel receives the cached ranking and the localized activity name; with
            // nothing cached only a tip is shown.
            var data = ActivityManager.GetRank(this.activityInfo.id);
            if (data != null) {
                string curName = LangDefined.GetText(this.activityInfo.definition.name);
                UIManager.ShowModule(HotfixUIModuleName.ActivitySmallGameRankPanel2, new object[] { data, curName });
            } else {
                UIManager.ShowFloatTips(LangDefined.GetText("暂无排行信息"), 1f);
            }
        }

        void OnGetRankInfo(uint activityId, uint? gid1)
        {
            // Rank events for other activities are ignored.
            if (activityId == this.activityInfo.id) {
                RefreshRankInfo();
            }
        }

        void OnClickSkipToggle(GameObject go)
        {
            // The new value is shown and saved at once, so it persists for later openings through
            // Init.
            this._isSkip = !this._isSkip;
            RefreshSkip();
            HotfixPlayerPrefsUtil.SetDragBoatSkipAnim(_isSkip);
        }

        void OnClickTen(GameObject go)
        {
            // A new run is refused while the previous one is still animating.
            if (_isPlayAnim) {
                UIManager.ShowFloatTips(LangDefined.GetText("滑行中"), 1f);
                return;
            }

            // Ten runs must afford ten times every cost entry before OpenGet is called and the
            // join request is sent with a count of 10.
            if (CheckCost(10, true)) {
                PropertyManager.OpenGet();
                HotfixActivityManager.ReqJoinActivity(this.activityInfo.id, 1, 10);
            }

        }

        void OnClikcOnce(GameObject go)
        {
            if (_isPlayAnim) {
                UIManager.ShowFloatTips(LangDefined.GetText("滑行中"), 1f);
                return;
            }
            //检查条件
            if (CheckCost(1, true)) {
                PropertyManager.OpenGet();
                HotfixActivityManager.ReqJoinActivity(this.activityInfo.id, 1, 1);
            }
        }
    }
}
