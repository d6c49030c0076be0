// Stand-in for the client's ActivityCarnivalPanel: a UI panel; its parts are filled on Awake. While enabled it listens to the
// activity pushes (OnPushActivity: its own activity is shown again) and the activity list (ActivityListInfoToReset); Refresh
// shows the buy button while the card is not bought (the activity's step is 0); a click on it buys the card (OnClickBuyCard).
// Left empty: ActivityListInfoToReset, Init, OnClickBuyCard, OnTime (src's patch replaces them whole).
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
            UIEventListener.Get(_buyButton).onClick += OnClickBuyCard;
        }

        public override void Init(App.Activity.ActivityInfo info)
        {
        }

        public void OnClickBuyCard(GameObject go)
        {
        }

        public void OnDisable()
        {
            ActivityManager.OnServicePushActivityChange -= OnPushActivity;
            ActivityManager.OnGetActivityListInfo -= ActivityListInfoToReset;
        }

        public void OnEnable()
        {
            ActivityManager.OnServicePushActivityChange += OnPushActivity;
            ActivityManager.OnGetActivityListInfo += ActivityListInfoToReset;
        }

        public void OnPushActivity(uint id, bool flag)
        {
            if (activityInfo != null && id == activityInfo.id)
            {
                Init(activityInfo);
            }
        }

        public void OnTime()
        {
        }

        public void Refresh()
        {
            _buyButton.SetActive(activityInfo == null || activityInfo.step <= 0);
        }
    }
}
