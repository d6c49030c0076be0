/*
 * Shows one tier of a pay-prize activity inside a looping scroll list: the required payment, a
 * description, a row of award icons and a claim button. Init takes the tier's
 * ActivityPayPrizeItemInfo from the loop entry's extended dictionary under the key "info".
 * RefreshUI then builds or reuses the icons and calls Refresh, which marks the icons and sets the
 * button from the claimed state and the auto-prize setting. OnEnable subscribes to four
 * ActivityManager events and the button click, and OnDisable removes them again. Each event
 * handler re-runs Refresh only when the event concerns this tier or its activity.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityPayPrizeStandItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// 信息
        /// </summary>
        ActivityPayPrizeItemInfo _info;

        private UILabel _desLabel;

        private UILabel _stepLabel;      
        private UIScrollView _scrollView;

        /// <summary>
        /// 物品节点
        /// </summary>
        private UIGrid _iconGrid;
        //自动领取/领取按钮
        private UISprite _getButton;
        //list
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();

        public override void Awake()
        {
            UnityEngine.Transform trans = gameObject.transform;
            _stepLabel = trans.Find("StepLabel").GetComponent<UILabel>();
            _getButton = trans.Find("GetAwardBtn").GetComponent<UISprite>();

            _scrollView = trans.Find("ScrollView").GetComponent<UIScrollView>();
            _iconGrid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
            
            _desLabel = trans.Find("DesLabel").GetComponent<UILabel>();

            // The nested scroll view has its own UIPanel, so its order is adjusted here with the
            // value 2 to fit it into the item's draw order.
            UIUtil.UpdatePanelOrder(_scrollView.GetComponent<UIPanel>(), 2);
        }

        public override void Init(object obj)
        {
            // Clear first so that a recycled item given an object without a usable "info" entry
            // does not keep the previous tier; the event handlers and RefreshUI test _info for
            // null.
            _info = null;

            HotfixCurrencyLoopBaseInfo baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            object infoObj;
            if (baseInfo != null && baseInfo.hotfixExtendedDict != null && baseInfo.hotfixExtendedDict.TryGetValue("info", out infoObj))
            {
                _info = infoObj as ActivityPayPrizeItemInfo;
            }
        }

        /// <summary>
        /// 领取奖励成功
        /// </summary>
        /// <param name="id"></param>
        /// <param name="subId"></param>
        /// <param name="type"></param>
        private void OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            // Matches on activity id, activity type and this tier's subId, so claiming one tier
            // refreshes only that row and not the other tiers of the same activity.
            if (_info != null && id == _info.info.id && type == _info.info.definition.type && subId == _info.def.subId)
            {
                Refresh();
            }
        }

        /// <summary>
        /// 监听活动信息
        /// </summary>
        private void OnGetActivityListInfo()
        {
            if (_info != null)
            {
                Refresh();
            }
        }

        /// <summary>
        /// 监听加入活动事件
        /// </summary>
        /// <param name="id"></param>
        /// <param name="step"></param>
        /// <param name="type"></param>
        /// <param name="param"></param>
        private void OnJoinActivityEvent(uint id, uint step, string type, int? param)
        {
            if (_info != null && id == _info.info.id && type == _info.info.definition.type)
            {
                Refresh();
            }
        }

        private void OnServicePushActivityChange(uint id, bool flag)
        {
            // Only the activity id is compared, so a push for this activity refreshes every tier
            // row of it.
            if (_info != null && id == _info.info.id)
            {
                Refresh();
            }
        }


        private void Refresh()
        {
            long step = _info.info.step;
            bool isGet = false;
            // The tier becomes claimable once the accumulated step reaches payNum. For example,
            // step 300 with payNum 300 sets isGet, and step 299 does not.
            if (step >= _info.def.payNum)
            {
                isGet = true;
            }            
            // payNum is multiplied by 100 before formatting, the same scaling the panel applies to
            // the activity's step. For example, payNum 30 passes 3000 to GetPriceByNum.
            _stepLabel.text = HotPayDefined.GetPriceByNum((int)_info.def.payNum * 100, true);
            List<CommonIcon> iconList = _iconList.GetList();
            // A claimed tier shows every icon as selected and hides the button. Otherwise the
            // icons are unselected, auto-prize tiers hide the button, and manual tiers show it
            // grayed until isGet is true.
            if (ActivityManager.IsGetAwardOver(_info.info, _info.def) == true)
            {
                for (int i = 0; i < iconList.Count; i++)
                {
                    iconList[i].isSelect = true;
                }

                _getButton.gameObject.SetActive(false);
            }
            else
            {
                for (int i = 0; i < iconList.Count; i++)
                {
                    iconList[i].isSelect = false;
                }

                if (_info.def.isAutoPrize == false)
                {
                    _getButton.gameObject.SetActive(true);
                    if (isGet == true)
                    {
                        _getButton.SetGray(false);
                    }
                    else
                    {
                        _getButton.SetGray(true);
                    }
                }
                else
                {
                    _getButton.gameObject.SetActive(false);
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // OnDisable undoes each subscription made in OnEnable, so a pooled item that is
            // enabled again does not receive every event twice.
            UIEventListener.Get(_getButton.gameObject).onClick -= OnGetClick;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            _iconList.OnDisable();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_getButton.gameObject).onClick += OnGetClick;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
        }

        /// <summary>
        /// 点击领取按钮事件
        /// </summary>
        /// <param name="go"></param>
        private void OnGetClick(GameObject go)
        {
            //充值数量不满足.点击提示
            if (_info != null && _info.info.step < _info.def.payNum)
            {
                Dalnoro.App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("未到达指定充值金额"), 1);
            }
            else
            {
                ActivityManager.ReqGetActivityAward(_info.info.id, _info.def.subId);
            }
            
        }

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {

        }

        public override void RefreshUI()
        {
            if (_info != null)
            {
                _desLabel.text = _info.def.des;
               

                List<AwardInfoDefinition> itemList = _info.def.award.list;

                // Icons are reused by index, so an item recycled for a different tier keeps its
                // icon objects and only their content changes.
                for (int i = 0; i < itemList.Count; i++)
                {
                    CommonIcon icon = null;
                    if (i < _iconList.Count)
                    {
                        icon = _iconList[i];
                        icon.gameObject.SetActive(true);
                    }
                    else
                    {
                        // New icons come from the shared icon pool and are parented under the
                        // grid, then kept in _iconList for later refreshes.
                        icon = GameObjectPoolManager.iconCache.AddComponent(_iconGrid.gameObject);
                        _iconList.Add(icon);
                    }
                    // The drag component lets a drag that starts on an icon scroll the inner
                    // scroll view.
                    icon.AddComponent<UIDragScrollView>();
                    icon.SetSize(80, 80);
                    UIUtil.UpdateIconShow(icon, itemList[i].id, itemList[i].type, itemList[i].count, false, icon.gameObject);
                    icon.isTrigger = true;
                }

                // Hides the leftover icons from a tier with more awards. For example, with 5
                // cached icons and 3 awards, indices 3 and 4 are deactivated.
                for (int i = itemList.Count; i < _iconList.Count; i++)
                {
                    _iconList[i].gameObject.SetActive(false);
                }

                // repositionNow makes the grid lay out on its next update, and ResetPosition
                // returns the inner view to its start for the new content.
                _iconGrid.repositionNow = true;
                _scrollView.ResetPosition();

                // Refresh runs after the icons exist, so it can set isSelect on the current icon
                // set.
                Refresh();
            }
        }

        public override void Start()
        {

        }
    }
}
