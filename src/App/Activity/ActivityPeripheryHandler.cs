/*
 * Tracks, per activity id, a hero-model periphery entry: its draw count, its best hero rank, and
 * flags for whether it should be shown, whether its popup window is pending and whether its award
 * was taken. Server data arrives through Initialize, InitJson and InitGotJson. Reset subscribes to
 * hero rank-up, gacha completion and module-hide events, and OnLoginOut unsubscribes and clears
 * everything. Draws and rank-ups set the shown flags when a threshold is first crossed and fire
 * the show or get callbacks. When another panel hides and the main scene is uncovered, a short
 * timeout runs AutoShow, which queues a popup once per activity for up to MaxHandleNumber entries
 * ordered by start time.
 */
using Qingame.Sproto;
using Qingame.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Gacha;
using Dalnoro.App.Popup;
using Dalnoro.App.Property;
using Dalnoro.App.Queue;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Activity
{
    public class ActivityPeripheryHandler : BaseActivityHandler
    {
        /// <summary>
        /// Upper bound on how many entries GetShowActivityList hands to AutoShow. It is static, so
        /// changing it affects every instance.
        /// </summary>
        public static int MaxHandleNumber = 3;

        /// <summary>
        /// Keyed by activity id. Initialize, InitJson or InitGotJson create the entries, and each
        /// entry keeps the ActivityInfo it was built from.
        /// </summary>
        public Dictionary<uint, ActivityHeroModelData> ActivityInfos = new Dictionary<uint, ActivityHeroModelData>();

        /// <summary>
        /// Reusable buffer for AutoShow. It is cleared at the start of each call, so nothing
        /// carries over between runs.
        /// </summary>
        private List<ActivityHeroModelData> activityInfoSortTemp = new List<ActivityHeroModelData>();
        /// <summary>
        /// Raised by DipacthShowConditionComplete when a draw or rank-up leaves an entry with a
        /// pending window.
        /// </summary>
        public Action OnShowConditionComplete;
        /// <summary>
        /// Raised by DipacthGetConditionComplete when a rank-up finds the stored best rank at or
        /// above the award rank.
        /// </summary>
        public Action OnGetConditionComplete;

        /// <summary>
        /// Comparison for List.Sort that puts the earlier startTime first. Equal start times return
        /// 0, and because List.Sort is not stable, their relative order may change.
        /// </summary>
        public int ActivitySort(ActivityHeroModelData left, ActivityHeroModelData right)
        {
            if (left.activityInfo.startTime < right.activityInfo.startTime)
            {
                return -1;
            }
            else if (left.activityInfo.startTime > right.activityInfo.startTime)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Scans the values and matches on activityInfo.id rather than the dictionary key. Entries
        /// without info are skipped, and the result is null when nothing matches.
        /// </summary>
        public ActivityHeroModelData GetByActivityId(uint activityId)
        {
            foreach (var info in ActivityInfos.Values)
            {
                if (info.activityInfo != null)
                {
                    if (info.activityInfo.id == activityId)
                    {
                        return info;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Queues a popup for each entry that is not yet claimed and still needs showing. Each
        /// activity is queued at most once, because a player-prefs flag keyed by the activity id is
        /// checked and then set.
        /// </summary>
        public void AutoShow()
        {
            activityInfoSortTemp.Clear();
            // Only entries that pass GetShowActivityList's filters reach this buffer, capped at
            // MaxHandleNumber.
            activityInfoSortTemp.AddRange(GetShowActivityList(MaxHandleNumber));

            // A list of zero or one entries is already in order, so the sort is skipped.
            if (activityInfoSortTemp.Count > 1)
            {
                activityInfoSortTemp.Sort(ActivitySort);
            }

            for (var i = 0; i < activityInfoSortTemp.Count; i++)
            {
                var info = activityInfoSortTemp[i];

                if (info.hasGet == false && info.needShow == true)
                {
                    // The flag is written immediately after queuing. Later AutoShow runs therefore
                    // skip this activity even if it still qualifies.
                    if (HotfixPlayerPrefsUtil.GetActivityPeripheryAutoShow(info.activityInfo.id) == false)
                    {
                        // The panel name queued here is the one OnHide ignores, so closing this
                        // popup does not schedule another AutoShow.
                        PopupManager.AddModelList(
                            new OpenModuleQueueMessage(QueueHandleType.PopupPanel)
                            {
                                name = "SendPerimeterpanel",
                                data = info.activityInfo,
                                isCloseOver = true
                            }, 350);

                        HotfixPlayerPrefsUtil.SetActivityPeripheryAutoShow(info.activityInfo.id, true);
                        // Clears the pending-window mark that OnDraw or OnHeroRankUp set, so those
                        // handlers stop firing the show callback for this entry.
                        info.needShowWindow = false;
                    }
                }
            }
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 0;
        }

        /// <summary>
        /// Any non-null got-json means the award was already claimed, so the entry, created if
        /// missing, gets hasGet set to true.
        /// </summary>
        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            if (gotJson != null)
            {
                // Matches by ActivityInfo reference, not by id. The loop has no break, so the last
                // matching entry wins.
                ActivityHeroModelData data = null;

                foreach (var info1 in ActivityInfos.Values)
                {
                    if (info == info1.activityInfo)
                    {
                        data = info1;
                    }
                }

                if (data == null)
                {
                    data = new ActivityHeroModelData();
                    // Dictionary.Add throws if info.id is already a key. Because the lookup above
                    // matched by reference, this happens when an entry exists under the same id
                    // but holds a different ActivityInfo object.
                    ActivityInfos.Add(info.id, data);
                    data.activityInfo = info;
                }

                data.hasGet = true;
            }

            return true;
        }

        /// <summary>
        /// Creates a zeroed entry only for an activity that is currently open (state Activity) and
        /// whose definition has a child list. An existing entry is left untouched.
        /// </summary>
        public override void Initialize(ActivityInfo activityInfo)
        {
            if (activityInfo == null)
            {
                return;
            }

            if (ActivityManager.GetActivityOpenState(activityInfo) != ActivityOpenState.Activity)
            {
                return;
            }

            var info = activityInfo.definition;
            var childList = info.childList;

            if (childList == null)
            {
                return;
            }

            if (ActivityInfos.ContainsKey(activityInfo.id) == false)
            {
                ActivityHeroModelData itemData = new ActivityHeroModelData();
                ActivityInfos.Add(activityInfo.id, itemData);
                itemData.activityInfo = activityInfo;
                itemData.maxRank = 0;
                itemData.drawCount = 0;
            }
        }

        public override void InitJson(ActivityInfo info, string json)
        {
            ActivityHeroModelData data = null;
            // Both thresholds, startShowNum and rankShow, come from the first child definition.
            var childActivityData = info.definition.childList[0] as ActivityHeroModelDefintion;

            foreach (var info1 in ActivityInfos.Values)
            {
                if (info == info1.activityInfo)
                {
                    data = info1;
                }
            }

            if (data == null)
            {
                data = new ActivityHeroModelData();
                ActivityInfos.Add(info.id, data);
                data.activityInfo = info;
                data.maxRank = 0;
                data.drawCount = 0;
            }

            // The server's step value replaces the draw count rather than being added to it.
            data.drawCount = (int)info.step;

            // For example, startShowNum 10 and step 12 set needShow. This method only ever sets
            // needShow to true, so a flag that is already true stays true.
            if (data.drawCount >= childActivityData.startShowNum)
            {
                data.needShow = true;
            }

            if (string.IsNullOrEmpty(json) == false)
            {
                var hashTable = JsonUtil.jsonDecode(json) as Hashtable;

                // The "rank" key is optional. When present it overwrites maxRank. For example,
                // with rankShow 5, a stored rank of 5 sets needShow.
                if (hashTable["rank"] != null)
                {
                    data.maxRank = Convert.ToUInt32(hashTable["rank"]);

                    if (data.maxRank >= childActivityData.rankShow)
                    {
                        data.needShow = true;
                    }
                }
            }
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {

        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {

        }

        public override void OnLoginOut()
        {
            // Clears the entries and cancels any pending OnTimeout. The unsubscriptions mirror the
            // subscriptions made in Reset.
            ActivityInfos.Clear();

            Tick.RemoveTimeoutInvoke(OnTimeout);

            HeroManager.OnRankUpEvent -= OnHeroRankUp;
            GachaManager.OnLotteryHeroComplete -= OnDraw;
            UIManager.OnModuleHide -= OnHide;
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {

        }

        public override void Reset()
        {
            ActivityInfos.Clear();

            // Each handler is removed before being added, so calling Reset repeatedly never
            // subscribes twice.
            HeroManager.OnRankUpEvent -= OnHeroRankUp;
            GachaManager.OnLotteryHeroComplete -= OnDraw;

            HeroManager.OnRankUpEvent += OnHeroRankUp;
            GachaManager.OnLotteryHeroComplete += OnDraw;
            UIManager.OnModuleHide -= OnHide;
            UIManager.OnModuleHide += OnHide;
        }

        public void SetTargetPro(uint id, uint subId, long pro)
        {

        }

        /// <summary>
        /// Ignores the periphery popup's own hide. Otherwise it acts only when the main scene is
        /// active, no module is stacked on top, and no full-screen module covers it.
        /// </summary>
        public void OnHide(string panelName, bool flag)
        {
            if (panelName != "SendPerimeterpanel")
            {
                if (UIManager.IsModuleActiveInHierarchy("MainScenePanel") == true && UIManager.GetStackTopModule() == null && UIManager.HasFullModuleInHierarchy("MainScenePanel") == false)
                {
                    // The pending timeout is removed before a new one is added. Several hides in
                    // quick succession therefore collapse into one OnTimeout call 0.05 seconds
                    // after the last hide.
                    Tick.RemoveTimeoutInvoke(OnTimeout);
                    Tick.AddTimeoutInvoke(OnTimeout, 0.05f);
                }
            }
        }

        /// <summary>
        /// Repeats the main-scene checks when the timer fires, because the UI may have changed
        /// during the delay. Nothing is shown while a guide is running.
        /// </summary>
        public void OnTimeout()
        {
            if (Guide.GuideManager.isGuiding)
            {
                return;
            }

            if (UIManager.IsModuleActiveInHierarchy("MainScenePanel") == true && UIManager.GetStackTopModule() == null && UIManager.HasFullModuleInHierarchy("MainScenePanel") == false)
            {
                AutoShow();
            }
        }

        /// <summary>
        /// Applies a gacha result to each open activity whose first child's subType equals the
        /// gacha type.
        /// </summary>
        public void OnDraw(byte type, int times, List<GachaResultItemInfo> getList)
        {
            foreach (var iterInfo in ActivityInfos.Values)
            {
                if (ActivityManager.GetActivityOpenState(iterInfo.activityInfo) != ActivityOpenState.Activity)
                {
                    continue;
                }

                var childList = iterInfo.activityInfo.definition.childList;
                if (childList == null || childList.Count < 1)
                {
                    continue;
                }

                var childActivityData = childList[0] as ActivityHeroModelDefintion;

                if (childActivityData.subType != type)
                {
                    continue;
                }

                // Detects the first crossing of startShowNum. For example, with startShowNum 10,
                // drawCount 8 and times 5: 13 >= 10 and 8 < 10, so both flags are set. With
                // drawCount already at 10, nothing changes.
                if (iterInfo.drawCount + times >= childActivityData.startShowNum && iterInfo.drawCount < childActivityData.startShowNum && iterInfo.needShow == false)
                {
                    iterInfo.needShowWindow = true;
                    iterInfo.needShow = true;
                }

                // Fires for any matching entry whose window is still pending, including ones set
                // by an earlier draw that AutoShow has not handled yet. It fires once per such
                // entry.
                if (iterInfo.needShowWindow)
                {
                    DipacthShowConditionComplete();
                }

                // The count is increased only after the checks, so the crossing test above sees
                // the value from before the draw.
                iterInfo.drawCount += times;
            }
        }

        /// <summary>
        /// Applies a hero rank-up to each open activity whose first child's unitId equals the
        /// hero's unitId.
        /// </summary>
        public void OnHeroRankUp(HeroInfo info)
        {
            foreach (var iterInfo in ActivityInfos.Values)
            {
                if (ActivityManager.GetActivityOpenState(iterInfo.activityInfo) != ActivityOpenState.Activity)
                {
                    continue;
                }

                var childList = iterInfo.activityInfo.definition.childList;
                if (childList == null || childList.Count < 1)
                {
                    continue;
                }

                var activityDef = childList[0] as ActivityHeroModelDefintion;

                if (activityDef.unitId != info.unitId)
                {
                    continue;
                }

                // Only a new best rank is handled here. A rank-up to a value at or below maxRank
                // changes nothing in this block.
                if (iterInfo.maxRank < info.rank)
                {
                    // Detects the first crossing of rankShow. For example, with rankShow 5,
                    // maxRank 3 and a new rank of 6, both flags are set.
                    if (activityDef.rankShow > iterInfo.maxRank && info.rank >= activityDef.rankShow && iterInfo.needShow == false)
                    {
                        iterInfo.needShowWindow = true;
                        iterInfo.needShow = true;
                    }

                    iterInfo.maxRank = info.rank;

                    if (iterInfo.needShowWindow)
                    {
                        DipacthShowConditionComplete();
                    }
                }

                // Fires when the stored best rank meets the award rank, including a best
                // raised by an earlier rank-up.
                if (iterInfo.maxRank >= activityDef.rank)
                {
                    DipacthGetConditionComplete();
                }
            }
        }

        /// <summary>
        /// Requires the draw count to reach num and the best rank to reach rank. For example, with
        /// num 20 and rank 4, drawCount 25 and maxRank 4 return true. hasGet is not checked here;
        /// CanGetAward adds that check.
        /// </summary>
        public bool IsActivityCanGetAward(ActivityInfo activityInfo)
        {
            if (ActivityInfos.ContainsKey(activityInfo.id) == false)
            {
                return false;
            }

            var itemData = ActivityInfos[activityInfo.id];
            var childList = activityInfo.definition.childList;

            if (childList == null || childList.Count < 1)
            {
                return false;
            }

            var childDef = childList[0] as ActivityHeroModelDefintion;

            if (childDef.num <= itemData.drawCount && childDef.rank <= itemData.maxRank)
            {
                return true;
            }

            return false;
        }

        public void DipacthShowConditionComplete()
        {
            if (OnShowConditionComplete != null)
            {
                OnShowConditionComplete.Invoke();
            }
        }

        public void DipacthGetConditionComplete()
        {
            if (OnGetConditionComplete != null)
            {
                OnGetConditionComplete.Invoke();
            }
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
            // GetActivityByInfo skips activities that are not open, so a claim on a closed
            // activity leaves hasGet unchanged.
            var data = GetActivityByInfo(info);

            if (data != null)
            {
                data.hasGet = true;
            }
        }

        /// <summary>
        /// Collects entries that need showing, are not yet claimed, are reported as Show, and have
        /// an empty definition subType. The counter counts only these qualifying entries, and the
        /// method returns as soon as one beyond max is found. The order follows dictionary
        /// enumeration.
        /// </summary>
        public List<ActivityHeroModelData> GetShowActivityList(int max)
        {
            var tempList = new List<ActivityHeroModelData>();
            var nShowIndex = 0;

            foreach (var data in ActivityInfos.Values)
            {
                var info = data.activityInfo;

                if (data.needShow == true && data.hasGet == false)
                {
                    if (ActivityManager.IsShowActivity(info) == ActivityShowState.Show)
                    {
                        if (string.IsNullOrEmpty(info.definition.subType))
                        {
                            if (nShowIndex < max)
                            {
                                tempList.Add(data);
                            }
                            else
                            {
                                return tempList;
                            }

                            nShowIndex++;
                        }
                    }
                }
            }

            return tempList;
        }

        /// <summary>
        /// Matches by reference among open activities only, and returns null when nothing matches.
        /// </summary>
        public ActivityHeroModelData GetActivityByInfo(ActivityInfo info)
        {
            foreach (var itemData in ActivityInfos.Values)
            {
                var item = itemData.activityInfo;


                if (ActivityManager.GetActivityOpenState(item) != ActivityOpenState.Activity)
                {
                    continue;
                }

                if (info == item)
                {
                    return itemData;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns false for null data or for an award that was already claimed, even when the
        /// conditions are met.
        /// </summary>
        public bool CanGetAward(ActivityHeroModelData data)
        {
            if (data == null)
            {
                return false;
            }

            if (IsActivityCanGetAward(data.activityInfo) == true && data.hasGet == false)
            {
                return true;
            }

            return false;
        }
    }
}
