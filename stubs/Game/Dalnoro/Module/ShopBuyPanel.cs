// Stand-in for the client's ShopBuyPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Init takes the shop entry (a ShopInfo) or the activity shop entry (an ActivityShopDefinition, its activity looked up)
// and starts the counter at one; its buy button is wired to OnBuyClick on Awake; a join answer for its entry closes it.
// Left empty: OnBuyClick (src's patch replaces it whole); RefreshPrize (drawing icon, name and price; src's patch sets
// what it shows before calling it and reads nothing after); OnEnable, OnDisable (src's patches only track the panel).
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
        private GameObject _buyButton;

        public void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_buyButton).onClick = OnBuyClick;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _shopInfo = obj as ShopInfo;
            _activityShopDef = obj as ActivityShopDefinition;
            _activityInfo = _activityShopDef != null ? ActivityManager.GetActivityInfo(_activityShopDef.id) : null;
            _batchCounter.CurrentValue = System.Math.Max(1, _batchCounter.minCount);
            RefreshPrize();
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

        private void OnJoinActivityEvent(uint id, uint subId, string type, int? param)
        {
            if (_activityShopDef == null || id != _activityShopDef.id || subId != _activityShopDef.subId)
            {
                return;
            }
            RemoveJoinHandlers();
            UIManager.HideModule("ShopBuyPanel", true);
        }

        private void OnJionActivityErrorEvent(uint id)
        {
            if (_activityShopDef != null && id == _activityShopDef.id)
            {
                RemoveJoinHandlers();
            }
        }

        private void RemoveJoinHandlers()
        {
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnJionActivityErrorEvent -= OnJionActivityErrorEvent;
        }
    }
}
