// Stand-in for the client's ActivityCardDayPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using System;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityCardDayPanel : BaseActivityPanel
    {
        private ActivityCardDaySv _sv;
        private UILabel _immeValueLabel;
        private UILabel _timeLabel;
        private GameObject _receiveSign;
        private UILabel _receiveLabel;
        private CommonIcon _totalValueIcon;
        private CommonIcon _immeIcon;
        private CommonIcon _buyIcon;
        private DateTime _lastPayTime;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        private bool IsCanJoin()
        {
            return default;
        }

        public void Init(ActivityInfo info)
        {
        }

        public void OnClickBuy(GameObject go)
        {
        }

        public void OnClickShow(GameObject go)
        {
        }

        public void OnDisable()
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
