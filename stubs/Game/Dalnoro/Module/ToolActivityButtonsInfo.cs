// Stand-in for the client's ToolActivityButtonsInfo: pairs a main-screen activity button with the activity it shows.
// Left empty: ShowRedNotify (src's patch replaces it whole).
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ToolActivityButtonsInfo
    {
        public ActivityTypeButton button;
        public ActivityInfo activityInfo;

        public ToolActivityButtonsInfo(ActivityTypeButton button)
        {
            this.button = button;
        }

        public void Init(ActivityInfo info)
        {
            activityInfo = info;
            if (button != null)
            {
                button.gameObject.SetActive(info != null);
            }
        }

        public void ShowRedNotify(GameObject target, int type, string typeName = "NotifyRoundTip", int posX = 20, int posY = 22)
        {
        }
    }
}
