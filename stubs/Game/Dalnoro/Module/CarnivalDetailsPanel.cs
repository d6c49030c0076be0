// Stand-in for the client's CarnivalDetailsPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnClickBuyCard (a card purchase: billing stays unpaid, and the card's goods are the client's carnival data, not here).
using System;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class CarnivalDetailsPanel : BasePanel
    {
        private DateTime _lastClickTime;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void OnClickBuyCard(GameObject go)
        {
        }
    }
}
