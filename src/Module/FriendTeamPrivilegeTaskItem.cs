/*
 * Fills one row of a scroll list with a friend-team quest: its description, progress bar, a
 * complete, unable-to-claim or no-privilege marker, and up to three reward icons. Awake caches the
 * child widgets and the loop item on the same GameObject, whose extended dictionary holds the
 * QuestInfo under the key "QuestInfo". Init and every refresh read that quest again through Info.
 * RefreshUI picks the visible state, then RefreshDes and RefreshIcon fill the text and icons.
 * While enabled, the row listens for quest and privilege events and re-renders only when an
 * event's quest Id matches its own; RefreshIcon also listens for level-ups when a reward scales
 * with level.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class FriendTeamPrivilegeTaskItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Number of reward icon slots created once in Awake; rewards past this count are not shown
        /// by RefreshIcon.
        /// </summary>
        const int IconMax = 3;

        //任务描述
        UILabel _Label;
        //进度条
        UILabel _proTxt;
        //进度条
        UIProgressBar _proSlider;
        //不可领取字样
        GameObject unableGetLabel;
        //无特权字样
        UILabel noPrivilegeLabel;
        //完成字样
        GameObject _completeSprite;
        //获取奖励列表
        UIGrid _grid;

        /// <summary>
        /// Pool of icon components attached under the grid, filled in Awake and released in
        /// OnDisable.
        /// </summary>
        private ListCache<CommonIcon> _icons = new ListCache<CommonIcon>();

        /// <summary>
        /// Loop-list item on the same GameObject; its Info carries the data the panel assigned to
        /// this row.
        /// </summary>
        HotfixCurrencyLoopBaseItem item;

        public QuestInfo Info
        {
            // The quest is looked up on every access rather than cached, so the row reflects
            // whatever data the loop view last assigned; the indexer throws if the key is absent,
            // and a value that is not a QuestInfo yields null.
            get { return item.Info.hotfixExtendedDict["QuestInfo"] as QuestInfo; }
        }

        public override void Awake()
        {
            _Label = gameObject.transform.Find("Icon/Label").GetComponent<UILabel>();
            _proSlider = gameObject.transform.Find("Bar").GetComponent<UIProgressBar>();
            _proTxt = _proSlider.transform.Find("ProLabel").GetComponent<UILabel>();
            noPrivilegeLabel = gameObject.transform.Find("NoPrivilegeLabel").GetComponent<UILabel>();
            unableGetLabel = gameObject.transform.Find("UnableGetLabel").gameObject;
            _completeSprite = gameObject.transform.Find("CompleteSprite").gameObject;
            _grid = gameObject.transform.Find("Grid").GetComponent<UIGrid>();

            // Slots are created up front so RefreshIcon only toggles and fills existing icons.
            for (int i = 0; i < IconMax; i++)
            {
                CommonIcon icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                _icons.Add(icon);
            }

            item = this.gameObject.GetComponent<HotfixCurrencyLoopBaseItem>();
        }

        public override void Init(object obj)
        {
            RefreshUI();
        }

        public override void RefreshUI()
        {
            // With no quest or definition nothing is updated, so the row keeps its previous
            // contents.
            if (Info == null || Info.Definition == null)
            {
                return;
            }
            bool myHasPrivilege = FriendTeamManager.HasPrivilege();
            bool needPrivilege = FriendTeamQuestManager.IsNeedPrivilege(Info);
            //是普通任务或(有特权的特权任务且我也有这个特权)
            bool bIsNormalPrivilege = FriendTeamQuestManager.IsNormalPrivilege(Info);
            // Progress is shown for a normal quest, or for one that needs a privilege the player
            // has; any other quest falls to the no-privilege branch.
            if (bIsNormalPrivilege || (needPrivilege && myHasPrivilege))
            {
                noPrivilegeLabel.gameObject.SetActive(false);
                // A grade of zero hides the progress display entirely.
                if (Info.Definition.grade == 0u)
                {
                    _proTxt.gameObject.SetActive(false);
                    _proSlider.gameObject.SetActive(false);
                }
                else if (Dalnoro.Enums.QuestProcessType.isLessProcess(Info.Definition.processType))
                {
                    _proTxt.gameObject.SetActive(true);
                    _proSlider.gameObject.SetActive(true);
                    // For this process type progress is all-or-nothing: with a max of 5, a
                    // completed step shows 5/5 and a full bar, otherwise 0/5 and an empty bar.
                    uint proNum = (FriendTeamQuestManager.IsStepComplete(Info) ? FriendTeamQuestManager.GetQuestStepMax(Info) : 0);
                    _proSlider.value = (float)proNum / (float)FriendTeamQuestManager.GetQuestStepMax(Info);
                    _proTxt.text = proNum.ToString() + "/" + FriendTeamQuestManager.GetQuestStepMax(Info).ToString();
                }
                else
                {
                    _proTxt.gameObject.SetActive(true);
                    _proSlider.gameObject.SetActive(true);
                    // Otherwise the live step count is used, e.g. step 2 of max 4 gives a bar
                    // value of 0.5 and the text 2/4.
                    _proSlider.value = FriendTeamQuestManager.GetQuestStep(Info) / (float)FriendTeamQuestManager.GetQuestStepMax(Info);
                    _proTxt.text = FriendTeamQuestManager.GetQuestStep(Info).ToString() + "/" + FriendTeamQuestManager.GetQuestStepMax(Info).ToString();
                }

                // The award state overrides the progress display chosen above: once the award is
                // claimed or claimable, the bar is hidden.
                if (Info.hasGetAward) //奖励已领取
                {
                    _completeSprite.SetActive(true);
                    unableGetLabel.SetActive(false);
                    _proSlider.gameObject.SetActive(false);
                }
                else if (FriendTeamQuestManager.CanGetAward(Info))
                {
                    // A claimable normal quest shows the complete mark, while a claimable
                    // privilege quest shows the unable-to-claim label instead.
                    if (bIsNormalPrivilege)
                    {
                        _completeSprite.SetActive(true);
                        unableGetLabel.SetActive(false);
                    }
                    else
                    {
                        _completeSprite.SetActive(false);
                        unableGetLabel.SetActive(true);
                    }
                    _proSlider.gameObject.SetActive(false);
                }
                else
                {
                    _completeSprite.SetActive(false);
                    unableGetLabel.SetActive(false);
                }
            }
            else
            {
                noPrivilegeLabel.gameObject.SetActive(true);
                _completeSprite.SetActive(false);
                unableGetLabel.SetActive(false);
                _proSlider.gameObject.SetActive(false);
            }

            // The GameObject is named after the quest Id, and description and icons are filled in
            // every branch, including the no-privilege one.
            this.gameObject.name = Info.Id.ToString();
            RefreshDes();
            RefreshIcon();
        }

        void RefreshDes()
        {
            _Label.text = Info.Definition.des;
        }

        /// <summary>
        /// 处理
        /// </summary>
        void RefreshIcon()
        {
            bool hasLevelAward = false;
            AchieveDefinition awardDef = Info.Definition;
            // Each pooled slot is either filled with the reward at the same index or hidden, so
            // quests with fewer rewards than IconMax leave the trailing slots inactive.
            for (int i = 0; i < _icons.Count; i++)
            {
                //有奖励页签时该道具可用
                if (i < awardDef.awards.Count)
                {
                    // The drag component is added only once, so dragging on an icon still scrolls
                    // the list.
                    if (_icons[i].gameObject.GetComponent<UIDragScrollView>() == null)
                    {
                        _icons[i].AddComponent<UIDragScrollView>();
                    }
                    _icons[i].gameObject.SetActive(true);
                    AwardInfoDefinition award = awardDef.awards[i];
                    long awardCount = award.count;
                    // A positive per-level amount raises the count with the player's level: base
                    // 10 with levelNum 2 at level 15 shows 10 + 30 = 40.
                    if (awardDef.levelNum != null && awardDef.levelNum.Count > i && awardDef.levelNum[i] > 0)
                    {
                        awardCount += (long)(awardDef.levelNum[i] * UserManager.level);
                        hasLevelAward = true;
                    }

                    UIUtil.UpdateIconShow(_icons[i], award.id, award.type, awardCount, false, _icons[i].gameObject, TipsTriggerType.Click);
                    _icons[i].SetSize(90, 90);
                }
                //没有页签时该道具不显示
                else
                {
                    _icons[i].gameObject.SetActive(false);
                }
            }
            _grid.Reposition();

            // Unsubscribing first keeps at most one handler registered however often RefreshIcon
            // runs, and drops it when no reward depends on level.
            UserManager.OnLevelUpgrade -= OnLevelUpgrade;
            if (hasLevelAward)
            {
                UserManager.OnLevelUpgrade += OnLevelUpgrade;
            }
        }

        public override void OnEnable()
        {
            QuestManager.OnTaskComplete += QuestManager_OnQuestAwardChanged;
            QuestManager.OnTaskUpdate += QuestManager_OnQuestAwardChanged;
            FriendTeamManager.OnPrivilegeOpen += OnPrivilegeOpen;
        }

        public override void OnDisable()
        {
            QuestManager.OnTaskComplete -= QuestManager_OnQuestAwardChanged;
            QuestManager.OnTaskUpdate -= QuestManager_OnQuestAwardChanged;
            // The level-up handler that RefreshIcon may have added is removed here too, so a
            // disabled row stops receiving it.
            UserManager.OnLevelUpgrade -= OnLevelUpgrade;
            FriendTeamManager.OnPrivilegeOpen -= OnPrivilegeOpen;
            _icons.OnDisable();
        }

        private void OnPrivilegeOpen()
        {
            RefreshUI();
        }

        private void OnLevelUpgrade(uint arg1, uint arg2)
        {
            RefreshIcon();
        }

        private void QuestManager_OnQuestAwardChanged(QuestInfo obj)
        {
            // Quest events arrive for every quest, so only the row showing that quest re-renders.
            if (Info.Id == obj.Id)
            {
                RefreshUI();
            }
        }

        private void OnAwardBtnClick(GameObject go)
        {
            // A claimable quest sends the award request; otherwise a nonzero tranType jumps to the
            // linked panel, and zero shows a tip that the condition is not met.
            if (FriendTeamQuestManager.CanGetAward(Info))
            {
                FriendTeamQuestManager.ReqGetGuildQuestAward(Info);
            }
            else
            {
                if (Info.Definition.tranType != 0)
                {
                    PanelGoToUtil.GoTo(Info.Definition.tranType, null);
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("条件未达成!"));
                }
            }
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        { }
    }
}
