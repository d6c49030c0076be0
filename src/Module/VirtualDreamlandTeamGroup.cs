/*
 * Drives a sliding list of team member rows plus boss and find buttons. Init anchors both groups,
 * builds the slide tween from the list's anchored position, reuses or spawns one row per member
 * and applies the button visibility rule. OnBossPushBack and OnFightFinish reapply that rule after
 * the manager's state changes. The red point is refreshed by the same paths and by OnBossChange.
 * OnEnable and OnDisable pair every click handler and manager event, and OnPreClick toggles the
 * list between its two tween ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Duplicate;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.UI;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.App.User;
using Dalnoro.App.Fight;
using Dalnoro.App.Util;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
    /// <summary>
    /// 联盟队伍群组
    /// </summary>
    public class VirtualDreamlandTeamGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Row prefab; a copy is added under the grid for each member beyond the rows already
        /// spawned.
        /// </summary>
        public GameObject VirtualDreamlandTeamItem = null;

        private TweenPosition _teamList = null;
        private UIGrid _grid = null;
        private Transform _btnGrid = null;
        private GameObject _bossButton = null;
        private GameObject _redPoint = null;
        private GameObject _findButton = null;
        private UISprite _preButton = null;
        /// <summary>
        /// True while the list is slid out; Init resets it to false together with the tween.
        /// </summary>
        private bool _isClose = false;

        /// <summary>
        /// Rows are kept across Init calls and reused by index.
        /// </summary>
        private List<VirtualDreamlandTeamItem> _itemList = new List<VirtualDreamlandTeamItem>();

        public override void Awake()
        {
            _teamList = transform.Find("TeamList").GetComponent<TweenPosition>();
            _grid = _teamList.transform.Find("Grid").GetComponent<UIGrid>();

            _preButton = _teamList.transform.Find("PreButton").GetComponent<UISprite>();

            _btnGrid = transform.Find("BtnGrid");
            _bossButton = _btnGrid.transform.Find("BossButton").gameObject;
            _redPoint = _bossButton.transform.Find("RedPoint").gameObject;
            _findButton = _btnGrid.transform.Find("FindButton").gameObject;

            //预设关闭动画组件
            _teamList.enabled = false;
        }

        public void Init()
        {
            _isClose = false;

            // Called before the button rule below, which reads bossList.
            VirtualDreamlandTeamManager.CheckBossList();

            UIManager.SetAnchor(_btnGrid.gameObject, UIAdaptType.middleright, 0, 0, false);
            UIManager.SetAnchor(_teamList.gameObject, UIAdaptType.middleleft, 0, 0, true);

            // Must follow SetAnchor, because from is the anchored position. The to position shifts
            // left by the button's x minus 14, so with the button at x 200 the list moves 186
            // units left.
            _teamList.from = _teamList.transform.localPosition;
            _teamList.to = _teamList.transform.localPosition - new Vector3(_preButton.transform.localPosition.x - 14, 0, 0);
            // The tween starts at from, the state that _isClose false stands for, with the button
            // sprite flipped to match.
            _teamList.ResetToStart();
            _preButton.flip = UIBasicSprite.Flip.Horizontally;

            VirtualDreamlandTeamManager.GetFormation(true);
            VirtualDreamlandTeamManager.TryInit();

            List<FriendTeamMemberInfo> members = FriendTeamManager.GetMembers();
            if (members != null)
            {
                for (int i = 0; i < members.Count; i++)
                {
                    VirtualDreamlandTeamItem item = null;
                    // Existing rows are reused by index; new ones are created only when members
                    // outnumber them.
                    if (i < _itemList.Count)
                    {
                        item = _itemList[i];
                    }
                    else
                    {
                        HotfixItem hotItem = NGUITools.AddChild(_grid.gameObject, VirtualDreamlandTeamItem).GetComponent<HotfixItem>();
                        // A freshly spawned HotfixItem may have no panel yet; it is initialised
                        // with this row class name before its panel is cast.
                        if (hotItem.panel == null)
                        {
                            hotItem.InitWithHotfixName(typeof(VirtualDreamlandTeamItem).Name);
                        }
                        item = hotItem.panel as VirtualDreamlandTeamItem;
                        _itemList.Add(item);
                    }
                    item.Init(members[i]);
                }
            }

            // The test is strictly greater: when levelId equals minLevel, the find button hides
            // and the boss button shows only if bossList is non-empty.
            if (VirtualDreamlandTeamManager.levelId > VoidStateTeamBossDefined.GetInstance().minLevel)
            {
                _findButton.SetActive(true);
                _bossButton.SetActive(true);
            }
            else
            {
                _findButton.SetActive(false);
                _bossButton.SetActive(VirtualDreamlandTeamManager.bossList.Count > 0);
            }

            RefreshRed();
        }


        #region Virtual
        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_preButton.gameObject).onClick -= OnPreClick;
            UIEventListener.Get(_bossButton).onClick -= OnBossClick;
            UIEventListener.Get(_findButton).onClick -= OnFindClick;

            VirtualDreamlandTeamManager.OnBossChange -= OnBossChange;
            VirtualDreamlandTeamManager.OnFightFinish -= OnFightFinish;
            VirtualDreamlandTeamManager.OnBossPushBack -= OnBossPushBack;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_preButton.gameObject).onClick += OnPreClick;
            UIEventListener.Get(_bossButton).onClick += OnBossClick;
            UIEventListener.Get(_findButton).onClick += OnFindClick;

            VirtualDreamlandTeamManager.OnBossChange += OnBossChange;
            VirtualDreamlandTeamManager.OnFightFinish += OnFightFinish;
            VirtualDreamlandTeamManager.OnBossPushBack += OnBossPushBack;
        }

        #endregion

        /// <summary>
        /// Same button rule as Init, reapplied after a boss push-back.
        /// </summary>
        private void OnBossPushBack(uint arg1, bool arg2)
        {
            if (VirtualDreamlandTeamManager.levelId > VoidStateTeamBossDefined.GetInstance().minLevel)
            {
                _findButton.SetActive(true);
                _bossButton.SetActive(true);
            }
            else
            {
                _findButton.SetActive(false);
                _bossButton.SetActive(VirtualDreamlandTeamManager.bossList.Count > 0);
            }

            RefreshRed();
        }

        /// <summary>
        /// Same button rule and red point refresh, applied after a fight finishes.
        /// </summary>
        private void OnFightFinish(BattleResultInfo obj)
        {
            if (VirtualDreamlandTeamManager.levelId > VoidStateTeamBossDefined.GetInstance().minLevel)
            {
                _findButton.SetActive(true);
                _bossButton.SetActive(true);
            }
            else
            {
                _findButton.SetActive(false);
                _bossButton.SetActive(VirtualDreamlandTeamManager.bossList.Count > 0);
            }

            RefreshRed();
        }

        private void OnBossChange()
        {
            RefreshRed();
        }

        /// <summary>
        /// The red point needs all three conditions: a full team, at least one boss, and times
        /// below GetAllFightTime.
        /// </summary>
        private void RefreshRed()
        {
            if (FriendTeamManager.IsFull() && VirtualDreamlandTeamManager.bossList.Count > 0 && ( VirtualDreamlandTeamManager.times < VirtualDreamlandTeamBossPanel.GetAllFightTime()))
            {
                _redPoint.SetActive(true);
            }
            else
            {
                _redPoint.SetActive(false);
            }
        }

        private void OnBossClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.VirtualDreamlandTeamBossPanel, false);
        }
        
        private void OnFindClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.VirtualDreamlandTeamSelectPanel);
        }

        /// <summary>
        /// Each click flips _isClose. Closing plays forward from the start, and opening jumps to
        /// the end and plays in reverse, so each slide starts from a fixed end whatever state the
        /// previous tween left.
        /// </summary>
        private void OnPreClick(GameObject go)
        {
            _isClose = !_isClose;
            if (_isClose)
            {
                _teamList.ResetToStart();
                _teamList.PlayForward();
                _preButton.flip = UIBasicSprite.Flip.Nothing;
            }
            else
            {
                _teamList.ResetToEnd();
                _teamList.PlayReverse();
                _preButton.flip = UIBasicSprite.Flip.Horizontally;
            }
        }

        public override void Start()
        {
        }
    }
}
