/*
 * One entry in the fight record list. It shows the opponent's name, level, fight power, head icon,
 * title, honor and win or loss markers. Real players are read from the record's own fields, while
 * robots come from the robot definition and the cached opponent defence. A click on the detail
 * button passes the stored record to OnClickDetailCallBack.
 */
using Dalnoro;
using Dalnoro.App.Arena;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TopArenaFightRecordItem : IGameHotFixItemInterface
    {
        private UILabel _leftPlayerNameLabel;
        private UILabel _leftPlayerLevelLabel;
        private UILabel _leftPlayerFightPowerLabel;
        private PlayerHeadIcon _leftPlayerHeadIcon;
        private GameObject _DetailBtn;
        private GameObject _winTexture;
        private GameObject _lossTexture;
        private GameObject _winSprite;
        private GameObject _lossSprite;

        private TopArenaFightRecordInfo _info;
        /// <summary>
        /// Set by the owner of the item. When it is null, clicks do nothing.
        /// </summary>
        public Action<TopArenaFightRecordInfo> OnClickDetailCallBack;


        private Transform title;
        private Transform _honorShow;

        public override void Awake()
        {
            Transform tempTra = transform.Find("deli");
            _leftPlayerNameLabel = tempTra.Find("Nickname").GetComponent<UILabel>();
            _leftPlayerLevelLabel = tempTra.Find("Level/Label").GetComponent<UILabel>();
            _leftPlayerFightPowerLabel = tempTra.Find("FightPower/Label").GetComponent<UILabel>();
            _winSprite = tempTra.Find("WinOrFail").gameObject;
            _lossSprite = tempTra.Find("LoseOrFail").gameObject;
            title = tempTra.Find("TitleShowExtend");
            _honorShow = tempTra.Find("HonorShowExtend");
            _DetailBtn = transform.Find("DetailBtn").gameObject;
            _winTexture = transform.Find("WinTexture").gameObject;
            _lossTexture = transform.Find("LoseTexture").gameObject;
        }

        public void Init(TopArenaFightRecordInfo recordInfo)
        {
            // The head icon is created on the first Init and reused after that.
            if (_leftPlayerHeadIcon == null)
            {
                Transform trans = transform.Find("deli");
                _leftPlayerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(trans.Find("PlayerHeadIcon"));
            }
            _leftPlayerHeadIcon.SetSize(100, 100);
            if (recordInfo != null)
            {
                if (!ProjectSetting.IsRobot(recordInfo.UserId))
                {
                    UIUtil.AddTitle(title, recordInfo.titleId);
                    HotfixUIUtil.AddHonor(_honorShow, recordInfo.honorId);

                    _leftPlayerNameLabel.text = recordInfo.Nickname;
                    _leftPlayerLevelLabel.text = recordInfo.Level.ToString();
                    _leftPlayerFightPowerLabel.text = recordInfo.FightPower.ToString();
                    _leftPlayerHeadIcon.Init(recordInfo.HeadImgId, recordInfo.HeadBorderId, recordInfo.HeadPath);
                    _leftPlayerHeadIcon.levelLabel = recordInfo.Level.ToString();
                }
                else
                {
                    ArenaDefenceInfo info;
                    if (HotfixArenaManager.topArenaHandler.TryGetOpponentDefenseInfo(recordInfo.UserId, out info))
                    {
                        // Without cached defence data, the fight power label keeps its previous
                        // text.
                        _leftPlayerFightPowerLabel.text = info.fightPower.ToString();
                    }
                    // Assumes a robot definition exists for this id.
                    var robotDefinition = TopArenaDefined.GetInstance().GetRobotDefById(recordInfo.UserId);
                    _leftPlayerNameLabel.text = robotDefinition.name;
                    _leftPlayerLevelLabel.text = robotDefinition.level.ToString();
                    _leftPlayerHeadIcon.Init(robotDefinition.headImg, robotDefinition.headBorder, string.Empty);
                    _leftPlayerHeadIcon.levelLabel = robotDefinition.level.ToString();

                    UIUtil.HideTitle(title);
                    HotfixUIUtil.HideHonor(_honorShow);
                }
                // _info only changes for a non-null record, so a null Init leaves the old record
                // behind the detail button.
                _info = recordInfo;
                // A win is WinUserId equal to the current role id. Any other value shows the loss
                // sprite and texture.
                var isWin = recordInfo.WinUserId == UserManager.roleId;
                _winSprite.SetActive(isWin);
                _winTexture.SetActive(isWin);
                _lossTexture.SetActive(!isWin);
                _lossSprite.SetActive(!isWin);
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_DetailBtn).onClick += OnClickDetail;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_DetailBtn).onClick -= OnClickDetail;
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        private void OnClickDetail(GameObject btn)
        {
            if (OnClickDetailCallBack != null)
            {
                OnClickDetailCallBack(_info);
            }
        }
    }
}
