// Stand-in for the client's ActivityWeekCardPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using System;
using Dalnoro.App.Activity;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityWeekCardPanel : ActivityCardDayPanel
    {
        private UITexture _cardIcon;
        private UILabel _oldPrizeNumLabel;
        private UILabel _prizeNumLabel;
        private GameObject _goButton;
        private UILabel _timeLabel;
        private UILabel _haveReceiveLabel;
        private DateTime _lastPayTime;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public bool IsCanJoin()
        {
            return default;
        }

        public void Init(ActivityInfo info)
        {
        }

        public void OnClickBuy(GameObject go)
        {
        }

        public void OnTime()
        {
        }

        public void Refresh()
        {
        }

        private void OnClickCard()
        {
        }
    }
}
