/*
 * Drives the top-left toolbar buttons: a week-card entrance, a player-return entrance, and two
 * optional buttons (update and player log) found under the parent. Awake sets up the child hotfix
 * items and a red-dot notifier, then decides whether the update button is shown. Init must run
 * after Awake to refresh the week card and set whether the player-log and player-return buttons
 * are visible. OnEnable and OnDisable add and remove the same click handlers, each of which opens
 * a module or an alert.
 */
namespace Dalnoro.Module
{
    using UnityEngine;
    using Dalnoro.App.Activity;
    using Dalnoro.App.Notify;
    using Dalnoro.App.PlayerLog;
    using Dalnoro.App.UI;
    using Dalnoro.App.User;
    using Dalnoro.App.Util;
    using Dalnoro.Defined;
    using Dalnoro.Enums;
    using Dalnoro.Hotfix;
    using Dalnoro.App.Version;

    class ToolTopLeftButtons : IGameHotFixItemInterface
    {
        /// <summary>
        /// Set only when the parent has an UpdateButton child and the client version string
        /// contains "0.4"; otherwise it stays null, which the enable and disable handlers check.
        /// </summary>
        private GameObject _updateButton;
        private GameObject _playerLogButton;
        private TangramWeekCardEntranceButton weekCardBtn;
        private PlayerReturnActivityButton playerReturn;

        public override void Awake()
        {
            // Find must run first, because InitNotify attaches its widget to weekCardBtn, which
            // Find assigns.
            Find();
            InitNotify();
            if (transform.parent!=null&&transform.parent.Find("UpdateButton")!=null&& VersionManager.clientVersion.Contains("0.4"))
            {
                _updateButton = transform.parent.Find("UpdateButton").gameObject;
                _updateButton.SetActive(false);
                // The button is hidden first and shown again only on the "org" platform, so every
                // other platform keeps it hidden.
                if (OperatePlatform.GetCurrent()=="org")
                {
                    _updateButton.SetActive(true);
                }


            }
            if (transform.parent != null && transform.parent.Find("ActivityGiftBag/Grid/playerLogBtn") != null)
            {
                _playerLogButton = transform.parent.Find("ActivityGiftBag/Grid/playerLogBtn").gameObject;
            }

        }
        /// <summary>
        /// Relies on Awake having filled weekCardBtn. The player-log button is shown only when a
        /// time definition exists and its start time is not earlier than the user's creation time;
        /// a null definition hides it.
        /// </summary>
        public void Init()
        {
            weekCardBtn.Init();
            
            if (_playerLogButton!=null)
            {
                PlayerLogTimeDefintion def = PlayerLogManager.GetTimeDef();
                if (def == null || def.startTime < UserManager.createdTime)
                {
                    _playerLogButton.gameObject.SetActive(false);
                }
                else
                {
                    _playerLogButton.gameObject.SetActive(true);
                }

            }
            if(playerReturn!=null)
            {
                playerReturn.gameObject.SetActive(HotfixActivityManager.activityPlayerReturnHandler.IsShowActivity());
            }
        }
        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Removes the same delegates that OnEnable adds, so repeated enable and disable cycles
            // do not stack handlers.
            UIEventListener.Get(weekCardBtn.gameObject).onClick -= OnClickWeekCardBtn;
            UIEventListener.Get(playerReturn.gameObject).onClick -= OnClickPlayerReturn;
            if (_updateButton != null)
            {
                UIEventListener.Get(_updateButton).onClick -= OnUpdateClick;
            }

            if (_playerLogButton != null)
            {
                UIEventListener.Get(_playerLogButton).onClick -= OnClickPlayerLog;
            }

        }

        public override void OnEnable()
        {
            UIEventListener.Get(weekCardBtn.gameObject).onClick += OnClickWeekCardBtn;
            UIEventListener.Get(playerReturn.gameObject).onClick += OnClickPlayerReturn;
            if (_updateButton != null)
            {
                UIEventListener.Get(_updateButton).onClick += OnUpdateClick;
            }
            if (_playerLogButton != null)
            {
                UIEventListener.Get(_playerLogButton).onClick += OnClickPlayerLog;
            }
        }

        private void OnClickPlayerLog(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.PlayerLogPanel);
        }

        /// <summary>
        /// Shows a confirm alert with a fixed version string; only confirming reaches
        /// OnUpdateConfirm, which opens the package URL.
        /// </summary>
        private void OnUpdateClick(GameObject go)
        {
            AlertInfo temInfo = new AlertInfo();
            temInfo.message = string.Format(LangDefined.GetText("有新版本({0})更新！是否前往更新？"), "0.5.0");
            temInfo.OnConfirm = OnUpdateConfirm;
            temInfo.confirmLabel = LangDefined.GetText("前往更新");
            UIManager.ShowAlert("DefaultConfirmAlertPanel", temInfo);
        }

        private void OnUpdateConfirm(object obj)
        {
            VersionManager.OpenPackageUrl();
        }

        public override void Start()
        {

        }

        private void Find()
        {
            var temService = transform.Find("WeekCardButton");
            // The HotfixItem added here is initialised with the hotfix name, and its panel is cast
            // with as, which yields null if the panel is of another type.
            weekCardBtn = temService.AddComponent<HotfixItem>().InitWithHotfixName("TangramWeekCardEntranceButton").panel as TangramWeekCardEntranceButton;

            var temEnterTrans = transform.Find("PlayerReturnButton");
            playerReturn = HotfixUIUtil.AddHotfixItemComponent<PlayerReturnActivityButton>(temEnterTrans);
        }



        private void InitNotify()
        {
            ShowRedNotify(weekCardBtn.gameObject, 10040);
        }

        /// <summary>
        /// The widget key is this object's name followed by the type number, so each host and type
        /// pair maps to one notifier; offsets default to zero and the style to NotifyRoundTip.
        /// </summary>
        void ShowRedNotify(GameObject target, int type, string typeName = "NotifyRoundTip", int posX=0,int posY=0)
        {
            NotifyInfo temInfo = new NotifyInfo();
            temInfo.attachObject = target;
            temInfo.offsetX = posX;
            temInfo.offsetY = posY;
            temInfo.type = type;
            UIManager.ShowWidget(typeName, gameObject.name + temInfo.type, temInfo);
        }

        void OnClickWeekCardBtn(GameObject go)
        {
            // The click does nothing unless the week-card activity's show state is Show.
            if(ActivityManager.IsShowActivity(ActivityManager.GetActivityInfoByteType(HotfixActivityType.WeekCard)) == ActivityShowState.Show)
            {
                UIManager.ShowModule("TangramWeekCardPanel");
            }
        }

        void OnClickPlayerReturn(GameObject go)
        {
            UIManager.ShowModule("ActivityPlayerReturnCenterPanel");
        }
    }
}
