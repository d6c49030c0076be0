/*
 * Displays one step of a cumulative daily-pay reward list. RefreshUI fills the step text, switches
 * between the normal and last-day layouts, and sets the toggle from the player's accumulated days.
 * Progress comes from the day-pile-pay handler on HotfixActivityManager, and award, push and claim
 * events re-run RefreshState while the item is enabled. Clicks are passed to the callback carried
 * in the item's info.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Defined;
namespace Dalnoro.Module
{
    public class ActivityDayPilePay2Item : IGameHotFixListItemInterface
    {

        /// <summary>
        /// Typed view of the base data; it is null when the data is missing or of another type, and
        /// then RefreshUI does nothing.
        /// </summary>
        public ActivityDayPilePayItemInfo Info
        {
            get { return info as ActivityDayPilePayItemInfo; }
        }

        private UILabel _desLabel;

        private ToggleButton _getToggle;

        private Transform nomalNode;

        private Transform lastNode;

        private UILabel lastLabel;

        public override void Awake()
        {
            _getToggle = this.transform.GetComponent<ToggleButton>();
            _desLabel = this.transform.Find("stepLabel").GetComponent<UILabel>();

            nomalNode = this.transform.Find("nomal");
            lastNode = this.transform.Find("lastDay");
            lastLabel = this.transform.Find("lastDay/lastDayLabel").GetComponent<UILabel>();
        }

        public override void Init(object data)
        {
            base.Init(data);
        }

        public override void RefreshUI()
        {
            if (this.Info != null)
            {
                this.RefreshState();
                this._desLabel.text = this.Info.definion.des;

                //最后一天展示
                if (this.Info.islast)
                {
                    this.lastNode.gameObject.SetActive(true);
                    this.nomalNode.gameObject.SetActive(false);
                    this.lastLabel.text = string.Format(LangDefined.GetText("{0}日豪华大礼"), this.Info.definion.pileDay);
                }
                else
                {
                    this.lastNode.gameObject.SetActive(false);
                    this.nomalNode.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Selects the toggle once the accumulated day count reaches the step's pileDay: day 3
        /// against pileDay 3 selects it, day 2 does not. With no progress record, the toggle keeps
        /// its current state.
        /// </summary>
        private void RefreshState()
        {
            ActivityDayPilePayInfo info = HotfixActivityManager.activityDayPilePayHandler.GetDayPilePayInfo(this.Info.definion.id);
            if (info == null)
                return;
            if (info.day >= this.Info.definion.pileDay)
            {
                //累积已到指定天数，可以获取
                this._getToggle.selected = true;
            }
            else
            {
                this._getToggle.selected = false;
            }
        }

        /// <summary>
        /// This and IsToday pass this step's definition to the handler, so callers outside the item
        /// can query it.
        /// </summary>
        public bool CanGetAward()
        {
            return HotfixActivityManager.activityDayPilePayHandler.CanGetAward(this.Info.definion);
        }

        public bool IsToday()
        {
            return HotfixActivityManager.activityDayPilePayHandler.ActivityIsToDay(this.Info.definion);
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(this.gameObject).onClick -= this.OnClickSelf;
            ActivityManager.OnGetActivityAwardEvent -= this.OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange -= this.OnActivityPushChange;
            AwardManager.OnAwardValueChanged -= this.OnAwardValueChanged;
        }

        /// <summary>
        /// Paired with OnDisable, so a hidden or recycled item stops reacting to clicks and manager
        /// events.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(this.gameObject).onClick += this.OnClickSelf;
            ActivityManager.OnGetActivityAwardEvent += this.OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange += this.OnActivityPushChange;
            AwardManager.OnAwardValueChanged += this.OnAwardValueChanged;
        }

        private void OnClickSelf(GameObject go)
        {
            if (Info != null && Info.clickCallback != null)
            {
                Info.clickCallback(go);
            }
        }

        private void OnAwardValueChanged(AwardTimesInfo info)
        {
            this.RefreshState();
        }

        /// <summary>
        /// Claim events refresh this step only when both id and subId match, while
        /// OnActivityPushChange matches on id alone.
        /// </summary>
        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            if (this.Info != null && this.Info.definion.id == id && this.Info.definion.subId == subId)
            {
                this.RefreshState();
            }
        }

        private void OnActivityPushChange(uint id, bool flag)
        {
            if (this.Info.definion.id == id)
            {
                this.RefreshState();
            }
        }

    }
}
