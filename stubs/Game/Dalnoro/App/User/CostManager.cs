// Stand-in for the client's CostManager: checks what the player can pay and opens the panels to get more.
// The alert's text for diamonds short is the stand-in's own.
using System;
using Dalnoro.App.UI;
using Dalnoro.Defined;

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

        // The player's diamonds cover the cost; else the player is asked whether to buy more, and a confirm goes to buy them.
        public static bool VerifyBlueDiamond(uint cost)
        {
            if (UserManager.blueDiamond >= cost)
            {
                return true;
            }
            UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("钻石不足，是否前往购买？"), GotoBuyBlueDiamond);
            return false;
        }

        public static void GotoBuyBlueDiamond(object obj)
        {
            ShowBuyGold(obj);
        }
    }
}
