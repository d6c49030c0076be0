/*
 * Shows a free-gacha activity entry: a time label refreshed once per second, a button that opens
 * the "GachaNewPanel" module, and a notification marker attached to the button's red-dot object.
 * Init starts the timer and shows the marker. OnEnable adds the click handler, and OnDisable
 * removes it and also stops the timer. After a disable, the timer runs again only after the next
 * Init.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class ActivityFreeGachaPanel : IGameHotFixActivityPanelInterface
    {
        private GameObject _gotoButton;
        private UILabel _timeLabel;
        private GameObject _red;

        public override void Awake()
        {
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _gotoButton = transform.Find("GoToBtn").gameObject;
            _red = transform.Find("GoToBtn/Sprite/Red").gameObject;
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Fills the label at once, so it is not empty until the first tick. Removing the handler
        /// before adding it keeps a repeated Init from registering it twice.
        /// </summary>
        private void RefreshTime()
        {
            SecondsInvoke();
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            Qingame.Utils.Tick.AddSecondsInvoke(SecondsInvoke);
        }

        private void OnGotoClick(GameObject go)
        {
            UIManager.ShowModule("GachaNewPanel");
        }

        public override void OnDisable()
        {
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);

            UIEventListener.Get(_gotoButton).onClick -= OnGotoClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_gotoButton).onClick += OnGotoClick;
        }

        public override void Start()
        {
        }

        public override void Init(ActivityInfo info)
        {
            RefreshTime();
            RedPoint(info);
        }

        /// <summary>
        /// The marker widget gets an id made from the integer FreeGacha notification type followed
        /// by the class name, and it attaches to the red-dot object found in Awake. The
        /// activityInfo argument is not read.
        /// </summary>
        public void RedPoint(ActivityInfo activityInfo)
        {
            NotifyInfo notifyInfo = new NotifyInfo();
            notifyInfo.attachObject = _red;
            notifyInfo.type = (int)NotifyRoundType.FreeGacha;
            UIManager.ShowWidget("NotifyRoundTip", notifyInfo.type + typeof(ActivityFreeGachaPanel).Name,
                notifyInfo);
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

        /// <summary>
        /// Reads the time text from the inherited activityInfo, not from the info passed to Init.
        /// </summary>
        private void SecondsInvoke()
        {
            string statusText = string.Empty;
            ActivityManager.GetActivityTimeDes(out statusText, activityInfo, true);
            _timeLabel.text = statusText;
        }
    }
}
