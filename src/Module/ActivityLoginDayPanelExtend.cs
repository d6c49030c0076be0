/*
 * Shows a make-up sign-in button for a login-day activity and handles its click. Init reads the
 * award id from the first child definition and shows the button only while the activity is
 * unfinished, the award limit is not used up and GetDay is ahead of step. OnEnable and OnDisable
 * pair the click handler with the award event, which re-runs Init for this activity. A click
 * re-checks the same state, prices the claim and asks for confirmation before requesting step + 1.
 */
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class ActivityLoginDayPanelExtend : IGameHotFixItemInterface
    {
        private ActivityInfo _info;
        /// <summary>
        /// Set by Init; while it is null the click handler stops and GetAwardDiamondCost returns 0.
        /// </summary>
        private AwardDefinition _awardDef;

        private Transform _expandBtn;

        public override void Awake()
        {
            _expandBtn = transform.Find("ExpandBtn");
        }

        public void Init(ActivityInfo info)
        {
            _info = info;
            if (_expandBtn == null)
            {
                return;
            }
            // Hidden first, so every early return below leaves the button hidden.
            _expandBtn.gameObject.SetActive(false);

            if (_info == null
                || ActivityManager.IsActivityComplete(_info))
            {
                return;
            }
            
            if (_info.definition != null
                && _info.definition.childList != null
                && _info.definition.childList.Count > 0)
            {
                // Only the first child is read; if it is not an ActivityLoginDayDefinition the
                // cast gives null and the button stays hidden.
                ActivityLoginDayDefinition def = _info.definition.childList[0] as ActivityLoginDayDefinition;
                if (def != null
                    && def.passHotData != null
                    && def.passHotData.TryGetValue("awardId", out var awardId))
                {
                    uint awardIdInt = awardId.ToUInt32();
                    _awardDef = AwardDefined.GetInstance().GetAwardDefinition(awardIdInt);
                    if (_awardDef == null)
                    {
                        return;
                    }
                    // A limit of 0 means no cap: with limit 3 and 3 claims the button stays
                    // hidden, while with limit 0 the count never blocks it.
                    if (HotActivityLoginDayHandler.GetAwardTimes(_info.id) >= _awardDef.limit && _awardDef.limit != 0)
                    {
                        return;
                    }

                    // The test is strictly greater: day 5 with step 3 shows the button, day 3 with
                    // step 3 does not.
                    if (HotActivityLoginDayHandler.GetDay(_info) > _info.step)
                    {
                        _expandBtn.gameObject.SetActive(true);
                    }
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (_expandBtn != null)
            {
                UIEventListener.Get(_expandBtn.gameObject).onClick -= OnExpandClick;
            }
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }

        public override void OnEnable()
        {
            if (_expandBtn != null)
            {
                UIEventListener.Get(_expandBtn.gameObject).onClick += OnExpandClick;
            }
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }

        /// <summary>
        /// Other activity ids are ignored; for this one Init re-evaluates the button from scratch.
        /// </summary>
        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            if (_info != null)
            {
                if (id == _info.id)
                {
                    Init(_info);
                }
            }
        }

        public override void Start()
        {
        }

        private void OnExpandClick(GameObject go)
        {
            // Init's checks are repeated because state can change between showing the button and
            // the click; this one also requires the Activity open state.
            if (_info == null
                || ActivityManager.IsActivityComplete(_info))
            {
                return;
            }

            if (ActivityManager.GetActivityOpenState(_info) != ActivityOpenState.Activity)
            {
                return;
            }
      
            if (_awardDef == null)
            {
                return;
            }

            if (HotActivityLoginDayHandler.GetDay(_info) <= _info.step)
            {
                return;
            }

            uint times = HotActivityLoginDayHandler.GetAwardTimes(_info.id);
            if (times >= _awardDef.limit && _awardDef.limit != 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已经达到兑换最大值"));
                return;
            }

            // A cost of 0 covers both a free claim and an award with no matching cost entry.
            int cost = GetAwardDiamondCost(times);
        
            if (cost == 0)
            {
                string confirmText = LangDefined.GetText("是否补签?");
                UIManager.ShowAlert("DefaultConfirmAlertPanel", confirmText,
                    (object o) =>
                    {
                        ActivityManager.ReqGetActivityAward(_info.id, (uint)_info.step + 1, "sign", 0);
                    }, null);
            }
            else
            {
                // If VerifyBlueDiamond returns false, this method shows no confirm alert.
                if (CostManager.VerifyBlueDiamond((uint)cost))
                {
                    string confirmText = string.Format(LangDefined.GetText("是否消耗{0}{1},来补签?"),cost,ItemFixedName.BlueDiamond);
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", confirmText,
                        (object o) =>
                        {
                            // Both branches send the same request for step + 1; the price only
                            // changes the confirmation text.
                            ActivityManager.ReqGetActivityAward(_info.id, (uint)_info.step + 1, "sign", 0);
                        }, null);
                }
            }
        }

        /// <summary>
        /// Without a costName known to DiamondCostDefined, returns the count of the first cost
        /// entry of type 3, or of type 5 with id 2, else 0. Otherwise the price is tiered by claim
        /// number: times 2 gives GetCost(costName, 3).
        /// </summary>
        private int GetAwardDiamondCost(uint times)
        {
            if (_awardDef == null || _info == null)
            {
                return 0;
            }

            if (_awardDef != null)
            {
                if (string.IsNullOrEmpty(_awardDef.costName)
                    || !DiamondCostDefined.GetInstance().HasField(_awardDef.costName))
                {
                    for (int j = 0; j < _awardDef.cost.Count; j++)
                    {
                        if (_awardDef.cost[j].type == 3)
                        {
                            return _awardDef.cost[j].count;
                        }
                        else if (_awardDef.cost[j].type == 5 && _awardDef.cost[j].id == 2u)
                        {
                            return _awardDef.cost[j].count;
                        }
                    }
                }
                else
                {
                    return (int)DiamondCostDefined.GetInstance().GetCost(_awardDef.costName, (int)times + 1);
                }
            }

            return 0;
        }
    }
}
