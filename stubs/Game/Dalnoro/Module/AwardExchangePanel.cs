// Stand-in for the client's AwardExchangePanel: a UI panel; its parts are filled on Awake, Init keeps the exchange it is opened with.
// RefreshUI sets the counter's range (1 to the exchange's limit and what the cost allows); the buy click hands the chosen count
// to the exchange's callback, else checks the cost and sends AwardManager's exchange request, and closes the panel.
using System;
using Dalnoro.App.Award;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro;
using UnityEngine;

namespace Dalnoro.Module
{
    public class AwardExchangePanel : BasePanel
    {
        private AwardExchangeInfo _exchangeInfo;
        private UIGrid _grid;
        private BatchCounter _batchCounter;

        // The buy button (PayBtn, as src names it) calls OnBuyClick.
        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(transform.Find("PayBtn").gameObject).onClick = OnBuyClick;
        }

        // Opened with the exchange to show.
        public override void Init(object obj = null, bool isResume = false)
        {
            _exchangeInfo = obj as AwardExchangeInfo;
            RefreshUI();
        }

        public void OnBuyClick(GameObject go)
        {
            int count = Math.Max(1, _batchCounter.CurrentValue);
            if (_exchangeInfo.onCallBack != null)
            {
                _exchangeInfo.onCallBack(count, _exchangeInfo, _exchangeInfo.callBackObj);
            }
            else if (_exchangeInfo.def != null)
            {
                if (_exchangeInfo.cost != null && CostOf(count) > ItemManager.GetItemCount(_exchangeInfo.cost.id))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("消耗不足无法兑换"), 1);
                    return;
                }
                AwardManager.Exchange(_exchangeInfo.def.id, count);
            }
            UIManager.HideModule(JumpName, true);
        }

        // The counter runs from 1 to the exchange's limit, and to what the cost item in the bag pays for.
        public void RefreshUI()
        {
            if (_exchangeInfo == null)
            {
                return;
            }
            bool hasLimit;
            int max = _exchangeInfo.limit ?? (_exchangeInfo.def == null ? 1 : AwardManager.GetAwardIsLimit(_exchangeInfo.def.id, out hasLimit));
            if (_exchangeInfo.cost != null && _exchangeInfo.cost.count > 0 && _exchangeInfo.onCostBack == null)
            {
                max = (int)Math.Min(max, ItemManager.GetItemCount(_exchangeInfo.cost.id) / _exchangeInfo.cost.count);
            }
            _batchCounter.minCount = 1;
            _batchCounter.maxCount = Math.Max(1, max);
            _batchCounter.CurrentValue = 1;
        }

        private long CostOf(int count)
        {
            return _exchangeInfo.onCostBack != null ? _exchangeInfo.onCostBack(count, _exchangeInfo) : (long)_exchangeInfo.cost.count * count;
        }

        public const string JumpName = "AwardExchangePanel";
    }
}
