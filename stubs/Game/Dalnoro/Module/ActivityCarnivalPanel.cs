// Stand-in for the client's ActivityCarnivalPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using System.Collections.Generic;
using System;
using Dalnoro.App.Activity;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityCarnivalPanel : BaseActivityPanel
    {
        private List<Module.ActivityCarnivalItem> _itemList;
        private UIGrid _grid;
        private GameObject _itemPrefab;
        private UIScrollView _scrollView;
        private UILabel _costLabel;
        private UILabel _cardDesLabel;
        private UILabel _desLabel;
        private UITexture _bgTexture;
        private Coroutine _loadCoroutine;
        private UITexture _titleTexture;
        private UITexture _imgTexture;
        private GameObject _buyButton;
        private UILabel _timeLabel;
        private DateTime _lastClickTime;
        private bool _isWaitBuy;

        public void ActivityListInfoToReset()
        {
        }

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(App.Activity.ActivityInfo info)
        {
        }

        public void OnClickBuyCard(GameObject go)
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnPushActivity(uint id, bool flag)
        {
        }

        public void OnTime()
        {
        }

        public void Refresh()
        {
        }
    }
}
