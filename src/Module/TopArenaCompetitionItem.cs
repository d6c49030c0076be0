/*
 * Renders one championship pairing in a looped list: both players' heads with win or lose marks,
 * the match time, a stage label, a selection highlight and a red point. Init pulls the pairing
 * from the "Info" entry of the loop item's extended data and sets the marks before ShowInfo fills
 * the heads and labels. While the item is enabled, a per-second tick is registered, and it
 * unregisters itself once the match time has passed. Awake also attaches a notify widget of type
 * 10063 to the item.
 */
using Qingame.Utils;
using Dalnoro.App.Arena;
using Dalnoro.App.Loader;
using Dalnoro.App.Notify;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    internal class TopArenaCompetitionItem : IGameHotFixLoopItemInterface
    {
        public UILabel _timeLabel;

        public UILabel stepLabel1;

        public UILabel stepLabel2;

        public UILabel stepLabel3;

        public PlayerHeadIcon _leftPlayerHeadIcon;

        public PlayerHeadIcon _rightPlayerHeadIcon;

        private GameObject leftWin;

        private GameObject leftLose;

        private GameObject rightWin;

        private GameObject rightLose;

        private GameObject selected;

        private GameObject redPoint;

        /// <summary>
        /// Set from Info.first and Info.second in Init. ShowInfo reads the head icons from these.
        /// </summary>
        public TopArenaChampionInfo _leftInfo;

        public TopArenaChampionInfo _rightInfo;

        public TopArenaFightGroupSupportInfo _supportInfo;

        public TopArenaChampionGroupInfo Info;

        public override void Awake()
        {
            Transform transform = gameObject.transform;
            _timeLabel = transform.Find("Time").GetComponent<UILabel>();
            stepLabel1 = transform.Find("StepLabel").GetComponent<UILabel>();
            stepLabel2 = transform.Find("StepLabel01").GetComponent<UILabel>();
            stepLabel3 = transform.Find("StepLabel02").GetComponent<UILabel>();
            redPoint = transform.Find("RedPoint").gameObject;
            Transform headTf = transform.Find("PlayerHeadIconLeft");
            _leftPlayerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(headTf);
            leftWin = headTf.Find("Win").gameObject;
            leftLose = headTf.Find("Lose").gameObject;
            headTf = transform.Find("PlayerHeadIconRight");
            _rightPlayerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(headTf);
            rightWin = headTf.Find("Win").gameObject;
            rightLose = headTf.Find("Lose").gameObject;
            _leftPlayerHeadIcon.SetSize(100, 100);
            _rightPlayerHeadIcon.SetSize(100, 100);
            selected = transform.Find("SelectedSprite").gameObject;
            // The widget key joins the class name, the GameObject's instance id and the notify
            // type, so each item gets its own widget.
            ShowRedNotify(gameObject, 10063);
        }

        public override void Init(object info)
        {
            // info must be a HotfixCurrencyLoopBaseInfo whose extended data holds a
            // TopArenaChampionGroupInfo under "Info".
            HotfixCurrencyLoopBaseInfo hotfixCurrencyLoopBaseInfo = info as HotfixCurrencyLoopBaseInfo;
            Info = (hotfixCurrencyLoopBaseInfo.hotfixExtendedDict["Info"] as TopArenaChampionGroupInfo);
            _leftInfo = Info.first;
            _rightInfo = Info.second;
            bool active = false;
            // The red point shows only when the local role is one of the two players and the match
            // state is 1.
            if ((Info.first.UserId == UserManager.roleId || Info.second.UserId == UserManager.roleId) && TopArenaUtil.GetMatchState(Info.Time) == 1)
            {
                active = true;
            }

            redPoint.SetActive(active);
            // Marks appear only after IsFinish. After that, each side shows exactly one of win or
            // lose. Before that, all four are hidden.
            leftWin.SetActive(Info.IsFinish && Info.first.IsWin);
            leftLose.SetActive(Info.IsFinish && !Info.first.IsWin);
            rightWin.SetActive(Info.IsFinish && Info.second.IsWin);
            rightLose.SetActive(Info.IsFinish && !Info.second.IsWin);
            ShowInfo();
        }

        public void ShowInfo()
        {
            _leftPlayerHeadIcon.Init(_leftInfo.HeadImgId, _leftInfo.HeadBorderId, _leftInfo.HeadPath);
            _rightPlayerHeadIcon.Init(_rightInfo.HeadImgId, _rightInfo.HeadBorderId, _rightInfo.HeadPath);
            // Uses a 24-hour year.month.day hour:minute format.
            _timeLabel.text = Info.Time.ToString("yyyy.MM.dd HH:mm");
            int matchState = TopArenaUtil.GetMatchState(Info.Time);
            // At most one stage label is visible, for state 1, 2 or 3. Any other state hides all
            // three.
            stepLabel1.gameObject.SetActive(matchState == 1);
            stepLabel2.gameObject.SetActive(matchState == 2);
            stepLabel3.gameObject.SetActive(matchState == 3);
        }

        public override void OnEnable()
        {
            Tick.AddSecondsInvoke(RefreshTime);
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(RefreshTime);
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnItemSelected(bool flag)
        {
            selected.SetActive(flag);
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
        }

        public void RefreshTime()
        {
            // Once server local time passes Info.Time, the tick removes itself without changing
            // anything on screen. OnEnable registers it again, and it drops out on the next tick
            // if the time has already passed.
            if ((TimeManager.GetServerLocalDateTime() - Info.Time).TotalSeconds > 0.0)
            {
                Tick.RemoveSecondsInvoke(RefreshTime);
            }
        }

        /// <summary>
        /// By default it uses the NotifyRoundTip widget with zero offsets and no extra sort order.
        /// </summary>
        private void ShowRedNotify(GameObject target, int type, string typeName = "NotifyRoundTip", int posX = 0, int posY = 0, int addOrder = 0)
        {
            NotifyInfo notifyInfo = new NotifyInfo();
            notifyInfo.attachObject = target;
            notifyInfo.offsetX = posX;
            notifyInfo.offsetY = posY;
            notifyInfo.type = type;
            notifyInfo.addOrder = addOrder;
            UIManager.ShowWidget(typeName, typeof(TopArenaCompetitionItem).Name + target.GetInstanceID() + notifyInfo.type, notifyInfo);
        }
    }
}
