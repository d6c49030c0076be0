/*
 * Draws one row of the guild dungeon buff log: the player's name and head icon, the log's time
 * value, and the stage label for the log's level. Init takes the GuildDuplicateBuffLogInfo from
 * the loop-list data and adds the head icon component once, and RefreshUI fills every field from
 * that info.
 */
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildDuplicateBossBuffLogItem:IGameHotFixLoopItemInterface
    {
        private GuildDuplicateBuffLogInfo _duplicateInfo;
        private PlayerHeadIcon _headIcon;

        #region generated code
        /// <summary>
        /// Gives the generated lookups in GenAwake a transform taken from gameObject.
        /// </summary>
        private Transform transform
        {
            get
            {
                return this.gameObject.transform;
            }
        }
        private UILabel _nameLabel;
        private UILabel _timeLabel;
        private UILabel _duplicateLabel;
        void GenAwake()
        {
            _nameLabel = transform.Find("_nameLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("_timeLabel").GetComponent<UILabel>();
            _duplicateLabel = transform.Find("_duplicateLabel").GetComponent<UILabel>();
        }
        #endregion
        public override void Awake()
        {
            GenAwake();
        }
        /// <summary>
        /// Expects hotfixExtendedDict to exist and hold an "info" entry, which
        /// GuildDuplicateBossBuffLogPanel.Init always supplies.
        /// </summary>
        public override void Init(object obj)
        {
            HotfixCurrencyLoopBaseInfo baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            _duplicateInfo = baseInfo.hotfixExtendedDict["info"] as GuildDuplicateBuffLogInfo;

            if (_headIcon == null)
            {
                _headIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("_headIcon").gameObject);
            }
        }

        public override void RefreshUI()
        {
            _nameLabel.text = _duplicateInfo.nickName;
            _headIcon.Init(_duplicateInfo.headImg, _duplicateInfo.headBorder, _duplicateInfo.headPath, 1);
            // The time is shown as the value's plain ToString, with no date or time formatting.
            _timeLabel.text = _duplicateInfo.time.ToString();
            GuildBossDefinition bossDef = GuildDuplicateDefined.GetInstance().GetBossDefinition(_duplicateInfo.levelId);
            // The stage number is taken from the boss definition looked up by the log's levelId,
            // not directly from the log.
            _duplicateLabel.text = string.Format(LangDefined.GetText("第{0}关"), bossDef.levelId);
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

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }
    }
}
