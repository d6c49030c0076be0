/*
 * Extends a shop item with batch-buy reactions: while enabled it listens for batch-mode changes
 * and batch-buy completion and forwards both to parentScript, which must be set before either
 * event fires.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class ShopNewItemEx : IGameHotFixItemInterface
    {
        public ShopNewItem parentScript;

        public override void Awake()
        {
            
        }

        public override void OnDisable()
        {
            HotfixShopNewPanelGroup.OnBatchBuyModelChange -= OnBatchBuyModelChange;
            HotShopManager.OnBuyBatchComplete -= OnBatchBuyComplete;
        }
        

        public override void OnEnable()
        {
            // Subscribing here and removing in OnDisable keeps disabled items from reacting and
            // avoids adding the same handler twice across enable cycles.
            HotfixShopNewPanelGroup.OnBatchBuyModelChange += OnBatchBuyModelChange;
            HotShopManager.OnBuyBatchComplete += OnBatchBuyComplete;
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        private void OnBatchBuyModelChange()
        {
            HotShopNewItem.RefreshBatchSelectShow(parentScript);
        }

        private void OnBatchBuyComplete()
        {
            // RefreshUI is invoked on the parent by name through ClassPrivateTool.
            ClassPrivateTool.CallpublicMethod(parentScript, "RefreshUI");
        }
    }
}
