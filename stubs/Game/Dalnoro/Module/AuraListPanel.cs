// Stand-in for the client's AuraListPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: ListSort (src's patch replaces it whole).
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class AuraListPanel : BasePanel
    {
        public int ListSort(AuraListItemInfo x, AuraListItemInfo y)
        {
            return default;
        }
    }
}
