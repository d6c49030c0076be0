/*
 * Shows one friend-team quest row in a looping list. Awake caches the child widgets and
 * pre-creates three reward icons. RefreshUI reads the QuestInfo from the loop item's extended
 * dictionary and fills in the description, progress bar, liveness bonus, action button and
 * rewards. OnEnable subscribes to quest completion and update events, which redraw the row only
 * when the event's quest Id matches. Some reward counts grow with player level, so RefreshIcon
 * listens for level-ups only while such a reward is shown, and OnDisable drops every subscription.
 */
#region

using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App;
using Dalnoro.App.Guide;
using Dalnoro.App.Utils;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Effect;

#endregion

namespace Dalnoro.Module {
    public class FriendTeamTaskItem : IGameHotFixLoopItemInterface
    {
        #region 常量

        /// <summary>
        /// Fixed number of reward icons built in Awake. A quest with more awards shows only the
        /// first three, and unused icons are hidden.
        /// </summary>
        private const int IconMax = 3;
        #endregion

        #region 私有变量
        private UILabel _Label;
        private UILabel _proTxt;
        private UIProgressBar _proSlider;

        private UIGrid _btnGrid;
        private UISprite _awardBtn;
        private GameObject _gotoBtn;
        private UILabel _addLabel;
        private GameObject _completeSprite;

        private UIGrid _grid;
        private ListCache<CommonIcon> _icons = new ListCache<CommonIcon>();
        /// <summary>
        /// Loop-list base component on the same object. Info reads the quest through it on every
        /// access, so it reflects whatever data was last bound to this row.
        /// </summary>
        private HotfixCurrencyLoopBaseItem item;
        #endregion

        /// <summary>
        /// 活跃任务信息
        /// </summary>
        public QuestInfo Info
        {
            // Yields null when the stored value is not a QuestInfo; RefreshUI returns early in
            // that case.
            get { return item.Info.hotfixExtendedDict["QuestInfo"] as QuestInfo; }
        }

        #region 初始化
        public override void Awake()
        {
            _Label = gameObject.transform.Find("Icon/Label").GetComponent<UILabel>();

            _proSlider = gameObject.transform.Find("Bar").GetComponent<UIProgressBar>();
            _proTxt = _proSlider.transform.Find("ProLabel").GetComponent<UILabel>();

            _btnGrid = gameObject.transform.Find("BtnGrid").GetComponent<UIGrid>();
            _awardBtn = _btnGrid.transform.Find("AwardButton").GetComponent<UISprite>();
            _gotoBtn = _btnGrid.transform.Find("GoToButton").gameObject;
            _addLabel = _btnGrid.transform.Find("AddLabel").GetComponent<UILabel>();
            _completeSprite = gameObject.transform.Find("CompleteSprite").gameObject;

            _grid = gameObject.transform.Find("Grid").GetComponent<UIGrid>();
            for (int i = 0; i < IconMax; i++)
            {
                // Icons are taken from the shared pool and parented to the grid once here;
                // RefreshIcon only toggles and refills them.
                CommonIcon icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                _icons.Add(icon);
            }

            // Every Info read goes through this component, so it must be found before Init or
            // RefreshUI run.
            item = gameObject.GetComponent<HotfixCurrencyLoopBaseItem>();
        }


        public override void Init(object obj)
        {
            // The argument is ignored; the data comes from the loop item's stored info.
            RefreshUI();
        }

        #endregion

        #region 刷新显示
        public override void RefreshUI()
        {
            if (Info == null || Info.Definition == null)
            {
                return;
            }
            // The row object is renamed to the quest Id, for example "1203".
            gameObject.name = Info.Id.ToString();

            RefreshDes();


            // Grade 0 hides the bar; the branches below turn it on only for other grades.
            if (Info.Definition.grade == 0)
            {
                _proTxt.gameObject.SetActive(false);
                _proSlider.gameObject.SetActive(false);
            }


            else if (Enums.QuestProcessType.isLessProcess(Info.Definition.processType))
            {
                _proTxt.gameObject.SetActive(true);
                _proSlider.gameObject.SetActive(true);
                // For less-process quests progress is all or nothing. With a step max of 5 the row
                // shows 0/5 until the step counts as complete, then jumps to 5/5 with value 1.
                var current = FriendTeamQuestManager.IsStepComplete(Info) ? FriendTeamQuestManager.GetQuestStepMax(Info) : 0;
                _proSlider.value = (float)current / FriendTeamQuestManager.GetQuestStepMax(Info);
                _proTxt.text = current + "/" + FriendTeamQuestManager.GetQuestStepMax(Info);
            }
            else
            {
                _proTxt.gameObject.SetActive(true);
                _proSlider.gameObject.SetActive(true);
                // The float cast keeps the ratio from truncating to zero; step 3 of 5 gives value
                // 0.6 and text "3/5".
                _proSlider.value = FriendTeamQuestManager.GetQuestStep(Info) / (float)FriendTeamQuestManager.GetQuestStepMax(Info);
                _proTxt.text = FriendTeamQuestManager.GetQuestStep(Info) + "/" + FriendTeamQuestManager.GetQuestStepMax(Info);
            }

            // All three action widgets are reset first, so the chain below shows at most one
            // button, or only the complete sprite once the award is claimed.
            _completeSprite.SetActive(false);
            _awardBtn.gameObject.SetActive(false);
            _gotoBtn.SetActive(false);
            // A liveness of 10 shows "+10"; zero hides the label and clears its text.
            if (Info.Definition.liveness != 0)
            {
                _addLabel.gameObject.SetActive(true);
                _addLabel.text = "+" + Info.Definition.liveness;
            }
            else
            {
                _addLabel.gameObject.SetActive(false);
                _addLabel.text = string.Empty;
            }
            // Branch order sets priority. Claimed beats claimable, and claimable beats a jump
            // target. With neither, the award button is shown grayed out.
            if (Info.hasGetAward)
            {
                // A claimed quest hides the bonus label even when its liveness is nonzero.
                _addLabel.gameObject.SetActive(false);
                _completeSprite.SetActive(true);
            }
            else if (FriendTeamQuestManager.CanGetAward(Info))
            {
                _awardBtn.SetGray(false);
                _awardBtn.gameObject.SetActive(true);
            }
            else if (Info.Definition.tranType != 0)
            {
                _gotoBtn.SetActive(true);
            }
            else
            {
                _awardBtn.SetGray(true);
                _awardBtn.gameObject.SetActive(true);
            }

            RefreshIcon();

            // Runs after the buttons and label are toggled, so the grid lays out the final set of
            // widgets.
            _btnGrid.Reposition();
        }

        /// <summary>
        /// 刷新描述
        /// </summary>
        private void RefreshDes()
        {
            _Label.text = Info.Definition.des;
        }

        /// <summary>
        /// 刷新奖励
        /// </summary>
        private void RefreshIcon()
        {
            bool hasLevelAward = false;
            AchieveDefinition achieveDefinition = Info.Definition;
            // Walks the fixed icons rather than the awards, which is what cuts off award lists
            // longer than IconMax.
            for (int i = 0; i < _icons.Count; i++)
            {
                if (i < achieveDefinition.awards.Count)
                {


                    // Drag forwarding is added once per icon, so dragging over an icon still
                    // scrolls the list.
                    if (_icons[i].gameObject.GetComponent<UIDragScrollView>() == null)
                    {
                        _icons[i].AddComponent<UIDragScrollView>();
                    }
                    _icons[i].gameObject.SetActive(true);
                    AwardInfoDefinition award = achieveDefinition.awards[i];
                    long awardCount = award.count;
                    // Level scaling applies only where levelNum has a positive entry at the same
                    // index. For example, count 100 with levelNum 2 at player level 30 gives 100 +
                    // 60 = 160.
                    if (achieveDefinition.levelNum != null && achieveDefinition.levelNum.Count > i && achieveDefinition.levelNum[i] > 0)
                    {
                        awardCount += (long)(achieveDefinition.levelNum[i] * UserManager.level);
                        hasLevelAward = true;
                    }

                    UIUtil.UpdateIconShow(_icons[i], award.id, award.type, awardCount, false, _icons[i].gameObject, TipsTriggerType.Tap, 2);
                    // The fixed 90 by 90 size is applied after UpdateIconShow has filled the icon.
                    _icons[i].SetSize(90, 90, false);

                }
                else
                {
                    _icons[i].gameObject.SetActive(false);
                }
            }


            _grid.Reposition();

            // Always unsubscribed first so repeated refreshes never stack handlers; it
            // resubscribes only when a level-scaled reward is on screen.
            UserManager.OnLevelUpgrade -= OnLevelUpgrade;
            if (hasLevelAward)
            {
                UserManager.OnLevelUpgrade += OnLevelUpgrade;
            }
        }
        #endregion

        #region 成就界面框架相关
        /// <summary>
        ///  成就注册
        /// </summary>
        public override void OnEnable()
        {
            // The goto button shares the award handler, which decides for itself between claiming,
            // jumping and showing a tip.
            UIEventListener.Get(_awardBtn.gameObject).onClick += OnAwardBtnClick;
            UIEventListener.Get(_gotoBtn).onClick += OnAwardBtnClick;
            
            // Both quest events go to one handler, which filters by quest Id.
            QuestManager.OnTaskComplete += QuestManager_OnQuestAwardChanged;
            QuestManager.OnTaskUpdate += QuestManager_OnQuestAwardChanged;
        }

        /// <summary>
        /// 成就卸载
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_awardBtn.gameObject).onClick -= OnAwardBtnClick;
            UIEventListener.Get(_gotoBtn).onClick -= OnAwardBtnClick;
            
            QuestManager.OnTaskComplete -= QuestManager_OnQuestAwardChanged;
            QuestManager.OnTaskUpdate -= QuestManager_OnQuestAwardChanged;
            // Removed here as well because RefreshIcon may have subscribed it.
            UserManager.OnLevelUpgrade -= OnLevelUpgrade;

            _icons.OnDisable();
        }

        /// <summary>
        /// 角色等级变化事件
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        void OnLevelUpgrade(uint arg1, uint arg2)
        {
            // Only reward counts depend on level, so only the icons are redrawn.
            RefreshIcon();
        }

        /// <summary>
        /// 任务完成或进度变化事件
        /// </summary>
        /// <param name="obj"></param>
        void QuestManager_OnQuestAwardChanged(QuestInfo obj)
        {
            // The events fire for any quest; rows showing other quests ignore them.
            if (Info.Id == obj.Id)
            {
                RefreshUI();
            }
        }

        /// <summary>
        /// 领取、跳转按钮点击事件
        /// </summary>
        /// <param name="go"></param>
        private void OnAwardBtnClick(GameObject go)
        {
            // Checked in the same order as the button chain in RefreshUI: claim first, then jump
            // by tranType, otherwise a floating tip.
            if (FriendTeamQuestManager.CanGetAward(Info))
            {
                FriendTeamQuestManager.ReqGetGuildQuestAward(Info);
            }
            else if (Info.Definition.tranType != 0)
            {
                PanelGoToUtil.GoTo(Info.Definition.tranType, null);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("条件未达成!"), 1);
            }
        }
        #endregion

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
        {
           
        }
    }
}
