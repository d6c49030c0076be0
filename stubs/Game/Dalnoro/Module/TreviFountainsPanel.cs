// Stand-in for the client's TreviFountainsPanel: the fountain lottery panel; its patched methods have plain bodies.
// Left empty: OnBackFinish (the end of the stick's animation).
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
        private Vector3 _stickItemPos;
        private bool _isOnLottery;

        public const string AniName = "TreviFountainsAni";
        public static float AinTime = 1f;

        public void OnSelectChanged(int obj)
        {
        }

        public void OnRefreshUI(TreviFountainType type, byte refreshType)
        {
        }

        public void TryLottery(uint times)
        {
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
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
        }
    }
}
