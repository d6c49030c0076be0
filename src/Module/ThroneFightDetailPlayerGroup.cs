/*
 * Fills one side of a fight detail row: name, level, head icon, title, honor, the win or lose mark
 * and the hero icons. Awake caches the child widgets and adds an icon for each child of
 * FightHeroContainer. Init creates the head icon once, and later calls repair empty icon slots. A
 * profile comes either from UserInfo for a real player or from a robot definition.
 */
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Shop;
using Dalnoro.App.ThroneNew;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ThroneFightDetailPlayerGroup : IGameHotFixItemInterface
    {
        private UILabel _playerNameLabel;

        private UILabel _playerLevelLabel;

        private PlayerHeadIcon _playerHeadIcon;

        private GameObject _win;

        private GameObject _fail;

        private Transform title;

        private Transform _honorShow;

        /// <summary>
        /// Hero icons, filled by the owning row through TopArenaUtil.SetHeroList3.
        /// </summary>
        public ListCache<CommonIcon> _heroIconList = new ListCache<CommonIcon>(null);

        /// <summary>
        /// Set by ThroneFightDetailItem once this side has a profile; while it is false, the row
        /// keeps requesting user info.
        /// </summary>
        public bool HasInfo;

        private bool isInit = false;

        public override void Awake()
        {
            Transform transform = base.transform;
            _playerNameLabel = transform.Find("Nickname").GetComponent<UILabel>();
            _playerLevelLabel = transform.Find("Level/Label").GetComponent<UILabel>();
            _win = transform.Find("Win").gameObject;
            _fail = transform.Find("Fail").gameObject;
            title = transform.Find("TitleShowExtend");
            _honorShow = transform.Find("honor");

            Transform heroContainer = this.transform.Find("FightHeroContainer");
            int heroCount = heroContainer.childCount;
            for (int i = 0; i < heroCount; i++)
            {
                _heroIconList.Add(AssetManager.AddUIComponent<CommonIcon>(heroContainer.GetChild(i)));
            }
        }

        /// <summary>
        /// The first call creates the head icon at 100 by 100 and appends icons from children named
        /// Hero0, Hero1 and so on, skipping any name that is not found. Later calls only replace
        /// null entries, taking slot i from child Hero{i}. SetRobotInfo relies on an earlier Init
        /// for the head icon.
        /// </summary>
        public void Init()
        {
            if (!isInit)
            {
                Transform transform = base.transform;
                _playerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("PlayerHeadIcon"));
                _playerHeadIcon.SetSize(100, 100);
                transform = transform.Find("FightHeroContainer");

                for (int i = 0; i < transform.childCount; i++)
                {
                    Transform trn = transform.Find("Hero" + i.ToString());
                    if (trn != null)
                    {
                        CommonIcon commonIcon = GameObjectPoolManager.iconCache.AddComponent(trn.gameObject);
                        _heroIconList.Add(commonIcon);
                    }
                }
                isInit = true;
            }
            else
            {
                List<CommonIcon> icons = _heroIconList.GetList();

                Transform heroContainer = this.transform.Find("FightHeroContainer");

                for (int i = 0; i < icons.Count; i ++)
                {
                    if (icons[i] == null && heroContainer != null)
                    {
                        Transform trn = heroContainer.transform.Find("Hero" + i.ToString());
                        if (trn != null)
                        {
                            icons[i] = GameObjectPoolManager.iconCache.AddComponent(trn.gameObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calls Init first so that the head icon exists. The title and honor ids are read as
        /// strings from passHotData under TitleId and HonorId and converted with ToUInt32.
        /// </summary>
        public void SetOtherInfo(UserInfo userInfo)
        {
            Init();
            _playerNameLabel.text = userInfo.nickName;
            _playerLevelLabel.text = userInfo.level.ToString();
            _playerHeadIcon.Init(userInfo.headId, userInfo.headBorderId, userInfo.headPath, 1);
            string curTitle;
            userInfo.passHotData.TryGetValue("TitleId", out curTitle);
            title.AddTitle(curTitle.ToUInt32(), false, 2, 1);

            string curHonor;
            userInfo.passHotData.TryGetValue("HonorId", out curHonor);
            _honorShow.AddHonor(curHonor.ToUInt32(), false, 2, 1);
        }

        /// <summary>
        /// A null definition leaves whatever the group showed before.
        /// </summary>
        public void SetRobotInfo(ThroneRobotDefintion def)
        {
            if (def != null)
            {
                _playerNameLabel.text = def.name;
                _playerLevelLabel.text = def.level.ToString();
                _playerHeadIcon.Init(def.headImg, def.headBorder, null, 1);
                title.AddTitle(def.title, false, 2, 1);
                UIUtil.AddHonor(_honorShow, def.honor, false, 2, 1);
            }
        }

        /// <summary>
        /// After each call exactly one of the Win and Fail marks is active.
        /// </summary>
        public void SetWin(bool isWin)
        {
            _win.SetActive(isWin);
            _fail.SetActive(!isWin);
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
        }

        /// <summary>
        /// Passes the disable on to the cached hero icons.
        /// </summary>
        public override void OnDisable()
        {
            _heroIconList.OnDisable();
        }
    }
}
