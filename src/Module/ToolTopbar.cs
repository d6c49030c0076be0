/*
 * Drives a top-bar button and its countdown label for the ImmortalArray event, using the server's
 * local time against the phase times from ImmortalArrayManager.GetTimeDef(). CheckImmortalBtnShow
 * decides visibility: it requires a time definition and at least 14 days since server open,
 * reloads manager data through ImmortalArrayManager.Init when the fight phase has begun and data
 * is missing or past its endTime, and then starts a per-second Tick that calls
 * RefreshImmortalTime. Init runs that check with tips on the first call after Awake, and a Zero
 * time reset reruns it without tips. Clicking the button opens a different panel depending on the
 * current phase.
 */
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;
using Qingame.Utils;
using UnityEngine;
using System;
using Dalnoro.Module;
using Dalnoro.App.Chat;
using Dalnoro.App.Login;

namespace Dalnoro.Module
{
	public class ToolTopbar : IGameHotFixItemInterface
	{
        #region Private

        private GameObject immortalBtn;

        /// <summary>
        /// Label under the button that RefreshImmortalTime rewrites every second with the remaining
        /// time of the current phase.
        /// </summary>
        UILabel immortalTimeLabel;

        /// <summary>
        /// True from Awake until the first Init, so event tips are offered once per Awake and not
        /// on later Init calls or day resets.
        /// </summary>
        bool _isShowTips;

        #endregion

        
        public override void Awake()
        {
            immortalBtn = transform.Find("ImmortalBtn").gameObject;
            immortalTimeLabel = transform.Find("ImmortalBtn/Timelabel").GetComponent<UILabel>();
            // The button starts hidden and stays hidden until CheckImmortalBtnShow finds the event
            // available.
            immortalBtn.gameObject.SetActive(false);


            _isShowTips = true;
        }

        public void Init(object obj, bool isShowFight)
        {
            CheckImmortalBtnShow(_isShowTips);
            _isShowTips = false;
        }

        /// <summary>
        /// The 14-day gate is 14 * 86400 = 1,209,600 seconds added to the open-server timestamp; a
        /// server opened at 00:00 on one day shows the button from 00:00 fourteen days later.
        /// Before the fight phase the button is shown without consulting ImmortalArrayManager.data;
        /// from the fight phase on, data.close can hide it.
        /// </summary>
        private void CheckImmortalBtnShow(bool isShowTips = false)
        {
            var lastWeekCfg = ImmortalArrayManager.GetTimeDef();
            if (lastWeekCfg != null && TimeManager.GetServerLocalDateTime() >= DateTimeExtend.ToDateTime(DateTimeExtend.ToTimestamp(TimeManager.openServerDateTime) + 14 * 86400))
            {
                DateTime nowTime = TimeManager.GetServerLocalDateTime();
                if (nowTime >= lastWeekCfg.FightStartTime)
                {
                    // Data is fetched again when none is loaded or when the loaded data ended
                    // before now, for example after the previous round; otherwise the cached data
                    // is used directly.
                    if (ImmortalArrayManager.data == null || ImmortalArrayManager.data.endTime < nowTime)
                    {
                        ImmortalArrayManager.Init(() =>
                        {
                            // The callback arrives asynchronously, so it checks that this object
                            // still exists before touching the button.
                            if (gameObject != null)
                            {
                                if (ImmortalArrayManager.data.close)
                                {
                                    immortalBtn.gameObject.SetActive(false);
                                    return;
                                }
                                immortalBtn.gameObject.SetActive(true);
                                RefreshImmortalTime();
                                Tick.AddSecondsInvoke(RefreshImmortalTime);

                                if (isShowTips)
                                {
                                    ImmortalArrayManager.ShowTips();
                                }
                            }
                        });
                        return;

                    }
                    else
                    {
                        if (ImmortalArrayManager.data.close)
                        {
                            immortalBtn.gameObject.SetActive(false);
                            return;
                        }
                        immortalBtn.gameObject.SetActive(true);
                        RefreshImmortalTime();
                        Tick.AddSecondsInvoke(RefreshImmortalTime);

                        if (isShowTips)
                        {
                            ImmortalArrayManager.ShowTips();
                        }
                    }
                }
                else
                {
                    immortalBtn.gameObject.SetActive(true);
                    RefreshImmortalTime();
                    Tick.AddSecondsInvoke(RefreshImmortalTime);

                    // During the pre-fight period tips wait until sign-up has started; before
                    // signUpStartTime the button shows a countdown but no tips.
                    if (isShowTips && nowTime > lastWeekCfg.signUpStartTime)
                    {
                        ImmortalArrayManager.ShowTips();
                    }
                }
            }
            else
            {
                immortalBtn.gameObject.SetActive(false);
            }

        }


        /// <summary>
        /// Picks the first phase boundary still ahead of the server time and shows the whole
        /// seconds left until it. Example: at 10:00 with signUpStartTime at 12:00, (12:00 −
        /// 10:00).TotalSeconds = 7200 goes into the first format text. From FightEndTime on, no
        /// branch matches and the label keeps its last text.
        /// </summary>
        private void RefreshImmortalTime()
        {
            ImmortalArrayTimeDefintion lastWeekCfg = ImmortalArrayManager.GetTimeDef();
            if (lastWeekCfg != null)
            {
                DateTime curTime = TimeManager.GetServerLocalDateTime();
                if (curTime < lastWeekCfg.signUpStartTime)
                {
                    uint leftTime = (uint)((lastWeekCfg.signUpStartTime - curTime).TotalSeconds);
                    immortalTimeLabel.text = string.Format(LangDefined.GetText("距离开启:{0}"), TimeUtil.Format(leftTime, false, true));
                }
                else if (curTime < lastWeekCfg.FightStartTime)
                {
                    uint leftTime = (uint)((lastWeekCfg.FightStartTime - curTime).TotalSeconds);
                    immortalTimeLabel.text = string.Format(LangDefined.GetText("报名截止:{0}"), TimeUtil.Format(leftTime, false, true));
                }
                else if (curTime < lastWeekCfg.FightEndTime)
                {
                    uint leftTime = (uint)((lastWeekCfg.FightEndTime - curTime).TotalSeconds);
                    immortalTimeLabel.text = string.Format(LangDefined.GetText("距离结束:{0}"), TimeUtil.Format(leftTime, false, true));
                }
            }
            else
            {
                // Without a time definition the button is hidden and this method removes itself
                // from the per-second Tick.
                immortalBtn.gameObject.SetActive(false);
                Tick.RemoveSecondsInvoke(RefreshImmortalTime);
            }
        }


        public override void Start()
        {
        }

        public override void OnDestory()
        {
            TimeManager.RemoveTimeResetListener(OnTimeReset);
            Tick.RemoveSecondsInvoke(RefreshImmortalTime);
        }

        public override void OnEnable()
        {
            // OnEnable does not register the per-second refresh; after a disable/enable cycle the
            // label resumes updating only when CheckImmortalBtnShow runs again.
            UIEventListener.Get(immortalBtn).onClick += OnClickImmortalBtn;
            TimeManager.AddTimeResetListener(OnTimeReset);
        }

        void OnTimeReset(TimeResetType resetType)
        {
            if (resetType == TimeResetType.Zero)
            {
                // Called with the default isShowTips = false, so a day reset rechecks visibility
                // without offering tips.
                CheckImmortalBtnShow();
            }
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(RefreshImmortalTime);
            UIEventListener.Get(immortalBtn).onClick -= OnClickImmortalBtn;
            TimeManager.RemoveTimeResetListener(OnTimeReset);
        }

        /// <summary>
        /// Repeats the 14-day open-server gate, then routes by phase: before sign-up the ad panel,
        /// during sign-up the sign-up panel, during the fight the main panel; after FightEndTime
        /// the click does nothing.
        /// </summary>
        private void OnClickImmortalBtn(GameObject go)
        {
            ImmortalArrayTimeDefintion lastWeekCfg = ImmortalArrayManager.GetTimeDef();
            if (lastWeekCfg != null)
            {
                if (TimeManager.GetServerLocalDateTime() < DateTimeExtend.ToDateTime(DateTimeExtend.ToTimestamp(TimeManager.openServerDateTime) + 14 * 86400))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("功能未开启"));
                    return;
                }

                DateTime curTime = TimeManager.GetServerLocalDateTime(); ;
                if (curTime < lastWeekCfg.signUpStartTime)
                {
                    UIManager.ShowModule(nameof(ImmortalArrayAdPanel));
                }
                else if (curTime < lastWeekCfg.FightStartTime)
                {
                    // The sign-up panel is opened after manager data exists, loading it first
                    // through Init when it is null.
                    if (ImmortalArrayManager.data == null)
                    {
                        ImmortalArrayManager.Init(() =>
                        {
                            UIManager.ShowModule(nameof(ImmortalArraySignUpPanel));
                        });
                    }
                    else
                    {
                        UIManager.ShowModule(nameof(ImmortalArraySignUpPanel));
                    }
                }
                else if (curTime < lastWeekCfg.FightEndTime)
                {
                    UIManager.ShowModule(nameof(ImmortalArrayMainPanel));
                }
            }
        }
    }
}
