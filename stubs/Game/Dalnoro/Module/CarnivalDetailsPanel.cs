// Stand-in for the client's CarnivalDetailsPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Its buy button, _buyButton (src names none here: the name of the carnival panel's button for the same click), buys the card.
// Left empty: OnClickBuyCard (a card purchase: billing stays unpaid, and the card's goods are the client's carnival data, not here).
using System;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class CarnivalDetailsPanel : BasePanel
    {
        private DateTime _lastClickTime;
        private GameObject _buyButton;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_buyButton).onClick += OnClickBuyCard;
        }

        public void OnClickBuyCard(GameObject go)
        {
        }
    }
}
