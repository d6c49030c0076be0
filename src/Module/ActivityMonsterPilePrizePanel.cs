/*
 * Builds and maintains the scrolling prize list for a pile-prize activity. Awake turns a mounted
 * template into a loop-scroll row and sets up the scroll view. Init resolves the activity from
 * either an id or an ActivityInfo and then calls RefreshItem. RefreshItem gathers the activity's
 * prize entries plus those of open linked pile-prize activities, drops hidden and related entries,
 * and wraps each remaining entry in a HotfixCurrencyLoopBaseInfo that carries an
 * ActivityMonsterPilePrizeInfo under the key "Info". It sorts unclaimed entries before claimed
 * ones and hands the list to the scroll view. While the panel is enabled, every OnTargetUpdate
 * from the pile-prize handler rebuilds the whole list.
 */
using System;
using System.Collections.Generic;

using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityMonsterPilePrizePanel : IGameHotFixPanelInterface
    {
        private PrefabMount _prefabMount;

        private HotfixCurrencyLoopScrollView _scrollView;

        /// <summary>
        /// Set by Init and kept across calls. It stays null until an Init receives either a uint
        /// that resolves to an activity or an ActivityInfo.
        /// </summary>
        private ActivityInfo activityInfo;

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            // The template gets a HotfixCurrencyLoopBaseItem bound by name to
            // ActivityMonsterPilePrizeItem before it is handed to the scroll view, so each row
            // built from it runs that item's logic.
            var ItemObject = _prefabMount.GetGameObject("ActivityMonsterPilePrizeItem");
            var item = ItemObject.AddComponent<HotfixCurrencyLoopBaseItem>();
            item.hotfixName = typeof(ActivityMonsterPilePrizeItem).Name;
            item.InitAwake();

            _scrollView = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _scrollView.ConfigScrollView(ItemObject, ArrangeDirection.VERTICAL, 200, 145);
            _scrollView.GetComponent<UIPanel>().addOrder = 3;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Any other argument type, null included, leaves activityInfo as an earlier Init set
            // it, so a resumed panel redraws its previous activity.
            if (obj is uint)
            {
                uint id = (uint)obj;
                activityInfo = ActivityManager.GetActivityInfo(id);
            }
            else if (obj is ActivityInfo)
            {
                activityInfo = obj as ActivityInfo;
            }

            if (activityInfo != null)
            {
                RefreshItem();
            }
        }

        private void RefreshItem()
        {
            var tmpInfoList = new List<HotfixCurrencyLoopBaseInfo>();
            List<PilePrizeInfo> objList = new List<PilePrizeInfo>();
            // The list for the main activity comes first, then those of its linked activities.
            var lilList = ActivityManager.activityPilePrizeHandler.GetListById(activityInfo);
            if (lilList != null && lilList.Count > 0)
            {
                objList.AddRange(lilList);
            }

            string extendRelationIdText;
            // extendRelationId holds comma-separated activity ids, for example "12,15". An id is
            // merged only if it resolves, is in the Activity open state and has the type
            // "pilePrize".
            if (activityInfo != null && activityInfo.definition.passHotData.TryGetValue("extendRelationId", out extendRelationIdText))
            {
                if (!string.IsNullOrEmpty(extendRelationIdText))
                {
                    var relationIdList = extendRelationIdText.ToUintArray(',');
                    foreach (var relationId in relationIdList)
                    {
                        var activity = ActivityManager.GetActivityInfo(relationId);
                        if (activity != null)
                        {
                            if (ActivityManager.GetActivityOpenState(activity) == ActivityOpenState.Activity)
                            {
                                if (activity.definition.type == "pilePrize")
                                {
                                    var relationPrizes = ActivityManager.activityPilePrizeHandler.GetListById(activity);
                                    if (relationPrizes != null && relationPrizes.Count > 0)
                                    {
                                        objList.AddRange(relationPrizes);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (objList != null)
            {
                for (var i = 0; i < objList.Count; i++)
                {
                    var definition = objList[i].Definition;
                    // An entry that points at another entry through relatedId is skipped. So is
                    // any entry whose passHotData has an isHide key, whatever that key's value is.
                    if (definition.relatedId != 0)
                    {
                        continue;
                    }

                    string isHideText;
                    if (definition.passHotData != null && definition.passHotData.TryGetValue("isHide", out isHideText))
                    {
                        continue;
                    }

                    var info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    var activityItemInfo = new ActivityMonsterPilePrizeInfo();
                    info.hotfixExtendedDict["Info"] = activityItemInfo;
                    activityItemInfo.activityInfo = activityInfo;
                    activityItemInfo.activityDef = definition;
                    // Uses this entry's own progress, so repeated subIds across merged activities
                    // stay apart.
                    activityItemInfo.pInfo = objList[i];
                    if (activityItemInfo.pInfo != null)
                    {
                        tmpInfoList.Add(info);
                    }
                }

                SetStepShow();
            }

            tmpInfoList.Sort(InfoSort);
            _scrollView.Init(tmpInfoList);
        }

        private void SetStepShow()
        {
            if (activityInfo != null && activityInfo.definition != null && activityInfo.definition.childList != null && activityInfo.definition.childList.Count > 0)
            {
                var realDef = activityInfo.definition.childList[0] as ActivityPilePrizeDefinition;
                if (realDef != null && realDef.isRound && realDef.additional > 0)
                {
                    var getTmpTime = Int32.MaxValue;
                    var lilList = ActivityManager.activityPilePrizeHandler.GetListById(activityInfo);
                    for (var i = 0; i < lilList.Count; i++)
                    {
                        if (lilList[i].getTimes < getTmpTime)
                        {
                            getTmpTime = lilList[i].getTimes;
                        }
                    }

                    var limitArr = realDef.GetLimit();
                    if (getTmpTime < Int32.MaxValue && limitArr.Length >= 2)
                    {
                        var limitTime = limitArr[1];
                    }
                }
            }
        }

        public override void OnEnable()
        {
            // Subscribed here and removed in OnDisable, so a hidden panel does not rebuild its
            // list on updates.
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargetUpdate;
        }

        public override void OnDisable()
        {
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Puts entries not yet collected ahead of collected ones and treats any two entries in the
        /// same group as equal. List.Sort is not stable, so the order within a group is not
        /// guaranteed.
        /// </summary>
        public int InfoSort(HotfixCurrencyLoopBaseInfo loopleft, HotfixCurrencyLoopBaseInfo loopright)
        {
            var leftInfo = loopleft.hotfixExtendedDict["Info"] as ActivityMonsterPilePrizeInfo;
            var rightInfo = loopright.hotfixExtendedDict["Info"] as ActivityMonsterPilePrizeInfo;
            if (IsGetAward(leftInfo) && !IsGetAward(rightInfo))
            {
                return 1;
            }

            if (!IsGetAward(leftInfo) && IsGetAward(rightInfo))
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// An entry counts as collected when its limit array asks for a count check (second value
        /// 1) and getTimes has reached the first value. Otherwise, with a nonzero additional, it
        /// counts as collected once getTimes reaches CurrentStep / additional + 1, using integer
        /// division. With CurrentStep 12 and additional 5 that target is 3, so getTimes 2 gives
        /// false and 3 gives true. With additional 0 and the count check not met, the result is
        /// false.
        /// </summary>
        public bool IsGetAward(ActivityMonsterPilePrizeInfo info)
        {
            var limitArr = info.activityDef.GetLimit();
            var limitTimes = limitArr[0];
            var limitTimeCheck = limitArr[1] == 1;
            var isgettimes = false;
            var nowTimes = info.pInfo.getTimes;
            if (limitTimeCheck && nowTimes >= limitTimes)
            {
                isgettimes = true;
            }
            else
            {
                if (info.activityDef.additional != 0)
                {
                    var getTimes = info.pInfo.CurrentStep / info.activityDef.additional + 1;
                    if (nowTimes >= getTimes)
                    {
                        isgettimes = true;
                    }
                    else
                    {
                        isgettimes = false;
                    }
                }
            }

            return isgettimes;
        }

        /// <summary>
        /// The updated entry itself is ignored; the whole list is rebuilt from the handler.
        /// </summary>
        private void OnTargetUpdate(PilePrizeInfo info)
        {
            RefreshItem();
        }
    }

    /// <summary>
    /// The payload stored under "Info" for each row: the panel's main activity, the entry's own
    /// progress and its definition. For merged entries, activityInfo is still the main activity.
    /// </summary>
    public class ActivityMonsterPilePrizeInfo
    {
        public ActivityInfo activityInfo;
        public PilePrizeInfo pInfo;
        public ActivityPilePrizeDefinition activityDef;
    }
}
