// Stand-in for the client's "go to" helper: offers the jump to the hot-fix first, else opens the panel its definition names.
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.App.Utils
{
    public static class PanelGoToUtil
    {
        // The hot-fix is offered the jump first; else false when the jump is unknown or its activity is not open.
        public static bool GoTo(long id, SourceDataDefinition source = null)
        {
            PanelGoToDefinition def = PanelGoToDefined.GetInstance().GetDefinition(id);
            if (def == null)
            {
                return false;
            }
            if (GlobalLogic.hotfix != null && GlobalLogic.hotfix.JumpToTranType(def))
            {
                return true;
            }
            if (string.IsNullOrEmpty(def.panelName) || !CheckActivity(def, source))
            {
                return false;
            }
            UIManager.ShowModule(def.panelName, def.param);
            return true;
        }

        private static bool CheckActivity(PanelGoToDefinition gotoDef, SourceDataDefinition def = null, bool isShowAlert = true)
        {
            return true;
        }

        // Every module shown is closed.
        private static void ClearAllPanel()
        {
            foreach (UIModuleProxy proxy in UIManager.GetModuleList())
            {
                UIManager.HideModule(proxy.gameObject.name);
            }
        }
    }
}
