using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Invitation;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Util;

namespace Dalnoro.Module
{
    /// <summary>
    /// Loop list item for one candidate the player can send a request to.
    /// </summary>
    public class InvitationBuildItem : IGameHotFixLoopItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _idLabel;
        private PlayerHeadIcon _head;
        private Transform _titleShow;
        private Transform _honorShow;
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private InvitationApplyInfo _info;
        private GameObject _applyButton;

        public override void Awake()
        {
            Transform tm = gameObject.transform;
            _nameLabel = tm.Find("NameLabel").GetComponent<UILabel>();
            _idLabel = tm.Find("IdLabel").GetComponent<UILabel>();
            _applyButton = tm.Find("ApplyButton").gameObject;
            _titleShow = tm.Find("TitleShowExtend");
            _honorShow = tm.Find("HonorShowExtend");
        }

        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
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
            UIEventListener.Get(_applyButton).onClick -= OnApplyClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_applyButton).onClick += OnApplyClick;
        }


        /// <summary>
        /// _info is used without a null check, so this needs Init to have found an "info" entry.
        /// </summary>
        private void OnApplyClick(GameObject go)
        {
            // Robot entries are sent with an empty code and the whole info; real players are sent
            // by their code alone.
            if (ProjectSetting.IsRobot(_info.userId))
            {
                InvitationManager.ReqBuidUser(string.Empty, _info);
            }
            else 
            {
                InvitationManager.ReqBuidUser(_info.code);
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
                if (_head == null)
                {
                    _head = AssetManager.AddUIComponent<PlayerHeadIcon>(gameObject.transform.Find("Head").gameObject);
                }
                _head.Init(_info.headId, _info.headBer, _info.headPath);
                // The level is shown on the head icon rather than in a separate label.
                _head.levelLabel = _info.level.ToString();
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
