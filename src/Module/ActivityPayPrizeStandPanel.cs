/*
 * Lists the pay-prize tiers of one activity in a looping vertical scroll view and shows the
 * activity's accumulated step as a price. Awake builds the scroll view from a mounted item prefab,
 * taking the cell size from the scene grid. Init accepts only an ActivityInfo of type "payPrize".
 * It wraps each child definition in an ActivityPayPrizeItemInfo stored under "info", the key the
 * item reads, and puts unclaimed visible tiers before claimed ones. Enable and disable hook the
 * help button and two ActivityManager events, both of which lead to RefreshTime.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityPayPrizeStandPanel : IGameHotFixPanelInterface
    {
        private UILabel _stepLabel;//货币数量

        HotfixCurrencyLoopScrollView _sv;
        ActivityInfo _info;

        private GameObject _helpButton;

        PrefabMount _prefabMount = null;

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<Dalnoro.Mount.PrefabMount>();
            GameObject itemPrefab = _prefabMount.GetGameObject("ActivityPayPrizeStandItem");
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            UIGrid grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            // The cell width and height are read from the grid in the prefab, so the layout
            // follows whatever the scene's grid is set to.
            _sv.ConfigScrollView(itemPrefab, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0, 1);
            _sv.isImmediately = true;
            _sv.immediatelyNum = 6;

            _stepLabel = transform.Find("StepLabel").GetComponent<UILabel>();

            _helpButton = transform.Find("HelpButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _info = obj as ActivityInfo;
            // Any other object or activity type leaves the panel and its list unchanged.
            if (_info != null && _info.definition.type == "payPrize")
            {
                RefreshStep();
                List<HotfixCurrencyLoopBaseInfo> resList = new List<HotfixCurrencyLoopBaseInfo>();
                List<HotfixCurrencyLoopBaseInfo> getList = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < _info.definition.childList.Count; i++)
                {
                    ActivityPayPrizeDefinition def = _info.definition.childList[i] as ActivityPayPrizeDefinition;
                    ActivityPayPrizeItemInfo itemInfo = new ActivityPayPrizeItemInfo();
                    itemInfo.Init(_info, def);
                    HotfixCurrencyLoopBaseInfo hlbInfo = new HotfixCurrencyLoopBaseInfo();
                    hlbInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    hlbInfo.hotfixExtendedDict["info"] = itemInfo;
                    // Claimed tiers are always shown. They are collected separately so they can be
                    // placed after the unclaimed ones.
                    if (ActivityManager.IsGetAwardOver(itemInfo.info, itemInfo.def) == true)
                    {
                        getList.Add(hlbInfo);
                    }
                    else
                    {
                        //未达成的情况下。只有达到指定的步骤次数才显示
                        string showNum;
                        // An unclaimed tier with a showNum value appears only once the activity
                        // step has reached that value. For example, with showNum "500", step 300
                        // hides it and step 500 shows it. Tiers without showNum are always listed.
                        if (def.passHotData.TryGetValue("showNum", out showNum))
                        {
                            int nowNum = showNum.ToInt32();
                            if (nowNum <= _info.step)
                            {
                                resList.Add(hlbInfo);
                            }
                        }
                        else
                        {
                            resList.Add(hlbInfo);
                        }
                    }
                }
                // Claimed tiers go to the end of the list, and each group keeps the order of
                // childList.
                resList.AddRange(getList);

                _sv.Init(resList);
            }
        }

        /// <summary>
        /// 刷新活动当前步数
        /// </summary>
        private void RefreshStep()
        {
            // Uses the same ×100 scaling as the item's payNum label, so the total and the tier
            // targets are shown in the same form.
            _stepLabel.text = HotPayDefined.GetPriceByNum((int)_info.step * 100, true);
        }

        #region 各种事件

        /// <summary>
        /// This is the per-second tick callback. OnDisable and OnDestory both remove it from
        /// Qingame.Utils.Tick.
        /// </summary>
        private void SecondsInvoke()
        {
            RefreshTime();
        }

        private void RefreshTime()
        {
            string timeString = string.Empty;
            // Asks ActivityManager for the time description of the current activity.
            ActivityManager.GetActivityTimeDes(out timeString, _info);
        }

        #endregion

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {
            // The removal is repeated here, as in OnDisable, so no tick callback stays registered
            // once the panel is destroyed.
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnPayAmountEvent -= OnPayAmountEvent;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnPayAmountEvent += OnPayAmountEvent;
        }

        /// <summary>
        /// 监听更新通知事件
        /// </summary>
        /// <param name="obj"></param>
        private void OnPayAmountEvent(int obj)
        {
            RefreshTime();
        }

        private void OnServicePushActivityChange(uint arg1, bool arg2)
        {
            RefreshTime();
        }

        private void OnHelpClick(GameObject go)
        {
            // Opens DesPanel with the text definition "ActivitySharkPayPrize" as its content.
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("ActivitySharkPayPrize"));
        }

        public override void Start()
        {

        }
    }
}
