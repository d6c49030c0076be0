// Stand-in for the client's UI component ActivityPayPrizeItem: kept to what the hot-fix uses; its receive button claims the tier once
// the activity's paid total (its step) reaches the tier's amount.
// Left empty: Refresh (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityPayPrizeItem : MonoBehaviour
    {
        private UIScrollView _scrollView;
        private UILabel _targetCostLabel;
        private GameObject _receiveBtn;

        public virtual void Awake()
        {
            ViewParts.Fill(this);
        }

        public virtual void Refresh()
        {
        }

        public virtual void OnEnable()
        {
            UIEventListener.Get(_receiveBtn).onClick += OnClikcReceive;
        }

        public virtual void OnDisable()
        {
            UIEventListener.Get(_receiveBtn).onClick -= OnClikcReceive;
        }

        public virtual void OnClikcReceive(GameObject go)
        {
            if (Info.info.step < Info.def.payNum || ActivityManager.IsGetAwardOver(Info.info, Info.def))
            {
                Dalnoro.App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("未到达领取条件"));
                return;
            }
            ActivityManager.ReqGetActivityAward(Info.def.id, Info.def.subId);
        }

        public ActivityPayPrizeItemInfo Info;
    }
}
