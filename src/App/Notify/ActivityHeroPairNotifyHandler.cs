/*
 * Tracks the marry-type activity and shows a dot while it is running and some unclaimed
 * hero-activation entry has every displayed rank of its listed heroes ever activated. Init
 * subscribes to five activity events and two hero events and records the current activity id. Hero
 * activation and rank-up always refresh, while activity-specific events refresh only when their id
 * matches the stored one. List and state refreshes look up the id again first. Every refresh
 * dispatches the stored id, so GetCountById is asked about that activity.
 */
using Dalnoro.App.Notify;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;

namespace Dalnoro.App.Notify
{
    class ActivityHeroPairNotifyHandler : ActivityNotifyHandle
    {
        /// <summary>
        /// Captured in Init and refreshed when the activity list or activity state changes; while no
        /// pairing activity exists it stays 0 and id-matched events only match id 0.
        /// </summary>
        private uint activityId;

        public ActivityHeroPairNotifyHandler(int type) : base(type) { }

        public override void Init()
        {
            base.Init();
            ActivityManager.OnStateChange += OnStateChange;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnActivityStateChange += OnActivityStateChange;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            HeroManager.OnActivateEvent += OnActivateEvent;
            HeroManager.OnRankUpEvent += OnRankUpEvent;
            var info = GetActivityInfo();
            if (info != null)
            {
                activityId = info.id;
            }
        }

        /// <summary>
        /// Init and both re-resolving handlers go through this one lookup, so they agree on which
        /// activity is tracked.
        /// </summary>
        private ActivityInfo GetActivityInfo()
        {
            return ActivityManager.GetActivityInfoByteType(HotfixActivityType.Marry, true);
        }

        public override void Destroy()
        {
            base.Destroy();
            ActivityManager.OnStateChange -= OnStateChange;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnActivityStateChange -= OnActivityStateChange;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            HeroManager.OnActivateEvent -= OnActivateEvent;
            HeroManager.OnRankUpEvent -= OnRankUpEvent;
        }



        /// <summary>
        /// A hero change can complete an activation entry, so these refresh no matter which hero
        /// changed.
        /// </summary>
        private void OnActivateEvent(HeroInfo heroInfo, bool isShow)
        {
            Dispatch();
        }
        private void OnRankUpEvent(HeroInfo heroInfo)
        {
            Dispatch();
        }

        private void OnGetActivityAwardEvent(uint id, uint subid, string type)
        {
            if (activityId == id)
            {
                Dispatch();
            }
        }

        private void OnStateChange(uint id, string type)
        {
            if (activityId == id)
            {
                Dispatch();
            }
        }

        /// <summary>
        /// If no Marry activity is found, the previously stored id is kept rather than cleared.
        /// </summary>
        private void OnActivityStateChange()
        {
            var info = GetActivityInfo();
            if (info != null)
            {
                activityId = info.id;
            }
            Dispatch();
        }

        private void OnServicePushActivityChange(uint id, bool flag)
        {
            if (activityId == id)
            {
                Dispatch();
            }
        }

        private void OnGetActivityListInfo()
        {
            var info = GetActivityInfo();
            if (info != null)
            {
                activityId = info.id;
            }
            Dispatch();
        }

        private void Dispatch()
        {
            // Always dispatches the currently stored activity id.
            this.DispatchNotifyWithId(activityId);
        }

        /// <summary>
        /// The local activityId shadows the field, so the count is computed for whichever id the
        /// caller passes, not the stored one.
        /// </summary>
        public override int GetCountById(object id)
        {
            var activityId = GetUint(id);
            if (activityId == 0)
            {
                return 0;
            }
            var info = ActivityManager.GetActivityInfo(activityId);
            if (info == null)
            {
                return 0;
            }
            if (info.definition == null || info.definition.childList == null || info.definition.childList.Count <= 0)
            {
                return 0;
            }
            if (ActivityManager.GetActivityOpenState(info) == ActivityOpenState.Doing)
            {
                for (int i = 0; i < info.definition.childList.Count; i++)
                {
                    var child = info.definition.childList[i] as ActivityHeroMarryDefintion;
                    if (child != null && !ActivityManager.IsGetAwardOver(child))
                    {
                        // Only entries with para1 equal to 2 are evaluated. An activity with no
                        // such entry always stays at 0.
                        if (child.para1 == 2) // 英雄激活
                        {
                            if (isHero(child.para2))
                            {
                                return 1;
                            }
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns false as soon as any displayed rank-up step of any listed hero has never been
        /// active; hidden steps are skipped. For ids {5, 8}, if hero 5 has every displayed rank but
        /// hero 8 lacks one, the result is false. A null array, an array with fewer than two ids,
        /// or heroes with no rank-up list all yield true.
        /// </summary>
        private static bool isHero(uint[] param2)
        {
            if (param2 != null && param2.Length >= 2)
            {
                for (int i = 0; i < param2.Length; i++)
                {
                    var rankUps = HeroUpgradeDefined.GetInstance().GetRankUpDefiendList(param2[i]);
                    if (rankUps != null && rankUps.Count > 0)
                    {
                        for (int j = 0; j < rankUps.Count; j++)
                        {
                            var unit = rankUps[j];
                            if (unit.display)
                            {
                                if (!HeroManager.IsEverActive(unit.uintId, (uint)unit.rank))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

    }
}
