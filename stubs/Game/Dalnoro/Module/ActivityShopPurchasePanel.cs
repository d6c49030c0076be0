// Stand-in for the client's ActivityShopPurchasePanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnClickBuy (no src job reaches it: nothing in src opens this panel, and the shop entry it is opened with is the client's).
using System;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityShopPurchasePanel : BasePanel
    {
        private DateTime _lastClickTime;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void OnClickBuy(GameObject go)
        {
        }
    }
}
