/*
 * Fills one log row from the GuildRedPackeLog that the log group wraps under the "info" key. The
 * row shows the name, description, a reward label and a timestamp. It has no events or ticks, so
 * RefreshUI only reads fields.
 */
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildRedPacketLogItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// 时间
        /// </summary>
        private UILabel _timeLabel;

        /// <summary>
        /// 描述
        /// </summary>
        private UILabel _desLabel;

        private UILabel _nameLabel;

        /// <summary>
        /// 占位
        /// </summary>
        private UILabel _lineLabel;

        /// <summary>
        /// 奖励数量
        /// </summary>
        private UILabel _numLabel;

        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private GuildRedPackeLog _info;

        public override void Awake()
        {
            Transform trans = gameObject.transform;
            _desLabel = trans.Find("DesLabel").GetComponent<UILabel>();
            _nameLabel = trans.Find("NameLabel").GetComponent<UILabel>();
            _lineLabel = trans.Find("LineLabel").GetComponent<UILabel>();
            _numLabel = trans.Find("NumLabel").GetComponent<UILabel>();
            _timeLabel = trans.Find("TimeLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            _info = null;
            // If the wrapper lacks an "info" entry, _info stays null and RefreshUI does nothing.
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("info", out object infoObj))
            {
                _info = infoObj as GuildRedPackeLog;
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
            if (_info != null)
            {
                GuildRedPackeDefinition def = _info.def;
                // When the log has no definition, the reward name is empty and the label reads
                // just "*" plus the amount, such as "*50".
                string propertyName = string.Empty;
                if (def != null)
                {
                    propertyName = UIUtil.GetPropertyName(def.rewardId, def.rewardType);
                }
                _nameLabel.text = _info.name;
                _desLabel.text = _info.des;
                _numLabel.text = string.Format("{0}*{1}", propertyName, _info.num);

                // The slashes and colons are escaped so they print literally instead of being
                // replaced by the culture's separators. The result is a two-digit year, month and
                // day, then a 24-hour time.
                _timeLabel.text = _info.time.ToString(@"yy\/MM\/dd HH\:mm\:ss");

                // Re-runs the anchors after the text changes, so widgets anchored to these labels
                // follow their new sizes.
                _lineLabel.ResetAndUpdateAnchors();
                _desLabel.ResetAndUpdateAnchors();
            }
        }

        public override void Start()
        {
        }
    }
}
