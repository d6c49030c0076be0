/*
 * Displays one tier of a pile-prize activity as a marker with its step target and one of three
 * state objects: claimed, claimable or not yet claimable. Init stores the tier info and refreshes,
 * and the owning panel also calls RefreshUI after award and progress events. A click sends an
 * award request only when the activity is open, the tier is not yet claimed and the server record
 * allows claiming; otherwise it opens a preview of the tier's rewards.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityPilePrizeSolitaryItem : IGameHotFixItemInterface
    {
        UILabel _stepLabel;
        ActivityPilePrizeItemInfo _info;

        UnityEngine.GameObject _isGeted;
        UnityEngine.GameObject _isCanGet;
        UnityEngine.GameObject _isCannotGet;

        public override void Awake()
        {
            _stepLabel = transform.Find("StepLabel").GetComponent<UILabel>();
            _isGeted = transform.Find("IsGeted").gameObject;
            _isCanGet = transform.Find("IsCanGet").gameObject;
            _isCannotGet = transform.Find("IsCannotGet").gameObject;
        }

        public void Init(ActivityPilePrizeItemInfo info)
        {
            _info = info;
            RefreshUI();
        }

        //刷新UI
        public void RefreshUI()
        {
            if (_info != null)
            {
                //是否 全额领取
                bool _isGetAward = IsGetAward();
                RefreshStep(_isGetAward);
            }
        }

        void RefreshStep(bool isGet)
        {
            long _step = 0;
            long _stepMax = 0;
            Dalnoro.App.Activity.ActivityManager.activityPilePrizeHandler.GetActivityStep(_info.pInfo, ref _step, ref _stepMax);
            // The label shows the tier's target (stepMax), not the current step.
            _stepLabel.text = _stepMax.ToString();

            // Exactly one of the three state objects is active after each refresh, and the claimed
            // state takes priority over the server's CanGetAward flag.
            if (isGet)
            {
                _isGeted.SetActive(true);
                _isCanGet.SetActive(false);
                _isCannotGet.SetActive(false);
            }
            else
            {
                if (!_info.pInfo.CanGetAward)
                {
                    _isCannotGet.SetActive(true);
                    _isGeted.SetActive(false);
                    _isCanGet.SetActive(false);
                }
                else
                {
                    _isCanGet.SetActive(true);
                    _isGeted.SetActive(false);
                    _isCannotGet.SetActive(false);
                }
            }
        }

        /// <summary>
        /// GetLimit must return at least two values: [0] is a claim-count limit, and [1] == 1 marks
        /// that limit as applying.
        /// </summary>
        bool IsGetAward()
        {
            int[] _limits = _info.activityDef.GetLimit();
            // 领取次数限制
            int _limit = _limits[0];
            bool _type = _limits[1] == 1;

            bool _isGetAward = false;
            int _getTimes = _info.pInfo.getTimes;
            // When the limit applies and is reached, the tier counts as claimed. Otherwise, if
            // additional is non-zero, claims are compared against the number of rounds reached.
            if (_type && _getTimes >= _limit)
            {
                _isGetAward = true;
            }
            else if (_info.activityDef.additional != 0)
            {
                // 根据累充档次、领奖次数计算是否显示"已领取"
                long _currentStep = (_info.pInfo.CurrentStep / _info.activityDef.additional) + 1;
                // _currentStep is CurrentStep divided by additional, truncated, plus one.
                // CurrentStep 250 with additional 100 gives 3, so getTimes 3 or more counts as
                // claimed. With additional 0 and no applying limit reached, the result stays
                // false.
                if (_getTimes >= _currentStep)
                {
                    _isGetAward = true;
                }
                else
                {
                    _isGetAward = false;
                }
            }

            return _isGetAward;
        }

        //点击
        private void OnItemClick(GameObject go)
        {
            bool hasGetAward = IsGetAward();
            // The reward preview opens instead of a claim in three cases: the activity is not
            // open, the tier is already claimed, or the server record does not allow a claim.
            if (ActivityManager.GetActivityOpenState(_info.activityInfo) != ActivityOpenState.OPEN)
            {
                ShowItem();
                return;
            }

            if (hasGetAward)
            {
                ShowItem();
                return;
            }

            if (!_info.pInfo.CanGetAward)
            {
                ShowItem();
                return;
            }

            // The activity id and tier subId identify the claim. The owning panel refreshes its
            // items on ActivityManager's award event.
            ActivityManager.ReqGetActivityAward(_info.activityInfo.id, _info.pInfo.subId, null, 0);
        }


        private void ShowItem()
        {
            var awardItems = _info.activityDef.getList.list;
            // No preview opens when the tier lists no rewards.
            if (awardItems.Count > 0)
            {
                UIManager.ShowModule("AwardPreviewPanel", GetPreviewInfo(awardItems));
            }
        }

        private Dalnoro.App.Award.AwardPreviewInfo GetPreviewInfo(System.Collections.Generic.List<Dalnoro.Defined.AwardInfoDefinition> list)
        {
            // Both flags are false, so the preview only shows rewards and offers no claim.
            Dalnoro.App.Award.AwardPreviewInfo info = new Dalnoro.App.Award.AwardPreviewInfo()
            {
                hasGetAward = false,                      //是否领取奖励
                canGetAward = false,                       //是否可以领取
                titleText = LangDefined.GetText("活动奖励"),//必填
                desText = _info.activityDef.des,  //必填
                list = list
            };
            return info;
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnItemClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnItemClick;
        }

        public override void Start()
        {
            
        }
        
    }
}
