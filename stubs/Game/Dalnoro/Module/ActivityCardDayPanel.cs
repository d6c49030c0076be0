// Stand-in for the client's ActivityCardDayPanel: a UI panel; its parts are filled on Awake. Init keeps the activity and refreshes;
// the buy click starts the card's payment (AwardManager.PayStart: billing answers unpaid here, nothing is paid); the show click
// opens the card's preview panel.
// Left empty: IsCanJoin, OnTime (src's patch replaces them whole); Refresh (drawing of its labels, which src's patch rewrites);
// OnDisable (returns its icons to the pool: drawing).
using System;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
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

        public override void Init(ActivityInfo info)
        {
            BaseInit(info);
            Refresh();
        }

        public virtual void OnClickBuy(GameObject go)
        {
            if (activityInfo == null || activityInfo.definition.childList.Count == 0)
            {
                return;
            }
            ActivityCardDayDefinition def = activityInfo.definition.childList[0] as ActivityCardDayDefinition;
            _lastPayTime = TimeManager.GetServerLocalDateTime();
            AwardManager.PayStart(def.awardId);
        }

        public void OnClickShow(GameObject go)
        {
            UIManager.ShowModule("ActivityCardDayPreviewPanel", activityInfo);
        }

        public void OnDisable()
        {
        }

        public virtual void OnTime()
        {
        }

        public virtual void Refresh()
        {
        }
    }
}
