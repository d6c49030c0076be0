// Stand-in for the client's ShopBuyPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.Activity;
using Dalnoro.App.Shop;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ShopBuyPanel : BasePanel
    {
        private BatchCounter _batchCounter;
        private ShopInfo _shopInfo;
        private CommonIcon _icon;
        private UILabel _itemNameLabel;
        private UILabel _desLabel;
        private ActivityInfo _activityInfo;
        private ActivityShopDefinition _activityShopDef;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void OnBuyClick(GameObject go)
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void RefreshPrize()
        {
        }

        private void OnJoinActivityEvent()
        {
        }

        private void OnJionActivityErrorEvent()
        {
        }
    }
}
