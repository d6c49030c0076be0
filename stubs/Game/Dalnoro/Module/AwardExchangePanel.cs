// Stand-in for the client's AwardExchangePanel: a UI panel; its parts are filled on Awake, Init keeps the exchange it is opened with, and its patched methods have plain bodies.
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

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        // Opened with the exchange to show.
        public override void Init(object obj = null, bool isResume = false)
        {
            _exchangeInfo = obj as AwardExchangeInfo;
            RefreshUI();
        }

        public void OnBuyClick(GameObject go)
        {
        }

        public void RefreshUI()
        {
        }

        public const string JumpName = "AwardExchangePanel";
    }
}
