/*
 * Shows the tiers of a pile-prize activity one at a time, with left and right buttons to step
 * between them and a countdown label refreshed every second. Init reads the base activityInfo
 * field and writes the description. It then builds the list of viewable tiers from the activity's
 * child definitions matched to the handler's server records, and starts the timer. Navigation
 * stops at the first uncompleted tier, held in lockIndex, so later tiers stay out of reach until
 * earlier ones are done. ActivityListInfoToReset re-runs Init with fresh data, which is why the
 * timer registration removes before adding.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.App.Quest;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityPilePrizeOneItemPanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Tiers that can be shown, in child-definition order. Only definitions with relatedId 0
        /// that have a server record with the same subId end up here.
        /// </summary>
        private List<ActivityPilePrizeItemInfo> list = new List<ActivityPilePrizeItemInfo>();

        private UILabel _timeLabel;
        private UILabel _desLabel;
        private UnityEngine.Transform _endLabel;

        private ActivityPilePrizeOneItem _item;

        private UnityEngine.GameObject _leftButton;
        private UnityEngine.GameObject _rightButton;
        private UnityEngine.GameObject _helpButton;

        /// <summary>
        /// Index into list of the tier currently passed to _item; -1 until the first ShowIndex.
        /// </summary>
        private int _currentIndex = -1;

        /// <summary>
        /// Highest index navigation may reach: the first tier whose step is incomplete, or the last
        /// tier when all are complete. It is -1 while the list is rebuilt, and stays -1 (list.Count
        /// - 1) when the list ends up empty.
        /// </summary>
        private int lockIndex = -1;

        /// <summary>
        /// Re-reads the activity by id from ActivityManager and re-initialises with it. Nothing
        /// happens if the panel has no activity yet or the id no longer resolves.
        /// </summary>
        public override void ActivityListInfoToReset()
        {
            if (activityInfo != null)
            {
                ActivityInfo _nextInfo = ActivityManager.GetActivityInfo(activityInfo.id);
                if (_nextInfo != null)
                {
                    Init(_nextInfo);
                }
            }
        }

        public override void Awake()
        {
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _endLabel = _timeLabel.transform.Find("EndLabel");
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            // The description label starts hidden; nothing in this class shows it again.
            _desLabel.gameObject.SetActive(false);

            // Adds the hotfix host to the child object and keeps its hotfix panel, cast to the
            // single-tier view that ShowIndex fills.
            _item = transform.Find("ActivityPilePrizeOneItem").AddComponent<HotfixItem>().InitAwake().panel as ActivityPilePrizeOneItem;

            _leftButton = transform.Find("LeftButton").gameObject;
            _rightButton = transform.Find("RightButton").gameObject;
            _helpButton = transform.Find("HelpButton").gameObject;
        }

        public override void CompleteBg(UnityEngine.GameObject go)
        {
            
        }

        public override void CompleteTitle(UnityEngine.GameObject go)
        {
           
        }

        /// <summary>
        /// Order matters: RefreshUI writes the plain description first, and SetStepShow inside
        /// RefreshItem may then append progress to it. Reversing them would drop the progress text.
        /// The info argument itself is not read here.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            RefreshUI();
            RefreshItem();
            RefreshTime();
            
        }

        private void RefreshUI()
        {
            _desLabel.text = activityInfo.definition.des;
        }

        private void RefreshTime()
        {
            SecondsInvoke();
            // Removing before adding keeps a single registration when Init runs again through
            // ActivityListInfoToReset.
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            Qingame.Utils.Tick.AddSecondsInvoke(SecondsInvoke);
        }

        private void RefreshItem()
        {
            lockIndex = -1;
            list.Clear();
            List<PilePrizeInfo> _list = Dalnoro.App.Activity.ActivityManager.activityPilePrizeHandler.GetListById(activityInfo);
            if (_list != null)
            {
                for (int i = 0; i < activityInfo.definition.childList.Count; i++)
                {
                    ActivityPilePrizeDefinition def = activityInfo.definition.childList[i] as ActivityPilePrizeDefinition;
                    // Only definitions with relatedId 0 become tiers, and a child with no server
                    // record for its subId is skipped too. def is not null-checked, so every child
                    // must be an ActivityPilePrizeDefinition.
                    if (def.relatedId == 0)
                    {
                        ActivityPilePrizeItemInfo info = new ActivityPilePrizeItemInfo();
                        info.activityInfo = activityInfo;
                        info.activityDef = def;
                        info.pInfo = _list.Find((p) => p.subId == info.activityDef.subId);

                        if (info.pInfo != null)
                        {
                            list.Add(info);
                            if (info.pInfo.IsStepComplete == false)
                            {
                                if (lockIndex == -1)
                                {
                                    // Records only the first incomplete tier. With steps complete,
                                    // complete, incomplete, incomplete, lockIndex becomes 2.
                                    lockIndex = list.IndexOf(info);
                                }
                            }
                        }
                    }
                }
                SetStepShow();
            }

            if (lockIndex != -1)
            {
                ShowIndex(lockIndex);
            }
            else
            {
                // When all tiers are complete or none were found, the last tier opens. An empty
                // list gives -1 here, and ShowIndex clamps the index to 0 without initialising the
                // item.
                lockIndex = list.Count - 1;
                ShowIndex(lockIndex);

            }


        }

        private void SetStepShow()
        {
            if (activityInfo != null && activityInfo.definition != null && activityInfo.definition.childList != null && activityInfo.definition.childList.Count > 0)
            {
                ActivityPilePrizeDefinition def = activityInfo.definition.childList[0] as ActivityPilePrizeDefinition;
                // Progress is appended only for round-type activities with a positive additional
                // value, judged from the first child definition alone.
                if (def != null && def.isRound && def.additional > 0)
                {
                    // Progress is the smallest getTimes across all server records. With no
                    // records, minStep stays int.MaxValue and nothing is appended.
                    int minStep = int.MaxValue;
                    List<PilePrizeInfo> _list = Dalnoro.App.Activity.ActivityManager.activityPilePrizeHandler.GetListById(activityInfo);
                    for (int i = 0; i < _list.Count; i++)
                    {
                        if (_list[i].getTimes < minStep)
                        {
                            minStep = _list[i].getTimes;
                        }
                    }

                    int[] limits = def.GetLimit();
                    // Needs a second limit value of 1, and the count is clamped to the limit.
                    // getTimes 3 and 6 with limit 4 show "(3/4)"; all records at 6 show "(4/4)".
                    if (minStep < int.MaxValue && limits.Length >= 2 && limits[1] == 1)
                    {
                        if (_desLabel != null)
                        {
                            //显示进度
                            if (minStep > limits[0])
                            {
                                minStep = limits[0];
                            }
                            _desLabel.text = activityInfo.definition.des + string.Format("({0}/{1})", minStep, limits[0]);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Runs once from RefreshTime and then every second: it hides the end label and writes the
        /// activity's time description from ActivityManager.
        /// </summary>
        private void SecondsInvoke()
        {
            if (_endLabel != null)
            {
                _endLabel.gameObject.SetActive(false);
            }
            string _time = string.Empty;
            ActivityManager.GetActivityTimeDes(out _time,activityInfo,true);
            _timeLabel.text = _time;
        }

        public override void OnDestory()
        {
           
        }

        /// <summary>
        /// Removes the tick added in RefreshTime and the click handlers added in OnEnable. The tick
        /// is only added again by the next Init.
        /// </summary>
        public override void OnDisable()
        {
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(_leftButton).onClick -= OnLeftButtonClick;
            UIEventListener.Get(_rightButton).onClick -= OnRightButtonClick;
            UIEventListener.Get(_helpButton).onClick -= OnHelpButtonClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_leftButton).onClick += OnLeftButtonClick;
            UIEventListener.Get(_rightButton).onClick += OnRightButtonClick;
            UIEventListener.Get(_helpButton).onClick += OnHelpButtonClick;
        }

        private void OnHelpButtonClick(UnityEngine.GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("heroCollect"));
        }

        private void OnRightButtonClick(UnityEngine.GameObject go)
        {
            ShowIndex(_currentIndex + 1);
        }

        private void OnLeftButtonClick(UnityEngine.GameObject go)
        {
            ShowIndex( _currentIndex - 1);
        }

        /// <summary>
        /// Clamps the requested index to 0..lockIndex, so lockIndex 2 and a request for 3 shows
        /// tier 2. It then greys out the end buttons and disables their colliders.
        /// </summary>
        private void ShowIndex(int index)
        {
            _currentIndex = index;
            if (_currentIndex < 0)
            {
                _currentIndex = 0;
            }
            else if (_currentIndex > lockIndex && lockIndex != -1)
            {
                _currentIndex = lockIndex;
            }
            if (list.Count > 0)
            {
                _item.Init(list[_currentIndex], _currentIndex);
            }
            if (_currentIndex == 0)
            {
                _leftButton.GetComponent<UnityEngine.BoxCollider>().enabled = false;
                _leftButton.GetComponent<UIWidget>().SetGray(true);
            }
            else
            {
                _leftButton.GetComponent<UnityEngine.BoxCollider>().enabled = true;
                _leftButton.GetComponent<UIWidget>().SetGray(false);
            }
            // The right button is also off when lockIndex is 0 or -1, since no further tier is
            // reachable.
            if (_currentIndex == lockIndex || lockIndex <= 0)
            {
                _rightButton.GetComponent<UnityEngine.BoxCollider>().enabled = false;
                _rightButton.GetComponent<UIWidget>().SetGray(true);
            }
            else
            {
                _rightButton.GetComponent<UnityEngine.BoxCollider>().enabled = true;
                _rightButton.GetComponent<UIWidget>().SetGray(false);
            }

        }

        public override void Start()
        {
            
        }
        
    }
}
