/*
 * Shows one tour offer row: name, duration, icon, and a buy button with its cost. The button is
 * hidden when the tour info reports a non-zero tour time, and greyed once the purchase count
 * reaches the limit. Init can run again on the same row; the icon loaders are attached only on the
 * first call. Clicking buy re-checks visibility, buy window, limit and item count before opening
 * the buy panel. The look button opens the offer's reward list.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class ActivityTourItem : IGameHotFixItemInterface
    {
        private IconLoad _icon;

        private UILabel _timeLabel;

        private GameObject _lookButton;

        private UIGrid _grid;

        private UILabel _nameLabel;

        private UIWidget _buyButton;


        private ItemIconLoad _costIcon;
        private UILabel _priceLabel;

        private ActivityTourDefinition _def;

        private ActivityInfo _activityInfo;


        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _lookButton = transform.Find("LookButton").gameObject;
            _grid = transform.Find("Grid").GetComponent<UIGrid>();
            _timeLabel = _grid.transform.Find("TimeLabel").GetComponent<UILabel>();

            _buyButton = _grid.transform.Find("BuyButton").GetComponent<UIWidget>();
            _priceLabel = _buyButton.transform.Find("PriceLabel").GetComponent<UILabel>();
        }

        public void Init(ActivityInfo activityInfo, ActivityTourDefinition def)
        {
            _def = def;
            _activityInfo = activityInfo;
            // Both loaders are added together, so _costIcon is set whenever _icon is.
            if (_icon == null)
            {
                _icon = transform.Find("Icon").AddComponent<IconLoad>();
                _costIcon = _buyButton.transform.Find("Icon").AddComponent<ItemIconLoad>();
            }
            _nameLabel.text = _def.name;
            _timeLabel.text = string.Format(LangDefined.GetText("游月时间:{0}"), Format(_def.time));

            _icon.Init("Icon/Activity",_def.icon);

            ActivityTourInfo info = HotfixActivityManager.activityTourHandler.GetActivityTourInfo(_activityInfo);
            uint time;
            // A non-zero tour time hides the buy button. Only a zero time shows the button with
            // its price and cost icon.
            info.GetTourTime(out time);
            if (time !=0)
            {
                _buyButton.gameObject.SetActive(false);
            }
            else
            {
                _buyButton.gameObject.SetActive(true);
                // A purchase count below allLimit leaves the button normal. At or above it, the
                // button turns grey but still receives clicks, which OnBuyClick then refuses.
                if (info.times < _def.allLimit)
                {
                    _buyButton.SetGray(false);
                }
                else
                {
                    _buyButton.SetGray(true);
                }
                _costIcon.Init(_def.costItemId);
                _priceLabel.text = TextUtil.ShowCostNum(_def.costItemNum);
            }

            // Repositions after the button is shown or hidden, so the grid closes or opens the
            // gap.
            _grid.Reposition();
        }

        /// <summary>
        /// Splits seconds into hours, minutes and seconds, and picks a template that drops trailing
        /// zero parts. For example, 3725 gives 1, 2, 5 with all three parts; 3660 gives hours and
        /// minutes; 3600 gives hours only; 125 gives 2 minutes 5 seconds; 0 gives the minutes
        /// template with 0. With non-zero hours and seconds, a zero minute is still shown, so 3605
        /// gives 1, 0, 5.
        /// </summary>
        public static string Format(uint seconds)
        {
            uint hour = seconds / 3600;
            seconds %= 3600;
            uint minutue = seconds / 60;
            seconds %= 60;

            if (hour > 0)
            {
                if (seconds > 0)
                {
                    return string.Format(LangDefined.GetText("{0}小时{1}分{2}秒"),hour,minutue,seconds);
                }
                else if (minutue > 0)
                {
                    return string.Format(LangDefined.GetText("{0}小时{1}分"), hour, minutue);
                }
                else
                {
                    return string.Format(LangDefined.GetText("{0}小时"), hour);
                }
            }
            else
            {
                if (seconds > 0)
                {
                    return string.Format(LangDefined.GetText("{0}分{1}秒"), minutue, seconds);
                }
                else
                {
                    return string.Format(LangDefined.GetText("{0}分"), minutue);
                }
            }
        }

        public override void OnDestory()
        {
        }


        public override void OnDisable()
        {
            UIEventListener.Get(_lookButton).onClick -= OnLookClick;
            UIEventListener.Get(_buyButton.gameObject).onClick -= OnBuyClick;
        }

        /// <summary>
        /// Checks run in order: activity shown, buy window open, purchase count under allLimit,
        /// enough cost items. The first check that fails shows a float tip and stops.
        /// </summary>
        private void OnBuyClick(GameObject go)
        {
            if (ActivityManager.IsShowActivity(_activityInfo) == ActivityShowState.Show)
            {
                ActivityTourInfo info = HotfixActivityManager.activityTourHandler.GetActivityTourInfo(_activityInfo);


                if (HotfixActivityManager.activityTourHandler.IsBuyTime(_activityInfo, _def) == false)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("活动参与时间已结束"),1f);
                    return;
                }

                if (info.times < _def.allLimit)
                {

                    if (ItemManager.GetItemCount(_def.costItemId) >= _def.costItemNum)
                    {
                        // Opens the buy panel with the activity and this offer's definition only
                        // when every check has passed.
                        UIManager.ShowModule(HotfixUIModuleName.ActivityTourBuyPanel, _activityInfo, _def);
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("消耗不足,无法购买"), 1f);
                    }
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("今日购买已达上限"),1f);
                }
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动参与时间已结束"), 1f);
            }
        }

        private void OnLookClick(GameObject go)
        {
            // Passes the offer's reward list straight to the award panel.
            UIManager.ShowModule(HotfixUIModuleName.ActivityAwardPanel, _def.getAwards.list);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_lookButton).onClick += OnLookClick;
            UIEventListener.Get(_buyButton.gameObject).onClick += OnBuyClick;
        }

        public override void Start()
        {
        }
    }
}
