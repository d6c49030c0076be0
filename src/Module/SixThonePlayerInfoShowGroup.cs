/*
 * Shows one throne seat of the six-throne view: the holder's name, head icon, title and honor, the
 * like count, the like toggle and a running hold-time label, plus buttons that open detail,
 * history, rank and rank-award panels for that seat. The owning panel calls Init(int) with a
 * 1-based seat number, which reads the seat data from the current six-throne handler and fills
 * every widget. A per-second tick keeps the time label current, and user info that is not cached
 * is requested and applied later through OnUserInfoResult. OnEnable and OnDisable attach and
 * detach all click, tick and user-info handlers as a pair.
 */
using System;
using Qingame.Utils;
using Dalnoro.App.Award;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    /// <summary>
    /// 六界王座显示组 显示角色的图标以及点赞按钮 单个角色显示的控件组
    /// </summary>
    public class SixThonePlayerInfoShowGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// 1-based seat number; it indexes the handler's like-award array as _pos - 1 and is
        /// compared with like callbacks from the panel.
        /// </summary>
        public uint _pos;
        /// <summary>
        /// Role holding the seat; used to choose robot or real user info and to filter user-info
        /// results.
        /// </summary>
        public uint _roleId;
        public GameObject _goodBtn;
        public ToggleButton _goodSelect;
        public PlayerHeadIcon HeadIcon;
        public UILabel _goodLabel;
        public UILabel _timeLabel;
        public UILabel nickName;
        public Transform titleShow;
        public Transform honorShow;
        public GameObject detailBtn;
        public GameObject historyBtn;
        public GameObject rankBtn;
        public GameObject rankAwardBtn;
        /// <summary>
        /// Looks up child widgets by fixed path, so renaming any child breaks this lookup; the head
        /// icon component is only added when it is not already set.
        /// </summary>
        public override void Awake()
        {
            nickName = transform.Find("nickNameLabel").GetComponent<UILabel>();
            if (HeadIcon == null)
            {
                HeadIcon = App.Loader.AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("PlayerHeadIcon"));
            }
            _goodBtn = transform.Find("goodSp").gameObject;
            _goodSelect = _goodBtn.GetComponent<ToggleButton>();
            _goodLabel = transform.Find("_goodLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("_timeLabel").GetComponent<UILabel>();
            titleShow = transform.Find("titleExtend");
            honorShow = transform.Find("honorExtend");
            detailBtn = transform.Find("BtnGrid/detailBtn").gameObject;
            historyBtn = transform.Find("BtnGrid/historyBtn").gameObject;
            rankBtn = transform.Find("BtnGrid/_rankBtn").gameObject;
            rankAwardBtn = transform.Find("BtnGrid/_rankAwardBtn").gameObject;
        }
        /// <summary>
        /// Server-local time at which the current holder took the seat, the base for the hold-time
        /// label.
        /// </summary>
        DateTime startTime;
        /// <summary>
        /// Converts the seat's start time before calling the full Init, because that Init already
        /// runs RefreshTime, which needs startTime.
        /// </summary>
        public virtual void Init(int pos)
        {
            var data = ThroneNewManager.curSixThroneHandler.GetData(pos);
            startTime = TimeUtil.ToServerLocalDateTime(data.startTime);
            Init((uint)pos, data.roleId, ThroneNewManager.curHandler.GetThroneName((uint)pos), data.like);
        }

        /// <summary>
        /// Title and honor ids travel as strings in passHotData and are converted to uint before
        /// the widgets are added.
        /// </summary>
        protected void InitUserInfo(UserInfo userInfo)
        {
            nickName.text = userInfo.nickName;
            HeadIcon.Init(userInfo.headId, userInfo.headBorderId, userInfo.headPath, ItemLabelType.SIMPLE_NUMBER);
            userInfo.passHotData.TryGetValue("TitleId", out string titleIdStr);
            UIUtil.AddTitle(titleShow, StringExtend.ToUInt32(titleIdStr), false, 2, 1);

            userInfo.passHotData.TryGetValue("HonorId", out string honorIdStr);
            HotfixUIUtil.AddHonor(honorShow, StringExtend.ToUInt32(honorIdStr), false, 2, 1);
        }

        /// <summary>
        /// The tick is removed before being added so that a repeated Init, or Init after OnEnable,
        /// leaves one RefreshTime registration. The like animation is hidden here and the toggle
        /// state is recomputed without playing it.
        /// </summary>
        public void Init(uint pos, uint roleId, string throneName, uint goodNumber)
        {
            this._pos = pos;
            this._roleId = roleId;
            _goodLabel.text = goodNumber.ToString();

            Tick.RemoveSecondsInvoke(RefreshTime);
            Tick.AddSecondsInvoke(RefreshTime);
            if (transform.Find("Anim") != null)
            {
                transform.Find("Anim").gameObject.SetActive(false);
            }
            RefreshTime();
            RefreshGood(false);
            RefreshUserInfo();
        }

        public void RefreshLikeNumber(uint like)
        {
            _goodLabel.text = like.ToString();
        }

        /// <summary>
        /// Clears the toggle first, shows the Anim child only when play is true, then marks the
        /// toggle selected once a limited like award has been received as many times as its limit.
        /// For example, limit 1 and 1 receipt gives selected true; 0 receipts leaves it false.
        /// </summary>
        public void RefreshGood(bool play = false)
        {
            _goodSelect.selected = false;
            if (play)
            {
                if (transform.Find("Anim") != null)
                {
                    transform.Find("Anim").gameObject.SetActive(true);
                }
            }
            else
            {
                if (transform.Find("Anim") != null)
                {
                    transform.Find("Anim").gameObject.SetActive(false);
                }
            }
            // _pos must be at least 1; as a uint, 0 minus 1 wraps and would not index the array.
            uint likeAwardId = ThroneNewManager.curHandler.Throne_likedAwardId[_pos - 1];
            int limitCount = AwardManager.GetAwardIsLimit(likeAwardId, out bool isLimit);
            if (isLimit)
            {
                int receiveNumberTimes = AwardManager.GetTimes(likeAwardId);
                if (isLimit && limitCount <= receiveNumberTimes)
                {
                    _goodSelect.selected = true;
                    return;
                }
            }
        }
        /// <summary>
        /// Robots take their info from the adapter for the current handler; real users use the
        /// cache if present, otherwise a request is sent and the reply is applied in
        /// OnUserInfoResult.
        /// </summary>
        public virtual void RefreshUserInfo()
        {
            if (ProjectSetting.IsRobot(_roleId))
            {
                InitUserInfo(OldThroneAdropter.GetRobotInfo(ThroneNewManager.curHandler));
            }
            else
            {
                UserInfo userinfo = UserManager.GetUserCacheInfo(_roleId);
                if (userinfo != null)
                {
                    InitUserInfo(userinfo);
                }
                else
                {
                    HotUserManager.ReqUserInfo(_roleId, false);
                }
            }


        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        /// <summary>
        /// While the handler's state is not LetGo the clock runs on server time; in LetGo it is
        /// frozen at the fight end time, so the label stops counting. Negative results are shown as
        /// zero.
        /// </summary>
        public void RefreshTime()
        {
            DateTime now;
            if (ThroneNewManager.curHandler.GetState() != ThroneManager.LetGo)
            {
                now = TimeManager.GetServerLocalDateTime();
            }
            else
            {
                now = ThroneNewManager.curHandler._fightEndTime;
            }
            long time = ThroneLogPanel.CalThroneTime(ThroneNewManager.curHandler, now, startTime);
            if (time <= 0)
            {
                time = 0;
            }
            _timeLabel.text = TimeUtil.GetFullOffsetString((int)time);

        }

        /// <summary>
        /// Removes each handler OnEnable adds, so a hidden group receives no ticks, clicks or
        /// user-info results.
        /// </summary>
        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(RefreshTime);
            UIEventListener.Get(detailBtn).onClick -= OnClickDetail;
            UIEventListener.Get(_goodBtn).onClick -= OnClickGood;
            UIEventListener.Get(historyBtn).onClick -= OnClickHistory;
            UIEventListener.Get(rankBtn).onClick -= OnClickRankBtn;
            UIEventListener.Get(rankAwardBtn).onClick -= OnClickRankAwardBtn;
            UserManager.OnUserInfoResult -= OnUserInfoResult;
        }

        public override void OnEnable()
        {
            Tick.AddSecondsInvoke(RefreshTime);
            UIEventListener.Get(detailBtn).onClick += OnClickDetail;
            UIEventListener.Get(_goodBtn).onClick += OnClickGood;
            UIEventListener.Get(historyBtn).onClick += OnClickHistory;
            UIEventListener.Get(rankBtn).onClick += OnClickRankBtn;
            UIEventListener.Get(rankAwardBtn).onClick += OnClickRankAwardBtn;
            UserManager.OnUserInfoResult += OnUserInfoResult;
        }

        private void OnClickHistory(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ThroneLogPanel, _pos);
        }

        protected virtual void OnClickDetail(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.SixThroneDetailPanel, _pos);
        }
        protected virtual void OnClickRankBtn(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ThroneScoreRankPanel, ThroneNewManager.curHandler.RankType, LangDefined.GetText("积分排行"), (int)_pos);
        }
        private void OnClickRankAwardBtn(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ThroneRankAwardPanel, ThroneNewManager.curSixThroneHandler.GetRankAward((int)_pos));
        }
        /// <summary>
        /// Only seats 1 to 6 are handled; others are logged. A like request is sent only when the
        /// seat's like award is limited and has been received fewer times than its limit.
        /// </summary>
        public void OnClickGood(GameObject btn)
        {
            if (_pos > 0 && _pos <= 6)
            {
                uint likeAwardId = ThroneNewManager.curHandler.Throne_likedAwardId[_pos - 1];
                int limitCount = AwardManager.GetAwardIsLimit(likeAwardId, out bool isLimit);
                if (isLimit)
                {
                    int receiveNumberTimes = AwardManager.GetTimes(likeAwardId);
                    if (isLimit && limitCount <= receiveNumberTimes)
                    {
                        return;
                    }
                    ThroneNewManager.curHandler.ReqGood(_pos);
                }
            }
            else
            {
                Debug.LogError("_type" + _pos.ToString());
            }
        }
        /// <summary>
        /// The user-info event fires for any user, so only results for this seat's role are
        /// applied.
        /// </summary>
        private void OnUserInfoResult(UserInfo obj)
        {
            if (obj.userId == _roleId)
            {
                InitUserInfo(obj);
            }
        }
    }
}
