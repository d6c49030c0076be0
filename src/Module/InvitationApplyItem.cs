using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Invitation;
using Dalnoro.App.Loader;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Util;

namespace Dalnoro.Module
{
    /// <summary>
    /// Loop list item for one incoming request, with accept and refuse buttons.
    /// </summary>
    public class InvitationApplyItem : IGameHotFixLoopItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _idLabel;
        private PlayerHeadIcon _head;
        private Transform _titleShow;
        private Transform _honorShow;
        private UILabel _levelLabel;
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private InvitationApplyInfo _info;
        private GameObject _acceptButton;
        private GameObject _refuseButton;

        public override void Awake()
        {
            Transform tm = gameObject.transform;
            _nameLabel = tm.Find("NameLabel").GetComponent<UILabel>();
            _levelLabel = tm.Find("LevelLabel").GetComponent<UILabel>();
            _idLabel = tm.Find("IdLabel").GetComponent<UILabel>();
            _acceptButton = tm.Find("AcceptButton").gameObject;
            _refuseButton = tm.Find("RefuseButton").gameObject;
            _titleShow = tm.Find("TitleShowExtend");
            _honorShow = tm.Find("HonorShowExtend");
        }

        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // If "info" is missing, _info keeps the value from the last entry, because loop items
            // are reused.
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.ContainsKey("info"))
            {
                _info = _baseInfo.hotfixExtendedDict["info"] as InvitationApplyInfo;
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_acceptButton).onClick -= OnAcceptClick;
            UIEventListener.Get(_refuseButton).onClick -= OnRefuseClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_acceptButton).onClick += OnAcceptClick;
            UIEventListener.Get(_refuseButton).onClick += OnRefuseClick;
        }

        private void OnRefuseClick(GameObject go)
        {
            if (_info != null)
            {
                InvitationManager.ReqApplyUser(_info.userId, false);
            }
        }

        private void OnAcceptClick(GameObject go)
        {
            if (_info != null)
            {
                // Whole days since laseTime, rounded down; for example 2.9 days counts as 2.
                // Accepting is blocked until that reaches invitationAppendTime.
                int days = (int)(TimeManager.GetServerLocalDateTime() - InvitationManager.laseTime).TotalDays;
                if (days < HotProjectDefined.invitationAppendTime)
                {
                    // The checks run in this order, so only the first failing reason is shown.
                    UIManager.ShowFloatTips(LangDefined.GetText("徒弟数量已达上限"));
                    return;
                }
                if (!_info.isEffective)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("申请已失效"));
                    return;
                }
                if (!_info.isCanBuild)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("该玩家已不满足契约条件"));
                    return;
                }
                InvitationManager.ReqApplyUser(_info.userId, true);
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
                _nameLabel.text = _info.name;
                _levelLabel.text = "Lv:" + _info.level;
                // The head icon is added once and reused when the item is refilled with another
                // entry.
                if (_head == null)
                {
                    _head = AssetManager.AddUIComponent<PlayerHeadIcon>(gameObject.transform.Find("Head").gameObject);
                }
                _head.Init(_info.headId, _info.headBer, _info.headPath);
                _idLabel.text = _info.userId.ToString();

                UIUtil.AddTitle(_titleShow, _info.titleId);
                HotfixUIUtil.AddHonor(_honorShow, _info.honorId);

            }
        }

        public override void Start()
        {
        }
    }
}
