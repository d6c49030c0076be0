/*
 * Drives one reward slot on the pile-prize board. It shows the first entry of the prize's reward
 * list in a CommonIcon, shows the Effect child when the prize can be claimed, and on click either
 * requests the award or shows the prize description as a float tip. Init must run before any click
 * or refresh, because both read prizeInfo and _activityInfo. The claimability rule appears twice,
 * in RefreshUI for display and in OnItemClick for the action, so the two must stay in step. While
 * the slot is enabled, every pushed activity change re-runs RefreshUI.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityTediousPileAward : IGameHotFixItemInterface
    {
        /// <summary>
        /// Created on the first Init and kept for later Inits, so a reused slot does not get a
        /// second CommonIcon.
        /// </summary>
        private CommonIcon _icon;
        public PilePrizeInfo prizeInfo;
        private GameObject _effect;

        private ActivityInfo _activityInfo;

        public override void Awake()
        {
            _effect = transform.Find("Effect").gameObject;
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Removes the handlers OnEnable added, so a disabled slot neither refreshes nor reacts
            // to clicks, and unregisters this object from TipsManager.
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            UIEventListener.Get(gameObject).onClick -= OnItemClick;
            TipsManager.UnRegister(gameObject);
        }

        public override void OnEnable()
        {
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            UIEventListener.Get(gameObject).onClick += OnItemClick;
        }
        /// <summary>
        /// Refreshes for every pushed change; the activity id in arg1 is not checked.
        /// </summary>
        private void OnServicePushActivityChange(uint arg1, bool arg2)
        {
            RefreshUI();
        }

        private void OnItemClick(GameObject go)
        {
            // GetLimit gives a pair: [0] is the claim count limit and [1] == 1 switches that limit
            // on. With {1,1} and getTimes 1 the prize is used up and the click does nothing; with
            // {1,0} it stays claimable however often it was claimed.
            int[] limit = prizeInfo.Definition.GetLimit();
            int times = limit[0];
            bool ishave = limit[1] == 1;
            int daylimit = prizeInfo.getTimes;

            if (!ishave || daylimit < times)
            {
                if (prizeInfo.IsStepComplete)
                {
                    // para2 lists comma-separated ids that must each have a non-zero count in
                    // getAwardDict before the claim is sent. For example, para2 "3,5" with
                    // getAwardDict {3:1} fails on 5, so the description is shown instead.
                    uint[] temp = prizeInfo.Definition.para2.ToUintArray(',');

                    if (temp != null)
                    {
                        for (int i = 0; i < temp.Length; i++)
                        {
                            int count = 0;
                            // TryGetValue leaves count at 0 for an id that is not in the
                            // dictionary, so a missing id blocks the claim just as a zero count
                            // does.
                            _activityInfo.getAwardDict.TryGetValue(temp[i], out count);
                            if (count == 0)
                            {
                                UIManager.ShowFloatTips(prizeInfo.Definition.des, 1f);
                                return;
                            }
                        }
                    }


                    ActivityManager.ReqGetActivityAward(prizeInfo.Definition.id, prizeInfo.Definition.subId, null,
                        0);
                }
                else
                {
                    UIManager.ShowFloatTips(prizeInfo.Definition.des,1f);
                }
            }
        }

        public override void Start()
        {

        }

        public void Init(PilePrizeInfo pInfo, ActivityInfo info)
        {
            prizeInfo = pInfo;
            _activityInfo = info;
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(gameObject);
            }
            ActivityItemList currentList = prizeInfo.Definition.getList;
            // Only the first reward entry is shown. An empty list leaves the icon as it was.
            if (currentList.list.Count > 0)
            {
                AwardInfoDefinition getList = currentList.list[0];
                UIUtil.UpdateIconShow(_icon, getList.id, getList.type, getList.count, false, gameObject,
                    TipsTriggerType.OnClick);
            }
            RefreshUI();
        }

        /// <summary>
        /// Clears the selected look first so a reused slot does not keep it from an earlier prize.
        /// A used-up prize is then marked selected with no effect. Otherwise the effect shows only
        /// when the step is complete and every para2 id has a non-zero count, matching OnItemClick.
        /// </summary>
        private void RefreshUI()
        {
            int[] limit = prizeInfo.Definition.GetLimit();
            int times = limit[0];
            bool ishave = limit[1] == 1;
            int daylimit = prizeInfo.getTimes;

            if (_icon != null)
            {
                _icon.isSelect = false;
            }
            if (ishave && daylimit >= times)
            {
                _effect.SetActive(false);
                if (_icon != null)
                {
                    _icon.isSelect = true;
                }
            }
            else
            {
                if (prizeInfo.IsStepComplete)
                {
                    uint[] temp = prizeInfo.Definition.para2.ToUintArray(',');
                    bool iscomplete = true;
                    if (temp != null)
                    {
                        for (int i = 0; i < temp.Length; i++)
                        {
                            int count = 0;
                            _activityInfo.getAwardDict.TryGetValue(temp[i], out count);
                            if (count == 0)
                            {
                                iscomplete = false;
                                break;
                            }
                        }
                    }
                    _effect.SetActive(iscomplete);
                }
                else
                {
                    _effect.SetActive(false);
                }
            }
        }
    }
}
