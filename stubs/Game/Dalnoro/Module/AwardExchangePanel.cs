// Stand-in for the client's AwardExchangePanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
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

        public void OnBuyClick(GameObject go)
        {
        }

        public void RefreshUI()
        {
        }

        public const string JumpName = "AwardExchangePanel";
    }
}
