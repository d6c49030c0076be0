// Stand-in for the client's main-city manager: whether the player switched to the adventure view, the side the main
// city's start shows ToolBar on; the switch turns a shown ToolBar to that side (its OnSwitchBack, as the bottom-right bar's
// callback does).
using Dalnoro.App.UI;
using Dalnoro.Module;

namespace Dalnoro.App.MainCity
{
    public static class MainCityManager
    {
        public static bool isAdventure;

        public static void ChangeToAdventure(bool toAdventure, bool isForce = false)
        {
            isAdventure = toAdventure;
            if (UIManager.IsModuleView("ToolBar"))
            {
                UIManager.GetModule("ToolBar").GetComponent<ToolBar>().OnSwitchBack(toAdventure);
            }
        }
    }
}
