/*
 * Fills the other-world reward preview from OtherWorldManager. It shows an optional row comparing
 * currCoinYield with coinYield and three award rows: the current yield with its bonus percent, the
 * extra times, and the combined total. Init must run before the award property is read, since that
 * property reports whether Init left the yield row visible. OtherWorldAwardShow wraps one row's
 * labels and icon.
 */
using UnityEngine;
using Dalnoro.App.OtherWorld;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.UI;
using Dalnoro.Hotfix;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    /// <summary>
    /// 异界奖励预览
    /// </summary>
    public class OtherWorldAward : IGameHotFixItemInterface
    {
        private OtherWorldAwardShow _show1;
        private OtherWorldAwardShow _show2;
        private OtherWorldAwardShow _show3;

        private Transform _award;
        private UILabel _awardLabel;
        private UILabel _nextLabel;

        /// <summary>
        /// False when the prefab has no Award node.
        /// </summary>
        public bool award
        {
            get
            {
                if (_award == null)
                {
                    return false;
                }
                return _award.gameObject.activeSelf;
            }
        }

        public override void Awake()
        {
            _show1 = new OtherWorldAwardShow(transform.Find("Award1"));
            _show2 = new OtherWorldAwardShow(transform.Find("Award2"));
            _show3 = new OtherWorldAwardShow(transform.Find("Award3"));

            _award = transform.Find("Award");
            if (_award != null)
            {
                _awardLabel = _award.Find("AwardLabel").GetComponent<UILabel>();
                _nextLabel = _awardLabel.transform.Find("NextLabel").GetComponent<UILabel>();
            }
        }

        public void Init()
        {
            if (_award != null)
            {
                // The row is hidden when currCoinYield equals coinYield and otherwise shows both
                // values.
                if (OtherWorldManager.currCoinYield == OtherWorldManager.coinYield)
                {
                    _award.gameObject.SetActive(false);
                }
                else
                {
                    _award.gameObject.SetActive(true);
                    _awardLabel.text = string.Format(LangDefined.GetText("异界晶石产出:{0}"), OtherWorldManager.currCoinYield);
                    _nextLabel.text = string.Format(LangDefined.GetText("{0}"), OtherWorldManager.coinYield);
                }
            }

            // Clamps the used times to otherWorldActionTimes so the bonus cannot exceed its cap.
            int times = (int)OtherWorldManager.lastUsedTimes;//min(lastUsedTimes, otherWorldActionTimes)
            if (times > (long)HotProjectDefined.otherWorldActionTimes)
            {
                times = (int)HotProjectDefined.otherWorldActionTimes;
            }

            // Bonus fraction: 3 times at a percentage of 0.05 gives 0.15, shown as "+15%".
            float point = times * HotProjectDefined.otherWorldactionPointsPercentage;//lastUsedTimes*otherWorldactionPointsPercentage
            string pointStr = string.Format("+{0}%", (point * 100).ToString("0.#"));

            _show1.Init(OtherWorldManager.currCoinYield.ToString(), pointStr, HotProjectDefined.otherWorldItemId);
            _show2.Init(string.Empty, OtherWorldManager.exTimes.ToString(), 0);
            // Total row: the yield is scaled by 1 + bonus and truncated, so 1000 at 0.15 gives
            // 1150. The times shown are exTimes plus otherWorldActionTimes.
            _show3.Init(((long)(OtherWorldManager.currCoinYield * (point + 1))).ToString(), (OtherWorldManager.exTimes + HotProjectDefined.otherWorldActionTimes).ToString(), HotProjectDefined.otherWorldItemId);
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {

        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {

        }
    }

    public class OtherWorldAwardShow
    {
        public Transform tf;

        private UILabel _awardLabel;
        private UILabel _exLabel;
        private ItemIconLoad _icon;

        public OtherWorldAwardShow(Transform tf)
        {
            this.tf = tf;

            // Rows without an AwardLabel child get no icon, and Init then sets only the extra
            // label for them.
            if (tf.Find("AwardLabel") != null)
            {
                _awardLabel = tf.Find("AwardLabel").GetComponent<UILabel>();
                _icon = _awardLabel.transform.Find("Icon").AddComponent<ItemIconLoad>();
            }

            _exLabel = tf.Find("ExLabel").GetComponent<UILabel>();
        }

        public void Init(string str1, string str2, uint itemId)
        {
            if (_awardLabel != null)
            {
                _awardLabel.text = str1;
                _icon.Init(itemId);
            }

            _exLabel.text = str2;
        }
    }
}
