/*
 * Tips skin that shows another player's top-arena profile: head icon, nickname, level, the heroes
 * of three defense formations and their combined fight power. Init takes a user id and fills the
 * profile from cached user info, or requests it. It then fills the formations from cached data, or
 * requests all three. Replies arrive through OnUserInfoBack and OnDefenceInfoBack, which are
 * attached in OnEnable. Robot ids show only the first formation, through the robot hero-list
 * setter. Each formation's power is held in its own field, and every label update shows their sum
 * through the power property.
 */
using Qingame;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.Cache;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    internal class TopArenaFormationTipsSkin : IGameHotFixTipsSkinInterface
    {
        /// <summary>
        /// These are the three defense formation types this skin displays; OnDefenceInfoBack routes
        /// each reply by matching fightWayType against them.
        /// </summary>
        private const int topArenaDefense1 = 37;
        private const int topArenaDefense2 = 38;
        private const int topArenaDefense3 = 39;

        public override void Awake()
        {
            _nameLabel = transform.Find("Nickname").GetComponent<UILabel>();
            _levelLabel = transform.Find("Level/Label").GetComponent<UILabel>();
            _fightPowerLabel = transform.Find("FightPower/Label").GetComponent<UILabel>();
            _headIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("PlayerHeadIcon"));

            Transform containerTrans = transform.Find("Grid/FightHeroContainer1");
            // Only children named Hero0, Hero1 and so on, up to childCount - 1, become icons. A
            // missing name is skipped without leaving a gap in the list.
            for (int i = 0; i < containerTrans.childCount; ++i)
            {
                Transform heroTrans = containerTrans.Find("Hero" + i);
                if (heroTrans != null)
                {
                    // The first container's icons come from AssetManager.AddUIComponent, while the
                    // other two containers use the icon pool's AddComponent.
                    CommonIcon icon = AssetManager.AddUIComponent<CommonIcon>(heroTrans.gameObject);
                    _heroList1.Add(icon);
                }
            }

            containerTrans = transform.Find("Grid/FightHeroContainer2");
            for (int i = 0; i < containerTrans.childCount; ++i)
            {
                Transform heroTrans = containerTrans.Find("Hero" + i);
                if (heroTrans != null)
                {
                    CommonIcon icon = GameObjectPoolManager.iconCache.AddComponent(heroTrans.gameObject);
                    _heroList2.Add(icon);
                }
            }

            containerTrans = transform.Find("Grid/FightHeroContainer3");
            for (int i = 0; i < containerTrans.childCount; ++i)
            {
                Transform heroTrans = containerTrans.Find("Hero" + i);
                if (heroTrans != null)
                {
                    CommonIcon icon = GameObjectPoolManager.iconCache.AddComponent(heroTrans.gameObject);
                    _heroList3.Add(icon);
                }
            }
        }
        /// <summary>
        /// For each of the three lists, this replaces any null entry at index i with a new pooled
        /// icon on child Hero{i}. Indices beyond the list's current count are not added.
        /// </summary>
        public void SetList()
        {
            // Any exception is swallowed, so a failure part way through leaves the remaining lists
            // untouched.
            try
            {
                List<CommonIcon> icons = _heroList1.GetList();
                if (icons != null)
                {
                    Transform containerTrans = transform.Find("Grid/FightHeroContainer1");
                    for (int i = 0; i < containerTrans.childCount; ++i)
                    {
                        if (i < icons.Count && icons[i] == null)
                        {
                            Transform heroTrans = containerTrans.Find("Hero" + i);
                            if (heroTrans != null)
                            {
                                CommonIcon icon = GameObjectPoolManager.iconCache.AddComponent(heroTrans.gameObject);
                                icons[i] = icon;
                            }
                        }
                    }
                }
                icons = _heroList2.GetList();
                if (icons != null)
                {
                    Transform containerTrans = transform.Find("Grid/FightHeroContainer2");
                    for (int i = 0; i < containerTrans.childCount; ++i)
                    {
                        if (i < icons.Count && icons[i] == null)
                        {
                            Transform heroTrans = containerTrans.Find("Hero" + i);
                            if (heroTrans != null)
                            {
                                CommonIcon icon = GameObjectPoolManager.iconCache.AddComponent(heroTrans.gameObject);
                                icons[i] = icon;
                            }
                        }
                    }
                }

                icons = _heroList3.GetList();
                if (icons != null)
                {
                    Transform containerTrans = transform.Find("Grid/FightHeroContainer3");
                    for (int i = 0; i < containerTrans.childCount; ++i)
                    {
                        if (i < icons.Count && icons[i] == null)
                        {
                            Transform heroTrans = containerTrans.Find("Hero" + i);
                            if (heroTrans != null)
                            {
                                CommonIcon icon = GameObjectPoolManager.iconCache.AddComponent(heroTrans.gameObject);
                                icons[i] = icon;
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Passed to ReqFormation so that all three defense types are requested in one call.
        /// </summary>
        private static int[] multiFightWay = new int[] { topArenaDefense1, topArenaDefense2, topArenaDefense3 };

        public override void Init(object obj = null, bool isResume = false)
        {
            // Refilling icons first means null slots are restored before any formation writes into
            // the lists.
            SetList();
            bg = transform.Find("Bg").GetComponent<UIWidget>();
            // The powers are reset so the label starts at 0 and values from a previous user do not
            // carry into the sum.
            power1 = 0;
            power2 = 0;
            power3 = 0;
            _fightPowerLabel.text = power.ToString();
            // Anything other than a boxed uint leaves the skin with the zero label and no user
            // loaded.
            if (obj != null && obj is uint)
            {
                _userId = (uint)obj;
                UserInfo userInfo = HotUserManager.GetUserInfoInCludeRobot(_userId);
                if (userInfo != null)
                {
                    SetPlayerInfo(userInfo);
                }
                else
                {
                    // On a cache miss, the reply is handled by OnUserInfoBack, which checks the
                    // id.
                    HotUserManager.ReqUserInfo(_userId, false);
                }
                // For robots, the HasFormatin result is ignored: whatever info comes out is shown,
                // or the list is cleared if it is null. The second and third lists are cleared.
                if (ProjectSetting.IsRobot(_userId))
                {
                    ArenaDefenceInfo info;
                    HotfixArenaManager.topArenaHandler.HasFormatin(_userId, topArenaDefense1, out info);
                    SetDefense(info, _heroList1, out power1);
                    TopArenaUtil.SetHeroList(null, _heroList2);
                    TopArenaUtil.SetHeroList(null, _heroList3);

                }
                else
                {
                    TrySetForamtion();
                }
            }
        }

        /// <summary>
        /// Finding the first formation is taken to mean all three are cached. The second and third
        /// lookups ignore their results, and SetDefense clears a list whose info is null. Otherwise
        /// all three are requested, and the replies arrive through OnDefenceInfoBack.
        /// </summary>
        private void TrySetForamtion()
        {
            ArenaDefenceInfo info;
            if (HotfixArenaManager.topArenaHandler.HasFormatin(_userId, topArenaDefense1, out info))
            {
                SetDefense(info, _heroList1, out power1);

                HotfixArenaManager.topArenaHandler.HasFormatin(_userId, topArenaDefense2, out info);
                SetDefense(info, _heroList2, out power2);

                HotfixArenaManager.topArenaHandler.HasFormatin(_userId, topArenaDefense3, out info);
                SetDefense(info, _heroList3, out power3);
            }
            else
            {
                HotfixArenaManager.topArenaHandler.ReqFormation(_userId, multiFightWay);
            }
        }

        /// <summary>
        /// The caller passes one of the power fields as the out argument, so the assignment writes
        /// straight into that field. The this.power sum read at the end therefore already includes
        /// it. For example, with power1 at 1200, filling list 2 with 800 shows 2000.
        /// </summary>
        private void SetDefense(ArenaDefenceInfo info, ListCache<CommonIcon> list, out uint power)
        {
            power = 0;
            if (info != null)
            {
                power = info.fightPower;
                if (ProjectSetting.IsRobot(_userId))//如果是机器人
                {

                    TopArenaUtil.SetRobotHeroList(info.heros, list);
                }
                else
                {
                    TopArenaUtil.SetHeroList(info.heros, list);
                }
            }
            else
            {
                TopArenaUtil.SetHeroList(null, list);
            }
            _fightPowerLabel.text = this.power.ToString();
        }

        public override void OnEnable()
        {
            FightManager.formationHandler.OnDefenceInfoBack += OnDefenceInfoBack;
            UserManager.OnUserInfoResult += OnUserInfoBack;
        }

        public override void OnDisable()
        {
            FightManager.formationHandler.OnDefenceInfoBack -= OnDefenceInfoBack;
            UserManager.OnUserInfoResult -= OnUserInfoBack;
            // Each hero list gets its own OnDisable call after the event handlers are detached.
            _heroList1.OnDisable();
            _heroList2.OnDisable();
            _heroList3.OnDisable();
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }


        private ListCache<CommonIcon> _heroList1 = new ListCache<CommonIcon>(null);
        private ListCache<CommonIcon> _heroList2 = new ListCache<CommonIcon>(null);
        private ListCache<CommonIcon> _heroList3 = new ListCache<CommonIcon>(null);
        private UILabel _nameLabel;
        private UILabel _levelLabel;
        private UILabel _fightPowerLabel;
        private PlayerHeadIcon _headIcon;
        private uint _userId;
        private uint power1;
        private uint power2;
        private uint power3;
        /// <summary>
        /// Recomputed on every read from the three per-formation fields.
        /// </summary>
        private uint power { get { return power1 + power2 + power3; } }
        private UIWidget bg;
        /// <summary>
        /// Returns 0 until Init or InitBg has found the Bg widget.
        /// </summary>
        public override int GetWidth()
        {
            if (bg != null)
                return bg.width;
            return 0;
        }
        public override UIWidget InitBg()
        {
            bg = transform.Find("Bg").GetComponent<UIWidget>();
            return bg;
        }

        public void SetPlayerInfo(UserInfo userInfo)
        {
            _headIcon.Init(userInfo.headId, userInfo.headBorderId, userInfo.headPath, 1);
            // The head icon is resized to 100 by 100 after it is initialised.
            _headIcon.SetSize(100, 100);
            _nameLabel.text = userInfo.nickName;
            _levelLabel.text = userInfo.level.ToString();
        }


        private void OnUserInfoBack(UserInfo userInfo)
        {
            // Replies for any other user id are ignored.
            if (userInfo.userId == _userId)
            {
                SetPlayerInfo(userInfo);
            }
        }

        private void OnDefenceInfoBack(ArenaDefenceInfo arenaDefenceInfo)
        {
            if (arenaDefenceInfo.userId == _userId)
            {
                // Routes each reply by formation type. A reply of another type updates no list but
                // still rewrites the label. Replies here use SetHeroList even for robot ids.
                if (arenaDefenceInfo.fightWayType == topArenaDefense1)
                {
                    power1 = arenaDefenceInfo.fightPower;
                    TopArenaUtil.SetHeroList(arenaDefenceInfo.heros, _heroList1);
                }
                else if (arenaDefenceInfo.fightWayType == topArenaDefense2)
                {
                    power2 = arenaDefenceInfo.fightPower;
                    TopArenaUtil.SetHeroList(arenaDefenceInfo.heros, _heroList2);
                }
                else if (arenaDefenceInfo.fightWayType == topArenaDefense3)
                {
                    power3 = arenaDefenceInfo.fightPower;
                    TopArenaUtil.SetHeroList(arenaDefenceInfo.heros, _heroList3);
                }
                _fightPowerLabel.text = power.ToString();
            }
        }


    }
}
