/*
 * Drives a red-point marker that shows while the daily shop activity is in progress and at least
 * one cumulative reward has reached its day threshold in the current cycle but has not been
 * claimed. Init stores the activity and recomputes at once. Activity events re-run the same check
 * for as long as the item is enabled. Each check walks the activity's child definitions and stops
 * at the first claimable one.
 */
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityDailyShopNotifxItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Child object named RedPoint, looked up in Awake, so Awake must run before any refresh.
        /// </summary>
        private GameObject _redPoint;

        private ActivityInfo _activityInfo;

        public override void Awake()
        {
            _redPoint = transform.Find("RedPoint").gameObject;
        }

        public override void OnDestory()
        {
        }

        public void Init(ActivityInfo activityInfo)
        {
            _activityInfo = activityInfo;
            RefreshUI();
        }

        private void RefreshUI()
        {
            // With no activity stored the marker is simply hidden.
            if (_activityInfo == null)
            {
                _redPoint.SetActive(false);
                return;
            }
            // A reward can only be pending while the activity is in progress; any other state
            // falls through and hides the marker.
            if (ActivityManager.GetActivityOpenState(_activityInfo) == ActivityOpenState.InActivity)
            {
                var list = _activityInfo.definition.childList;
                var shopInfo = HotfixActivityManager.activityDailyShopHandler.GetDailyShopInfo(_activityInfo);
                int loop = (int)shopInfo.loop;
                for (int i = 0; i < list.Count; i++)
                {
                    var def = list[i] as ActivityDailyShopDefinition;
                    // Only cumulative entries count; other child definitions in the list are
                    // skipped.
                    if (def.type == ActivityDailyShopHandler.PileAward)
                    {
                        // Threshold for this reward in the current cycle: day 3, loop 1 and maxDay
                        // 7 give 3 + 1 * 7 = 10, so the activity step must be at least 10.
                        long step = def.day + loop * shopInfo.maxDay;
                        if (_activityInfo.step >= step)
                        {
                            if (!shopInfo.IsGeted(def, loop))
                            {
                                _redPoint.SetActive(true);
                                // One claimable reward is enough, so the search stops here.
                                return;
                            }
                        }
                    }
                }
            }
            _redPoint.SetActive(false);
        }

        public override void OnDisable()
        {
            ActivityManager.OnStateChange -= OnStateChange;
            ActivityManager.OnActivityStateOver -= OnActivityStateOver;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnJoinActivityEvent -= OnJoninActivityEvent;
            HotfixActivityManager.activityDailyShopHandler.OnDailyShopStepUpdate -= OnDailyShopStepUpdate;
        }

        public override void OnEnable()
        {
            // Paired with the removals in OnDisable, so a disabled item gets no refreshes and
            // subscriptions stay balanced across enable and disable.
            ActivityManager.OnStateChange += OnStateChange;
            ActivityManager.OnActivityStateOver += OnActivityStateOver;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnJoinActivityEvent += OnJoninActivityEvent;
            HotfixActivityManager.activityDailyShopHandler.OnDailyShopStepUpdate += OnDailyShopStepUpdate;
        }

        private void OnDailyShopStepUpdate(uint obj)
        {
            RefreshUI();
        }

        /// <summary>
        /// Events carry a type string; only those for the daily shop trigger a recompute.
        /// </summary>
        private void OnStateChange(uint arg1, string type)
        {
            if (type == HotfixActivityType.DailyShop)
            {
                RefreshUI();
            }
        }

        private void OnGetActivityAwardEvent(uint arg1, uint arg2, string type)
        {
            if (type == HotfixActivityType.DailyShop)
            {
                RefreshUI();
            }
        }

        private void OnActivityStateOver(ActivityInfo info)
        {
            // The null check comes first because the type is read from the info's definition.
            if (info != null)
            {
                if (info.definition.type == HotfixActivityType.DailyShop)
                {
                    RefreshUI();
                }
            }
        }
        private void OnJoninActivityEvent(uint id, uint subId, string type, int? param)
        {
            if (type == HotfixActivityType.DailyShop)
            {
                RefreshUI();
            }
        }

        public override void Start()
        {
        }
    }
}
