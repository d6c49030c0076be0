/*
 * One side of a recorded fight: name, level, head icon, title, honor, fight power, win or fail
 * marker, and a hero icon list that the parent group fills. SetSelfInfo and SetOtherInfo each call
 * Init first. Init creates the head icon and hero icons on its first call, and later only
 * re-creates icon slots that have become null. SetSelfInfo reads the current user, and
 * SetOtherInfo reads a robot definition or the record.
 */
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class TopArenaFightRecordPlayerInfoGroup : IGameHotFixItemInterface
    {
        private UILabel _playerNameLabel;
        private UILabel _playerLevelLabel;
        private UILabel _fightPowerLabel;
        private PlayerHeadIcon _playerHeadIcon;
        private GameObject _win;
        private GameObject _fail;

        private Transform title;
        private Transform _honorShow;
        /// <summary>
        /// Public so the parent can pass it to TopArenaUtil.SetHeroList3. It is empty until Init
        /// runs.
        /// </summary>
        public ListCache<CommonIcon> _heroIconList = new ListCache<CommonIcon>(null);

        /// <summary>
        /// Guards the one-time creation in Init.
        /// </summary>
        private bool isInit;
        public override void Awake()
        {
            _playerNameLabel = transform.Find("Nickname").GetComponent<UILabel>();
            _playerLevelLabel = transform.Find("Level/Label").GetComponent<UILabel>();
            _fightPowerLabel = transform.Find("FightPower/Label").GetComponent<UILabel>();
            _win = transform.Find("Win").gameObject;
            _fail = transform.Find("Fail").gameObject;
            title = transform.Find("TitleShowExtend");
            _honorShow = transform.Find("HonorShowExtend");
        }
        /// <summary>
        /// Exactly one of the win and fail markers is visible.
        /// </summary>
        public void SetWin(bool isWin)
        {
            _win.SetActive(isWin);
            _fail.SetActive(!isWin);
        }
        public override void OnDisable()
        {
            _heroIconList.OnDisable();
        }
        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public void Init()
        {
            if (!isInit)
            {
                _playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("PlayerHeadIcon"));

                _playerHeadIcon.SetSize(100, 100);
                Transform _formationContainer = transform.Find("FightHeroContainer");
                // Children are looked up by name, Hero0 up to Hero(childCount-1). For example, 4
                // children means Hero0 to Hero3, and a missing name is skipped.
                for (int i = 0; i < _formationContainer.childCount; i++)
                {
                    Transform const_child = _formationContainer.Find("Hero" + i);
                    if (const_child != null)
                    {
                        CommonIcon heroIcon = GameObjectPoolManager.iconCache.AddComponent(const_child.gameObject);
                        _heroIconList.Add(heroIcon);
                    }
                }
                isInit = true;
            }
            else
            {
                // Later calls re-create any slot that has become null, using the child named Hero
                // plus the slot index.
                var iconList = _heroIconList.GetList();
                var gojParent = transform.Find("FightHeroContainer");
                for (int i = 0; i < iconList.Count; i++)
                {
                    if (iconList[i] == null && gojParent != null)
                    {
                        var childGoj = gojParent.transform.Find("Hero" + i);
                        if (childGoj != null)
                        {
                            iconList[i] = GameObjectPoolManager.iconCache.AddComponent(childGoj.gameObject);
                        }
                    }
                }
            }
        }
        public void SetFightPower(string s)
        {
            // A null string leaves the previous text.
            if (s != null)
            {
                _fightPowerLabel.text = s;
            }

        }
        /// <summary>
        /// The record argument is unused; every value comes from UserManager and HotfixUserManager.
        /// </summary>
        public void SetSelfInfo(TopArenaFightRecordInfo topArenaFightRecordInfo)
        {
            Init();
            _playerNameLabel.text = UserManager.nickname;
            _playerLevelLabel.text = UserManager.level.ToString();
            _playerHeadIcon.Init(UserManager.HeadImgId, UserManager.HeadBorderId, UserManager.headPath);

            UIUtil.AddTitle(title, HotfixUserManager.titleId);
            HotfixUIUtil.AddHonor(_honorShow, HotfixUserManager.honorId);
        }
        public void SetOtherInfo(uint userId, TopArenaFightRecordInfo topArenaFightRecordInfo)
        {
            Init();
            if (ProjectSetting.IsRobot(userId))
            {
                var robotDefinition = TopArenaDefined.GetInstance().GetRobotDefById(userId);
                _playerNameLabel.text = robotDefinition.name;
                _playerLevelLabel.text = robotDefinition.level.ToString();

                _playerHeadIcon.Init(robotDefinition.headImg, robotDefinition.headBorder, string.Empty);

                ArenaDefenceInfo info;
                if (HotfixArenaManager.topArenaHandler.TryGetOpponentDefenseInfo(userId, out info))
                {
                }
            }
            else
            {
                _playerNameLabel.text = topArenaFightRecordInfo.Nickname;
                _playerLevelLabel.text = topArenaFightRecordInfo.Level.ToString();
                _playerHeadIcon.Init(topArenaFightRecordInfo.HeadImgId, topArenaFightRecordInfo.HeadBorderId, topArenaFightRecordInfo.HeadPath);
            }
            // Both paths take title and honor from the record, including for robots.
            UIUtil.AddTitle(title, topArenaFightRecordInfo.titleId);
            HotfixUIUtil.AddHonor(_honorShow, topArenaFightRecordInfo.honorId);
        }

    }
}
