/*
 * Draws one row of the throne fight record list from a ThroneFightLogData: the stored user's name,
 * level, title, honor and head icon, the fight time and a win toggle. The loop scroll view calls
 * Init with a wrapper whose hotfixExtendedDict holds the log under the key info, and RefreshUI
 * then draws it. The detail button opens ThroneFightDetailPanel with the same log.
 */
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.Loader;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.App;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.App.ThreeThrone;

namespace Dalnoro.Module
{
    public class ThroneFightRecordItem : IGameHotFixLoopItemInterface
    {
        private UILabel _nickNameLabel;

        private UILabel _levelLabel;

        private UILabel _timeLabel;

        private GameObject _detailbtn;

        private PlayerHeadIcon playerIcon;

        private ToggleButton winToggle;

        private Transform playerTitle;

        private Transform playerHonor;

        private ThroneFightLogData _data;

        /// <summary>
        /// Resolves the transform through gameObject; Awake uses it for every child lookup.
        /// </summary>
        private Transform transform
        {
            get
            {
                return this.gameObject.transform;
            }
        }

        public override void Awake()
        {
            winToggle = transform.GetComponent<ToggleButton>();
            _nickNameLabel = transform.Find("deli/Nickname").GetComponent<UILabel>();
            _levelLabel = transform.Find("deli/Level").GetComponent<UILabel>();
            _detailbtn = transform.Find("DetailBtn").gameObject;
            _timeLabel = transform.Find("deli/timeLabel").GetComponent<UILabel>();
            playerTitle = transform.Find("deli/titleExtend");
            playerHonor = transform.Find("deli/honor");
            playerIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("deli/PlayerHeadIcon"));
        }

        /// <summary>
        /// Only stores the data; nothing is drawn until RefreshUI, which needs this call to have
        /// run first.
        /// </summary>
        public override void Init(object obj)
        {
            HotfixCurrencyLoopBaseInfo _info = obj as HotfixCurrencyLoopBaseInfo;
            _data = _info.hotfixExtendedDict["info"] as ThroneFightLogData;
        }

        public override void RefreshUI()
        {
            _nickNameLabel.text = _data.user.nickName;
            _levelLabel.text = _data.user.level.ToString();
            playerTitle.AddTitle(_data.user.titleId, false, 2, 1);
            playerHonor.AddHonor(_data.user.honorId, false, 2, 1);
            playerIcon.Init(_data.user.headImg, _data.user.headBorder, _data.user.headPath, 1);
            // Converts the time to server-local time and shows it as year-month-day with a 24-hour
            // clock.
            _timeLabel.text = _data.time.ToServerLocalDateTime().ToString("yyyy-MM-dd HH:mm:ss");
            // The toggle is selected when the fight was won.
            winToggle.selected = _data.isWin;
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// The click handler is added on enable and removed on disable, so a recycled row never
        /// holds it twice.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_detailbtn).onClick += OnClickDetail;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_detailbtn).onClick -= OnClickDetail;
        }

        public void OnClickDetail(GameObject btn)
        {
            // ThroneFightDetailPanel.Init reads the replay ids and the throne type from this log.
            UIManager.ShowModule(HotfixUIModuleName.ThroneFightDetailPanel, _data);
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }
    }
}
