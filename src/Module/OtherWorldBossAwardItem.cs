/*
 * Loop-list row for one boss damage milestone. It shows the threshold, the progress of the
 * accumulated damage toward it, a reached flag, and the coin reward scaled by
 * OtherWorldManager.profitAddition. Init takes the definition and total damage from the item's
 * extended dictionary, and RefreshUI draws them. ShowGetNum shortens large numbers with localised
 * or K/M units.
 */
using Dalnoro.Hotfix;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class OtherWorldBossAwardItem : IGameHotFixLoopItemInterface
    {
        private ToggleButton _flag;             //  选中标识

        private UILabel _hurtLabel;
        private UILabel _awardLabel;
        private ItemIconLoad _iconLoad;
        private UIProgressBar _bar;
        private UILabel _proLabel;

        private OtherWorldPrizeSubDefinition _def;
        private long _allHurt;

        public override void Awake()
        {
            var tf = gameObject.transform;

            _hurtLabel = tf.Find("HurtLabel").GetComponent<UILabel>();
            _awardLabel = tf.Find("AwardLabel").GetComponent<UILabel>();
            _iconLoad = _awardLabel.transform.Find("Icon").AddComponent<ItemIconLoad>();
            _bar = tf.Find("Bar").GetComponent<UIProgressBar>();
            _proLabel = _bar.transform.Find("ProLabel").GetComponent<UILabel>();
            _flag = tf.Find("Flag").GetComponent<ToggleButton>();
        }

        public override void Init(object obj)
        {
            var info = obj as HotfixCurrencyLoopBaseInfo;

            // Reset first so a reused row with missing data draws nothing instead of the previous
            // entry.
            _def = null;
            _allHurt = 0;

            object baseObj;
            if (info.hotfixExtendedDict != null &&
                info.hotfixExtendedDict.TryGetValue("def", out baseObj))
            {
                _def = baseObj as OtherWorldPrizeSubDefinition;

                // allHurt is read only when def exists, and it must be a boxed long for the cast.
                if (info.hotfixExtendedDict.TryGetValue("allHurt", out baseObj))
                {
                    _allHurt = (long)baseObj;
                }
            }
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

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            // Nothing is drawn until Init has found a definition.
            if (_def == null)
            {
                return;
            }

            // param2 serves as the damage threshold, parsed to long.
            long value = _def.param2.ToLong();
            // A reached milestone shows a full bar and the threshold over itself. Otherwise, e.g.,
            // 30000 of 120000 gives bar 0.25 and "30000/120000".
            if (_allHurt >= value)
            {
                _bar.value = 1;
                _proLabel.text = string.Format("{0}/{1}", ShowGetNum(value), ShowGetNum(value));
                _flag.selected = true;
            }
            else
            {
                _bar.value = (float)_allHurt / value;
                _proLabel.text = string.Format("{0}/{1}", ShowGetNum(_allHurt), ShowGetNum(value));
                _flag.selected = false;
            }

            _iconLoad.Init(HotProjectDefined.otherWorldItemId);
            // Coin reward multiplied by profitAddition and truncated to int.
            _awardLabel.text = string.Format(LangDefined.GetText("+{0}"), ((int)(_def.coin * OtherWorldManager.profitAddition)).ToString());
            _hurtLabel.text = ShowGetNum(value);
        }

        /// <summary>
        /// Returns empty for negatives and plain digits below 100000. Without thousand notation,
        /// values below one billion are floored to units of ten thousand and larger ones to units
        /// of a hundred million, so 250000 gives 25 with the ten-thousand unit. With thousand
        /// notation, values below 100000000 use K and larger ones use M, so 250000 gives 250K and
        /// 300000000 gives 300M.
        /// </summary>
        public static string ShowGetNum(long count)
        {
            if (count < 0)
            {
                return string.Empty;
            }

            if (!FuncSpecialDefined.GetInstance().isThousandNum)
            {
                if (count < 100000)
                {
                    return count.ToString();
                }
                else if (count < 1000000000)
                {
                    float numf = (float)count / 10000;
                    numf = (float)System.Math.Floor(numf);
                    return string.Format(LangDefined.GetText("{0}万"), numf.ToString());
                }
                else
                {
                    float numf = (float)count / 100000000;
                    numf = (float)System.Math.Floor(numf);
                    return string.Format(LangDefined.GetText("{0}亿"), numf.ToString());
                }
            }
            else
            {
                if (count < 100000)
                {
                    return count.ToString();
                }
                else if (count < 100000000)
                {
                    float numf = (float)count / 1000;
                    numf = (float)System.Math.Floor(numf);
                    return string.Format("{0}K", numf.ToString());
                }
                else
                {
                    float numf = (float)count / 1000000;
                    numf = (float)System.Math.Floor(numf);
                    return string.Format("{0}M", numf.ToString());
                }
            }
        }

        public override void Start()
        {
        }
    }
}
