/*
 * Flags a claimable reward in the snow-zone carnival, whose child definitions point at pile-prize
 * activities. GetCount builds _infoList lazily, with one entry per related pile-prize activity
 * holding its prize list, and sets _flag, which stays true only while the matched prizes are not
 * mail-delivered. The cache is rebuilt whenever it is empty or any cached activity has left the
 * open state. An activity-list refresh clears the cache and dispatches, a target update dispatches
 * when a cached activity has a claimable quest, and a server push for a cached activity schedules
 * a delayed dispatch.
 */
using System.Collections.Generic;
using Dalnoro.Module;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.App.Quest;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Notify
{
    public class SnowZoneCarnivalNotifyHandler : BaseNotifyHandle
    {
        /// <summary>
        /// True only after SetInfoList has matched a non-mail prize and met no mail prize before
        /// stopping; while it is false, GetCount reports nothing.
        /// </summary>
        private bool _flag;
        private List<ActivityCarnivalPanel3Info> _infoList = new List<ActivityCarnivalPanel3Info>();

        public SnowZoneCarnivalNotifyHandler(int type) : base(type)
        {
        }

        public override void Destroy()
        {
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);

            _infoList.Clear();
            _flag = false;

            base.Destroy();
        }

        public override void Reset()
        {
            base.Reset();

            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            _flag = false;
            _infoList.Clear();
        }

        /// <summary>
        /// The timer is cancelled and the handlers removed before being added, so a repeated Init
        /// leaves one subscription each and no stale delayed dispatch.
        /// </summary>
        public override void Init()
        {
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);

            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;

            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargetUpdate;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
        }

        private void TimeoutInvoke()
        {
            DispatchNotify();
        }

        /// <summary>
        /// Pushes for activities outside the cache are ignored. Removing and then re-adding the
        /// 0.25-second timeout restarts it, so several pushes within that window lead to a single
        /// DispatchNotify.
        /// </summary>
        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            if (_infoList.Count > 0 && _infoList.Find(p => p.activityInfo.id == id) != null)
            {
                Tick.RemoveTimeoutInvoke(TimeoutInvoke);
                Tick.AddTimeoutInvoke(TimeoutInvoke, 0.25f);
            }
        }

        /// <summary>
        /// The cast requires every object delivered here to be a QuestInfo; any other PilePrizeInfo
        /// subtype would throw InvalidCastException.
        /// </summary>
        private void OnTargetUpdate(PilePrizeInfo obj)
        {
            if (obj == null) return;

            if (_infoList.Count > 0 && ((QuestInfo)obj).CanGetAward && _infoList.Find(p => p.activityInfo.id == ((QuestInfo)obj).Id) != null)
            {
                DispatchNotify();
            }
        }

        /// <summary>
        /// Clearing here makes the GetCount that follows the dispatch rebuild from the new activity
        /// list.
        /// </summary>
        private void OnGetActivityListInfo()
        {
            _infoList.Clear();
            DispatchNotify();
        }

        /// <summary>
        /// Returns true when the cache needs rebuilding: either it is empty, or a cached activity
        /// is no longer in the Activity open state. A build that added nothing is therefore retried
        /// on every GetCount.
        /// </summary>
        private bool IsSetInfoList()
        {
            if (_infoList.Count <= 0)
            {
                return true;
            }
            for (int i = 0; i < _infoList.Count; i++)
            {
                if (ActivityManager.GetActivityOpenState(_infoList[i].activityInfo) !=
                    ActivityOpenState.Activity)
                {
                    return true;
                }
            }

            return false;
        }

        public override int GetCount()
        {
            // SetInfoList appends without clearing, so the cache and _flag are reset before a
            // rebuild.
            if (IsSetInfoList())
            {
                _infoList.Clear();
                _flag = false;
                SetInfoList();
            }

            if (!_flag) return 0;


            for (int i = 0; i < _infoList.Count; i++)
            {
                ActivityCarnivalPanel3Info info = _infoList[i];

                for (int j = 0; j < info.list.Count; j++)
                {
                    PilePrizeInfo child = info.list[j];

                    // A prize counts when its award is not yet used up for the activity and the
                    // prize reports it can be claimed; the first such prize returns 1.
                    if (!ActivityManager.IsGetAwardOver(info.activityInfo, child.Definition) && child.CanGetAward)
                    {
                        return 1;
                    }
                }
            }

            return 0;
        }

        private void SetInfoList()
        {
            // If the carnival is missing or not open, the cache stays empty and _flag stays false.
            ActivityInfo infoCarnival =
                ActivityManager.GetActivityInfoByteTypeAndSubType("carnival", "snowZone", true);

            if (infoCarnival == null || ActivityManager.GetActivityOpenState(infoCarnival) != ActivityOpenState.Activity)
            {
                return;
            }

            ActivityCarnivalPanel3Info info = null;

            List<BaseChildActivityDefinition> childList = infoCarnival.definition.childList;
            // Children are kept only when their hot data matches the carnival's current sequence,
            // with both compared as strings.
            string sequence = ActivityRewardShowUtil.GetSequence(infoCarnival).ToString();
            childList = childList.FindAll(x => ActivityRewardShowUtil.IsEqualSequce(sequence, ((Hotfix.BaseGameHotfixBsDefineExtend)x).passHotData));

            for (int i = 0; i < childList.Count; i++)
            {
                ActivityCarnivalDefinition def = childList[i] as ActivityCarnivalDefinition;
                // Adjacent children with the same relatedId share one cache entry, and a new
                // relatedId fetches that activity and its prize list. A repeated id that is not
                // adjacent therefore creates a second entry.
                if (info == null || info.activityInfo.id != def.relatedId)
                {
                    ActivityInfo activityInfo = ActivityManager.GetActivityInfo(def.relatedId);
                    // A missing or non-pilePrize related activity, or a null prize list, ends the
                    // build; entries added so far and the current _flag are kept.
                    if (activityInfo == null || activityInfo.definition.type != "pilePrize")
                    {
                        break;
                    }
                    List<PilePrizeInfo> prizeList = ActivityManager.activityPilePrizeHandler.GetListById(activityInfo);
                    if (prizeList == null)
                    {
                        break;
                    }

                    info = new ActivityCarnivalPanel3Info();
                    info.activityInfo = activityInfo;

                    info.list.AddRange(prizeList);

                    _infoList.Add(info);
                }

                // The normal and super sub-ids are each matched against the prize list. A
                // mail-delivered prize clears _flag and ends the build, so a single mail prize
                // hides the whole notification.
                PilePrizeInfo child = info.list.Find(p => p.subId == def.normalSubId);
                if (child != null)
                {
                    if (!child.Definition.isMail)
                    {
                        _flag = true;
                    }
                    else
                    {
                        _flag = false;
                        return;
                    }
                }

                child = info.list.Find(p => p.subId == def.superSubId);
                if (child != null)
                {
                    if (!child.Definition.isMail)
                    {
                        _flag = true;
                    }
                    else
                    {
                        _flag = false;
                        return;
                    }
                }
            }
        }
    }
}
