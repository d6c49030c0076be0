// Stand-in for the client's TreviFountainsPanel: the fountain lottery panel; its patched methods have plain bodies.
// Its parts are filled on Awake, where its tabs are wired to OnSelectChanged; Init opens the first tab when none is
// chosen; a tab chosen takes its turntable (tab 0 the small one, else the big one); while enabled it hears the spins'
// results and the turntables' answers (OnRefreshUI). Its once and ten times buttons (_onceButton, _tenButton: the
// stand-in's own names) try a draw (TryLottery).
// Left empty: OnBackFinish (the end of the stick's animation); OnRefreshUI (drawing the turntable; src's patch reads
// only prefab parts after it); TryLottery, ShowGetItems, OnGetRollingAward (src's patches replace them whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Net;
using Dalnoro.App.Prefs;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.TreviFountain;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame;
using Qingame.Utils;
using UnityEngine;
using wxb;

namespace Dalnoro.Module
{
    public class TreviFountainsPanel : BasePanel
    {
        private TreviTableInfo _turntableInfo;
        private TabBar _tabBar;
        private List<ItemGetInfo> _itemGetList;
        private TweenPosition _stickItem;
        private Transform _stickItem5;
        private UILabel _stickLabel;
        private UILabel _stickLabel5;
        private Animator _animator;
        private GameObject _bambooMask;
        private List<TreviTurntableLotteryItem> _lotteryPool;
        private GameObject _refreshGroupBtn;
        private GameObject _onceButton;
        private GameObject _tenButton;
        private Vector3 _stickItemPos;
        private bool _isOnLottery;

        public const string AniName = "TreviFountainsAni";
        public static float AinTime = 1f;

        private void Awake()
        {
            ViewParts.Fill(this);
            _tabBar.OnSelectChanged += OnSelectChanged;
            UIEventListener.Get(_onceButton).onClick += go => TryLottery(1);
            UIEventListener.Get(_tenButton).onClick += go => TryLottery(10);
        }

        public void OnSelectChanged(int obj)
        {
            _turntableInfo = TreviFountainManager.TryGetTurntableInfoList(obj == 0 ? TreviFountainType.SMALL : TreviFountainType.BIG);
        }

        public void OnRefreshUI(TreviFountainType type, byte refreshType)
        {
        }

        public void TryLottery(uint times)
        {
        }

        public void OnEnable()
        {
            TreviFountainManager.OnGetAwardGridCompelete += OnGetRollingAward;
            TreviFountainManager.OnTableRefresh += OnRefreshUI;
        }

        public void OnDisable()
        {
            TreviFountainManager.OnGetAwardGridCompelete -= OnGetRollingAward;
            TreviFountainManager.OnTableRefresh -= OnRefreshUI;
        }

        public void ShowGetItems(bool isPlay)
        {
        }

        private void OnBackFinish()
        {
        }

        // The draw's animation time is up: the items won are shown.
        private void TimeoutInvoke()
        {
            ShowGetItems(true);
        }

        public void OnGetRollingAward(TreviFountainType obj, uint times, List<TreviGroupDefinition> getList)
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            if (_tabBar.SelectIndex < 0)
            {
                _tabBar.SelectIndex = 0;
            }
        }
    }
}
