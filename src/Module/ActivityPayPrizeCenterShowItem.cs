/*
 * Shows one pay-prize tier row: the target amount, the player's progress toward it, the tier's
 * award icons, and a receive button or a go-to button. Init stores the item info, and RefreshUI
 * rebuilds the icons and then calls Refresh, which sets the progress text and picks the buttons.
 * While enabled, the row listens to clicks and to ActivityManager award, join, list and push
 * events. Each matching event reruns Refresh rather than RefreshUI, so icons are rebuilt only on
 * Init.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;
using Dalnoro.Utils;
using UnityEngine;
using Dalnoro.App.Activity;

namespace Dalnoro.Module
{
    public class ActivityPayPrizeCenterShowItem : IGameHotFixListItemInterface
    {
        private UILabel _targetCostLabel;          //目标充值数量文本
        /// <summary>
        /// Pooled icons reused across refreshes; entries past the current award count are hidden,
        /// not removed.
        /// </summary>
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null); //奖励图标预制
        private GameObject _receiveBtn;            //领取按钮
        public GameObject goBtn;              //前往按钮
        private UIScrollView _scrollView;
        private UIGrid _iconGrid;

        public ActivityPayPrizeItemInfo Info;

        public override void Awake()
        {
            goBtn = transform.Find("GoButton").gameObject;
            _targetCostLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _receiveBtn = transform.Find("GetAwardBtn").gameObject;
            _scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _iconGrid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
            _scrollView.GetComponent<UIPanel>().UpdatePanelOrder(6);
        }

        public override void Init(object data)
        {
            base.Init(data);
            // The list passes data as object; it is cast with as and forwarded to the typed Init,
            // which stores it and redraws.
            ActivityPayPrizeItemInfo info = data as ActivityPayPrizeItemInfo;
            Init(info);
        }

        public void Init(ActivityPayPrizeItemInfo info)
        {
            Info = info;
            RefreshUI();
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// True once step reaches payNum, so an equal amount already counts: step 100 against
        /// payNum 100 gives true.
        /// </summary>
        private static bool IsStepGreaterTarget(ActivityPayPrizeItemInfo info)
        {
            return info.info.step >= info.def.payNum;
        }

        public override void RefreshUI()
        {
            // Refresh, called at the end of this method, replaces this text with the progress
            // fraction.
            _targetCostLabel.text = Info.def.payNum.ToString() + ItemFixedName.RedDiamond;
            List<AwardInfoDefinition> li = Info.def.award.list;
            for (int i = 0; i < li.Count; i++)
            {
                CommonIcon icon = null;
                // Reuse the pooled icon at this index when there is one, otherwise take a new one
                // from the shared icon cache under the grid.
                if (i < _iconList.Count)
                {
                    icon = _iconList[i];
                    icon.gameObject.SetActive(true);
                }
                else
                {
                    icon = GameObjectPoolManager.iconCache.AddComponent(_iconGrid.gameObject);
                    _iconList.Add(icon);
                }
                // The drag forwarder is added only when missing, so reused icons don't get a
                // second one.
                if (icon.GetComponent<UIDragScrollView>() == null)
                    icon.AddComponent<UIDragScrollView>();
                icon.SetSize(80, 80);
                UIUtil.UpdateIconShow(icon, li[i].id, li[i].type, li[i].count, false, icon.gameObject, TipsTriggerType.NormalPress, 2);
                icon.isTrigger = true;
            }
            // Icons left over from an earlier, longer award list are hidden; with 3 awards and 5
            // cached icons, indices 3 and 4 are turned off.
            for (int i = li.Count; i < _iconList.Count; i++)
            {
                _iconList[i].gameObject.SetActive(false);
            }
            _iconGrid.repositionNow = true;
            _scrollView.ResetPosition();
            Refresh();
        }

        private void Refresh()
        {
            // Progress is capped at the target: payNum 100 with step 150 shows 100/100, and step
            // 60 shows 60/100.
            if (Info.info.step > Info.def.payNum)
            {
                _targetCostLabel.text = Info.def.payNum.ToString() + "/" + Info.def.payNum.ToString();
            }
            else
            {
                _targetCostLabel.text = Info.info.step.ToString() + "/" + Info.def.payNum.ToString();
            }

            string mailIdStr;
            uint mailId = 0;
            // A tier whose passHotData has a nonzero mailId is handled separately; a non-numeric
            // value makes Convert.ToUInt32 throw.
            if (Info.def.passHotData.TryGetValue("mailId", out mailIdStr) && !string.IsNullOrEmpty(mailIdStr))
                mailId = Convert.ToUInt32(mailIdStr);
            if (mailId == 0)
            {
                // Ordinary tiers have three states. An award already taken shows a greyed receive
                // button, a reached target shows a live receive button, and otherwise only the
                // go-to button shows.
                if (ActivityManager.IsGetAwardOver(Info.info, Info.def))
                {
                    goBtn.SetActive(false);
                    _receiveBtn.SetActive(true);
                    _receiveBtn.GetComponent<UISprite>().SetGray(true);
                }
                else
                {
                    if (IsStepGreaterTarget(Info))
                    {
                        goBtn.SetActive(false);
                        _receiveBtn.SetActive(true);
                        _receiveBtn.GetComponent<UISprite>().SetGray(false);
                    }
                    else
                    {
                        goBtn.SetActive(true);
                        _receiveBtn.SetActive(false);
                    }
                }
            }
            else
            {
                // For mailId tiers both buttons are hidden, and each icon's isSelect mirrors
                // whether the award for this definition is over.
                var icons = _iconList.GetList();
                for (int i = 0; i < icons.Count; i++)
                {
                    if (icons[i] != null)
                        icons[i].isSelect = ActivityManager.IsGetAwardOver(Info.def);
                }
                _receiveBtn.SetActive(false);
                goBtn.SetActive(false);
            }
        }

        public override void OnEnable()
        {
            // Every subscription here is undone in OnDisable, so a row that is enabled and
            // disabled repeatedly keeps one handler per event.
            UIEventListener.Get(_receiveBtn).onClick += OnClikcReceive;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            UIEventListener.Get(goBtn).onClick += OnClickGoBtn;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_receiveBtn).onClick -= OnClikcReceive;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            UIEventListener.Get(goBtn).onClick -= OnClickGoBtn;
            _iconList.OnDisable();
        }

        private void OnClikcReceive(GameObject go)
        {
            // The click is refused with a float tip while step is below payNum; otherwise the
            // request goes to ActivityManager with the activity id and the tier subId.
            if (Info.info.step < Info.def.payNum)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未到达指定充值金额"), 1f);
                return;
            }
            ActivityManager.ReqGetActivityAward(Info.info.id, Info.def.subId, null, 0);
        }

        private void OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            // Only award events for this activity, its type and this exact tier trigger a refresh.
            if (id == Info.info.id && type == Info.info.definition.type && subId == Info.def.subId)
                Refresh();
        }

        private void OnGetActivityListInfo()
        {
            Refresh();
        }

        private void OnJoinActivityEvent(uint id, uint step, string type, int? param)
        {
            if (id == Info.info.id && type == Info.info.definition.type)
                Refresh();
        }

        private void OnServicePushActivityChange(uint id, bool flag)
        {
            if (id == Info.info.id)
                Refresh();
        }

        private void OnClickGoBtn(GameObject go)
        {
            string panelIdStr;
            uint panelId = 0;
            // The go-to target is a panel id stored as text under tran in passHotData; a missing,
            // empty or 0 value makes the click do nothing.
            if (Info.def.passHotData.TryGetValue("tran", out panelIdStr) && !string.IsNullOrEmpty(panelIdStr))
                panelId = Convert.ToUInt32(panelIdStr);

            if (panelId != 0)
            {
                Dalnoro.App.Utils.PanelGoToUtil.GoTo(panelId);
            }
        }
    }
}
