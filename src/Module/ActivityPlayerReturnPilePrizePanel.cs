/*
 * Shows the accumulated-prize tasks of an activity in a horizontal loop scroll view, with a
 * description and a remaining-time label. Init sets the description, rebuilds the item list and
 * restarts a once-per-second callback that rewrites the time text. RefreshItem gathers this
 * activity's tasks plus those of related pilePrize activities, sorts them and wraps each one under
 * the "info" key. It then hands the list to the scroll view for its
 * ActivityReturnPlayerPilePrizeItem rows. OnDisable removes the timer callback so it stops once
 * the panel hides.
 */
using Dalnoro.Mount;
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.App.Quest;
using Qingame.Utils;
using Dalnoro.App.Util;
using Dalnoro.Hotfix;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class ActivityPlayerReturnPilePrizePanel : IGameHotFixActivityPanelInterface
    {
        PrefabMount _prefabMount;
        HotfixCurrencyLoopScrollView _scrollView;
        UILabel _timeLabel;
        UILabel _desLabel;
        Transform _endLabel;
        public override void Awake()
        {
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _endLabel = _timeLabel.transform.Find("EndLabel");
            _prefabMount = transform.GetComponent<PrefabMount>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _scrollView = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _scrollView.immediatelyNum = 4;
            _scrollView.isImmediately = true;
            _scrollView.GetComponent<UIPanel>().addOrder = 1;
            
            // The row template is fetched from the prefab mount by the row class name, and
            // hotfixName is set to that same name.
            HotfixCurrencyLoopBaseItem item = _prefabMount.GetGameObject(typeof(ActivityReturnPlayerPilePrizeItem).Name).AddComponent<HotfixCurrencyLoopBaseItem>();
            item.hotfixName = typeof(ActivityReturnPlayerPilePrizeItem).Name;
            _scrollView.ConfigScrollView(item.gameObject, ArrangeDirection.HORIZONTAL, 928f, 112f, 0f, 1, false);

        }
        public override void ActivityListInfoToReset()
        {
            if (activityInfo != null)
            {
                ActivityInfo info = ActivityManager.GetActivityInfo(activityInfo.id);
                if (info != null)
                {
                    // A reset runs the full Init again with the refetched info. A null lookup
                    // leaves the panel as it was.
                    Init(info);
                }
            }
        }
        public override void Init(ActivityInfo info)
        {
            RefreshUI();
            RefreshItem();
            RefreshTime();
        }
        void RefreshUI()
        {
            _desLabel.text = activityInfo.definition.des;
        }
        void RefreshTime()
        {
            // The time text is written at once. Any earlier registration is removed before adding,
            // so repeated Init calls do not stack callbacks.
            SecondsInvoke();
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
        }
        void RefreshItem()
        {
            List<HotfixCurrencyLoopBaseInfo> infoList = new List<HotfixCurrencyLoopBaseInfo>();
            List<PilePrizeInfo> questInfoList = new List<PilePrizeInfo>();
            List<PilePrizeInfo> selfList = ActivityManager.activityPilePrizeHandler.GetListById(activityInfo);
            questInfoList.AddRange(selfList);

            // The related info's relationIds list the activities whose tasks are merged into this
            // view.
            ActivityInfo relationInfo = activityInfo.relationInfo;
            if (relationInfo != null)
            {
                for (int i = 0; i < relationInfo.definition.relationIds.Length; i++)
                {
                    uint relationId = relationInfo.definition.relationIds[i];
                    ActivityInfo info = ActivityManager.GetActivityInfo(relationId);
                    // Skips this activity's own id to avoid listing its tasks twice; only related
                    // activities of type "pilePrize" are merged, and a null lookup is skipped.
                    if (relationId != activityInfo.id && info != null && info.definition.type == "pilePrize")
                    {
                        List<PilePrizeInfo> relationList = ActivityManager.activityPilePrizeHandler.GetListById(info);
                        questInfoList.AddRange(relationList);
                    }
                }
            }

            // Sorting happens before wrapping, so the view shows rows in SortQuset order.
            questInfoList.Sort(SortQuset);
            if (questInfoList != null)
            {
                for (int i = 0; i < questInfoList.Count; i++)
                {
                    PilePrizeInfo info = questInfoList[i];
                    HotfixCurrencyLoopBaseInfo hotfixInfo = new HotfixCurrencyLoopBaseInfo();
                    ActivityMonsterPilePrizeInfo activityEasterEggInfo = new ActivityMonsterPilePrizeInfo();
                    activityEasterEggInfo.activityInfo = activityInfo;
                    activityEasterEggInfo.activityDef = info.Definition;
                    activityEasterEggInfo.pInfo = info;
                    hotfixInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    hotfixInfo.hotfixExtendedDict["info"] = activityEasterEggInfo;

                    // Entries without a task info are wrapped but not added to the list.
                    if (activityEasterEggInfo.pInfo != null)
                        infoList.Add(hotfixInfo);
                }

                // SetStepShow may overwrite the description set by RefreshUI, adding a progress
                // suffix.
                SetStepShow();
            }
            _scrollView.Init(infoList, -1, false);
        }

        private int SortQuset(PilePrizeInfo left, PilePrizeInfo right)
        {
            // Claimable tasks come first, then unclaimed before claimed, then ascending subId. For
            // example, a claimable subId 7 sorts ahead of an unclaimable subId 2. Two unclaimable,
            // unclaimed tasks order as 2, then 7.
            if (left.CanGetAward == true && right.CanGetAward != true)
            {
                return -1;
            }
            else if (left.CanGetAward != true && right.CanGetAward == true)
            {
                return 1;
            }
            else if (left.hasGetAward == true && right.hasGetAward != true)
            {
                return 1;
            }
            else if (left.hasGetAward != true && right.hasGetAward == true)
            {
                return -1;
            }
            if (left.Definition.subId < right.Definition.subId)
            {
                return -1;
            }
            else if (left.Definition.subId > right.Definition.subId)
            {
                return 1;
            }
            return 0;
        }
        void SetStepShow()
        {
            if (activityInfo != null && activityInfo.definition != null && activityInfo.definition.childList != null && activityInfo.definition.childList.Count > 0)
            {
                var def = activityInfo.definition.childList[0] as ActivityPilePrizeDefinition;
                if (def != null)
                {
                    // The suffix is considered only when the first child definition is a round
                    // definition with additional above zero.
                    if (def.isRound && def.additional > 0)
                    {
                        // max ends up holding the smallest getTimes among this activity's own
                        // tasks. It stays at int.MaxValue only for an empty list, and that skips
                        // the suffix.
                        int max = int.MaxValue;
                        List<PilePrizeInfo> _infoList = ActivityManager.activityPilePrizeHandler.GetListById(activityInfo);
                        for (int i = 0; i < _infoList.Count; i++)
                        {
                            if (_infoList[i].getTimes < max)
                            {
                                max = _infoList[i].getTimes;
                            }

                        }

                        var limit = def.GetLimit();
                        // limit[1] == 1 turns the suffix on, and the shown count is capped at
                        // limit[0]. For example, a smallest getTimes of 5 with limit {3,1} shows
                        // the description followed by (3/3).
                        if (max < int.MaxValue && limit.Length >= 2 && limit[1] == 1 && _desLabel != null)
                        {

                            if (max > limit[0])
                            {
                                max = limit[0];
                            }
                            _desLabel.text = activityInfo.definition.des + string.Format("({0}/{1})", max, limit[0]);
                        }
                    }
                }
            }
        }
        void SecondsInvoke()
        {
            // The end label is hidden on every tick.
            if (_endLabel != null)
            {
                _endLabel.gameObject.SetActive(false);
            }
            string theDes = string.Empty;
            // The time text is fetched from the manager again on each tick, so it counts down as
            // the activity's time passes.
            ActivityManager.GetActivityTimeDes(out theDes, activityInfo, true);
            _timeLabel.text = theDes;
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }
    }
}
