// Stand-in for the client's DeadlyTrainSettingPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnItemClick (src's patch replaces it whole); RefreshShowTable (drawing).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DeadlyTrainSettingPanel : BasePanel
    {
        public void OnItemClick(GameObject arg1, bool arg2)
        {
        }

        public void RefreshShowTable()
        {
        }
    }
}
