/*
 * Drives the lab panel of the "doctor" activity. It shows the current level and experience bar,
 * switches between a reward group and a task group, loads the title and character images, and
 * counts down to the activity's reset time every second. Init picks the activity and loads its lab
 * data. When an extend definition exists, Init uses reflection to put it in place of the data's
 * private def. It then draws everything and may open the unlock panel after a delay. OnEnable and
 * OnDisable pair up the button handlers and the ActivityManager events; those events redraw the
 * level area when they concern the shown activity.
 */
using System;
using System.Collections;

using UnityEngine;

using Qingame.Utils;

using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Notify;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class ActivityNewDoctorLabPanel : IGameHotFixPanelInterface
    {

        private UITexture _titleTexture;
        private UITexture _personTexture;
        private GameObject _helpButton;
        private UILabel _levelLabel;
        private UILabel _levelDesLabel;
        private UIProgressBar _bar;
        private UILabel _stepLabel;
        private UIGrid _buttonGrid;
        private GameObject _rewardBtn;
        private GameObject _taskBtn;
        private GameObject _unlockBtn;
        private GameObject _levelUpBtn;
        private UILabel _timeLabel;
        private ActivityInfo _activityInfo;
        private ActivityDoctorLabData _activityData;
        private ActivityNewDoctorLabRewardGroup _rewardGroup;
        private ActivityNewDoctorLabTaskGroup _taskGroup;
        private PrefabMount _prefabMount;
        private bool _isTask = false;
        /// <summary>
        /// Static, so every instance of the panel shares it. Init stops a pending coroutine before
        /// starting another, which leaves at most one unlock popup queued.
        /// </summary>
        private static Coroutine _openUnlockCor;
        public override void Awake()
        {
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
            _titleTexture = transform.Find("TitleTexture").GetComponent<UITexture>();
            _personTexture = transform.Find("PersonTexture").GetComponent<UITexture>();
            _helpButton = transform.Find("Title/HelpButton").gameObject;
            var t1 = transform.Find("LevelBg");
            _levelLabel = t1.Find("Level").GetComponent<UILabel>();
            _levelDesLabel = t1.Find("LevelDes").GetComponent<UILabel>();
            _bar = t1.Find("Bar").GetComponent<UIProgressBar>();
            _stepLabel = t1.Find("Label").GetComponent<UILabel>();
            _buttonGrid = transform.Find("ButtonGrid").GetComponent<UIGrid>();

            _rewardBtn = _buttonGrid.transform.Find("RewardBtn").gameObject;
            _taskBtn = _buttonGrid.transform.Find("TaskBtn").gameObject;
            _unlockBtn = transform.Find("UnlockBtn").gameObject;
            _levelUpBtn = _buttonGrid.transform.Find("LevelUpBtn").gameObject;
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();

            var panel = transform.Find("RewardGroup").AddComponent<HotfixItem>();
            panel.InitWithHotfixName(typeof(ActivityNewDoctorLabRewardGroup).Name);
            // Each child group is hosted by a HotfixItem created by name. Here it gets its row
            // template and its scroll view is set up once; Init only fills the groups later.
            _rewardGroup = panel.panel as ActivityNewDoctorLabRewardGroup;
            _rewardGroup.Item = _prefabMount.GetGameObject("ActivityNewDoctorLabRewardItem");
            _rewardGroup.SvInit();

            panel = transform.Find("TaskGroup").AddComponent<HotfixItem>();
            panel.InitWithHotfixName(typeof(ActivityNewDoctorLabTaskGroup).Name);
            _taskGroup = panel.panel as ActivityNewDoctorLabTaskGroup;
            _taskGroup.Item = _prefabMount.GetGameObject("ActivityNewDoctorLabTaskItem");
            _taskGroup.SvInit();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _isTask = false;
            // Prefers the first "doctor" activity whose show state is Show, and falls back to
            // GetActivityInfoByteType when none is shown.
            _activityInfo = ActivityManager.GetActivityListByType("doctor", true).Find(x => ActivityManager.IsShowActivity(x) == ActivityShowState.Show);
            if (_activityInfo == null)
            {
                _activityInfo = ActivityManager.GetActivityInfoByteType("doctor", true);
            }

            _activityData = ActivityManager.activityDoctorLabHandler.GetDoctorLabData(_activityInfo.id);
            var def = HotActivityExtendDefined.GetDoctorLabExtendDef(_activityInfo.id, 0);
            if (def != null)
            {
                // The extend definition for this activity, looked up with index 0, takes the place
                // of the lab data's private def property. RefreshUI then reads unitExp and
                // maxLevel from it.
                ClassPrivateTool.SetPrivateProperty(_activityData, "def", def.def, null);
            }

            RefreshUI();
            RefreshStare();

            SetHeroImg();
            // Registers OnTime to run each second; it is removed again in OnDisable and OnDestory.
            Tick.AddSecondsInvoke(OnTime);
            RefreshTime();
            if (_activityInfo.relationInfo != null)
            {
                ShowRedNotify(_taskBtn, (int)RelationTarget.ACTIVITY, new uint[] { _activityInfo.relationInfo.id }, "NotifyRoundTip", 68, 22);
            }

            // The unlock popup is considered only while no meal is chosen and the level is below
            // 1. It also requires the date saved under ActivityLabDocLastOpentime to differ from
            // today's UTC date in yyyy-MM-dd form.
            if (_activityData.meal <= ActivityDoctorLabData.MEAL_NONE && _activityData.level < 1)
            {
                var savedDateStr = PlayerPrefs.GetString("ActivityLabDocLastOpentime", string.Empty);
                var currorTimeStr = DateTime.UtcNow.ToString("yyyy-MM-dd");
                if (!savedDateStr.Equals(currorTimeStr))
                {
                    if (_openUnlockCor != null)
                    {
                        Tick.StopCoroutineInvoke(_openUnlockCor);
                    }

                    if (_activityData == null)
                    {
                        return;
                    }

                    _openUnlockCor = Tick.StartCoroutineInvoke(OpenUnlockGroupDeley());
                }
            }
        }

        /// <summary>
        /// Waits one frame, preloads the unlock module, waits one more second, then shows the
        /// module with the lab data. The meal check is made only once, at the start, before the
        /// waits.
        /// </summary>
        private IEnumerator OpenUnlockGroupDeley()
        {
            if (_activityData.meal <= ActivityDoctorLabData.MEAL_NONE)
            {
                yield return null;

                PreloadManager.AddUIModule(HotfixUIModuleName.ActivityDoctorLabUnlockPanel);

                yield return new WaitForSeconds(1f);

                UIManager.ShowModule(HotfixUIModuleName.ActivityDoctorLabUnlockPanel, _activityData);
            }
        }

        /// <summary>
        /// The widget key is the panel object's name plus the notify type, so repeated calls reuse
        /// one widget per type. A non-null id is passed together with the NotifyInfo as a
        /// two-element array.
        /// </summary>
        private void ShowRedNotify(GameObject target, int type, object id, string typeName = "NotifyRoundTip", int posX = 68, int posY = 22)
        {
            var info = new NotifyInfo();
            info.attachObject = target;
            info.offsetX = posX;
            info.offsetY = posY;
            info.type = type;

            if (id != null)
            {
                UIManager.ShowWidget(typeName, gameObject.name + info.type.ToString(), new object[] { id, info });
            }
            else
            {
                UIManager.ShowWidget(typeName, gameObject.name + info.type.ToString(), info);
            }
        }

        private void RefreshUI()
        {
            _unlockBtn.SetActive(true);
            _levelUpBtn.SetActive(true);

            _buttonGrid.Reposition();

            // For example, curExp 30 with unitExp 100 shows "30/100", a remaining count of 70 and
            // a bar value of 0.3. The float cast keeps the ratio from truncating to 0.
            _stepLabel.text = _activityData.curExp.ToString() + "/" + _activityData.def.unitExp.ToString();
            if (_activityData.level < _activityData.def.maxLevel)
            {
                _levelDesLabel.text = string.Format(LangDefined.GetText("距离下一级还差{0}研究材料"), _activityData.def.unitExp - _activityData.curExp);
                _bar.value = _bar.value = _activityData.curExp / (float)_activityData.def.unitExp;
                _levelLabel.text = _activityData.level.ToString();
            }
            else
            {
                // At or above maxLevel the bar is full and the label shows maxLevel instead of the
                // stored level.
                _levelDesLabel.text = LangDefined.GetText("已满级");
                _bar.value = 1;
                _levelLabel.text = _activityData.def.maxLevel.ToString();
            }
        }

        /// <summary>
        /// Shows exactly one of the two groups, plus the button that leads to the other one, and
        /// re-initialises the visible group each time. The task group is filled from the activity's
        /// relationInfo. Reposition runs after the visibility changes so the grid lays out the
        /// buttons anew.
        /// </summary>
        private void RefreshStare()
        {
            if (!_isTask)
            {
                _rewardBtn.SetActive(false);
                _taskGroup.gameObject.SetActive(false);
                _taskBtn.SetActive(true);
                _rewardGroup.gameObject.SetActive(true);
                _rewardGroup.Init(_activityInfo, _activityData);
                _buttonGrid.Reposition();
            }
            else
            {
                _taskBtn.SetActive(false);
                _rewardGroup.gameObject.SetActive(false);
                _rewardBtn.SetActive(true);
                _taskGroup.gameObject.SetActive(true);
                _taskGroup.Init(_activityInfo.relationInfo, _activityData);
                _buttonGrid.Reposition();
            }
        }

        private void SetHeroImg()
        {
            // Cancelling pending loads first keeps a callback from an earlier call from
            // overwriting the images chosen now.
            AssetManager.PreviewCancelLoad(OnHeroIdComplete);
            AssetManager.PreviewCancelLoad(OnTitleImgIdComplete);
            string numId;
            // unitImgId is a number stored as text in passHotData; a missing or empty value clears
            // the character texture.
            _activityInfo.definition.passHotData.TryGetValue("unitImgId", out numId);
            if (!string.IsNullOrEmpty(numId))
            {
                AssetManager.PreviewLoad("Preview/Activity", numId.ToUInt32(), OnHeroIdComplete);
            }
            else
            {
                _personTexture.mainTexture = null;
            }

            if (_activityInfo.definition.titleImgId != 0)
            {
                AssetManager.PreviewLoad("Preview/Activity", _activityInfo.definition.titleImgId, OnTitleImgIdComplete);
            }
            else
            {
                _titleTexture.mainTexture = null;
            }
        }

        private void OnTitleImgIdComplete(Texture2D tex)
        {
            // The widget is resized to the texture's own pixel size.
            _titleTexture.mainTexture = tex;
            _titleTexture.width = tex.width;
            _titleTexture.height = tex.height;
        }

        private void OnHeroIdComplete(Texture2D tex)
        {
            _personTexture.mainTexture = tex;
            _personTexture.width = tex.width;
            _personTexture.height = tex.height;
        }

        private void OnTime()
        {
            RefreshTime();
        }

        private void RefreshTime()
        {
            // Any state other than Open shows the red ended text without computing a remaining
            // time.
            if (ActivityManager.GetActivityOpenState(_activityInfo) != ActivityOpenState.Open)
            {
                _timeLabel.text = TextColorUtil.GetRed(LangDefined.GetText("活动已结束"));
                return;
            }

            // The remaining time is the handler's end time minus the server's local time,
            // truncated to whole seconds. Zero or less also shows as ended.
            var ts = HotActivityDoctorLabHandler.GetEndTime(_activityInfo) - TimeManager.GetServerLocalDateTime();
            var s = (int)ts.TotalSeconds;
            if (s > 0)
            {
                _timeLabel.text = LangDefined.GetText("活动重置剩余时间：") + TimeUtil.GetFullOffsetString((long)s);
            }
            else
            {
                _timeLabel.text = TextColorUtil.GetRed(LangDefined.GetText("活动已结束"));
            }
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(OnTime);
        }

        public override void OnDisable()
        {
            AssetManager.PreviewCancelLoad(OnHeroIdComplete);
            AssetManager.PreviewCancelLoad(OnTitleImgIdComplete);
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            UIEventListener.Get(_levelUpBtn).onClick -= OnLevelUpClick;
            UIEventListener.Get(_taskBtn).onClick -= OnTaskClick;
            UIEventListener.Get(_rewardBtn).onClick -= OnReturenClick;
            UIEventListener.Get(_unlockBtn).onClick -= OnUnlockClick;
            ActivityManager.OnJoinActivityEvent -= OnActivityJoinResult;
            ActivityManager.OnServicePushActivityChange -= OnActivityPush;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            Tick.RemoveSecondsInvoke(OnTime);
        }

        /// <summary>
        /// Re-selects the shown "doctor" activity once the activity list arrives and redraws both
        /// areas. If no activity is shown, the current activity and data are kept.
        /// </summary>
        private void OnGetActivityListInfo()
        {
            var act = ActivityManager.GetActivityListByType("doctor", true).Find(x => ActivityManager.IsShowActivity(x) == ActivityShowState.Show);
            if (act != null)
            {
                _activityData = ActivityManager.activityDoctorLabHandler.GetDoctorLabData(act.id);
                _activityInfo = act;
                RefreshUI();
                RefreshStare();
            }
        }

        /// <summary>
        /// This handler and the two after it redraw only the level area, and only when the event's
        /// id matches the shown activity.
        /// </summary>
        private void OnActivityJoinResult(uint id, uint arg2, string arg3, int? arg4)
        {
            if (id == _activityInfo.id)
            {
                RefreshUI();
            }
        }

        private void OnActivityPush(uint id, bool arg2)
        {
            if (id == _activityInfo.id)
            {
                RefreshUI();
            }
        }

        private void OnGetActivityAwardEvent(uint id, uint arg2, string arg3)
        {
            if (id == _activityInfo.id)
            {
                RefreshUI();
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            UIEventListener.Get(_levelUpBtn).onClick += OnLevelUpClick;
            UIEventListener.Get(_taskBtn).onClick += OnTaskClick;
            UIEventListener.Get(_rewardBtn).onClick += OnReturenClick;
            UIEventListener.Get(_unlockBtn).onClick += OnUnlockClick;
            ActivityManager.OnJoinActivityEvent += OnActivityJoinResult;
            ActivityManager.OnServicePushActivityChange += OnActivityPush;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
        }

        private void OnUnlockClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ActivityDoctorLabUnlockPanel, _activityData);
        }

        /// <summary>
        /// This handler and OnReturenClick only flip _isTask and redraw, so the visible group's
        /// Init runs again on every switch.
        /// </summary>
        private void OnTaskClick(GameObject go)
        {
            _isTask = true;
            RefreshStare();
        }

        private void OnReturenClick(GameObject go)
        {
            _isTask = false;
            RefreshStare();
        }

        private void OnLevelUpClick(GameObject go)
        {
            // Below maxLevel the purchase panel opens; at the cap only a floating tip is shown.
            if (_activityData.level < _activityData.def.maxLevel)
            {
                UIManager.ShowModule(typeof(ActivityDoctorPurchaseGradePanel).Name);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("等级已达上限"));
            }
        }

        private void OnHelpClick(GameObject go)
        {
            var def = TextDefined.GetInstance().GetDefinition("ActivityDoctorLabTip");
            UIManager.ShowModule("DesPanel", def);
        }

        public override void Start()
        {
        }
    }
}
