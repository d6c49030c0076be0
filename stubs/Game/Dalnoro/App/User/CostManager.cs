// Stand-in for the client's CostManager: checks what the player can pay and opens the panels to get more.
using System;

namespace Dalnoro.App.User
{
    public static class CostManager
    {
        public static Action<uint> OnShowGetPanel;
        public static Action<object> OnShowBuyGold;

        // True when a way to get the item was shown.
        public static bool ShowGetPanel(uint itemId)
        {
            OnShowGetPanel?.Invoke(itemId);
            return OnShowGetPanel != null;
        }

        public static void ShowBuyGold(object obj)
        {
            OnShowBuyGold?.Invoke(obj);
        }

        // The blue diamonds the player holds, as the host last set them.
        public static long blueDiamond;

        public static bool VerifyBlueDiamond(uint cost)
        {
            return blueDiamond >= cost;
        }

        public static void GotoBuyBlueDiamond(object obj)
        {
            ShowBuyGold(obj);
        }
    }
}
