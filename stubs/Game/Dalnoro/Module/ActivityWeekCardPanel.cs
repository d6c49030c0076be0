// Stand-in for the client's ActivityWeekCardPanel: a UI panel; its parts are filled on Awake. Init keeps the activity, shows the
// card's price (its award's pay definition) and refreshes; the buy click is the day card's (ActivityCardDayPanel.OnClickBuy); a
// click on the card shows its rewards (OnClickShow).
// Left empty: IsCanJoin, OnTime (src's patch replaces them whole); Refresh (drawing of its labels, which src's patch rewrites).
using System;
using Dalnoro.App.Activity;
using Dalnoro.Channel;
using Dalnoro.Defined;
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

        public override void Init(ActivityInfo info)
        {
            BaseInit(info);
            ActivityCardDayDefinition def = info.definition.childList[0] as ActivityCardDayDefinition;
            _prizeNumLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(def.awardId));
            Refresh();
            OnTime();
        }

        public override void OnClickBuy(GameObject go)
        {
            base.OnClickBuy(go);
        }

        public override void OnTime()
        {
        }

        public override void Refresh()
        {
        }

        private void OnClickCard(GameObject go)
        {
            OnClickShow(go);
        }
    }
}
