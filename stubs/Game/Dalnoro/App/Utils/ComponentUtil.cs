// Stand-in for the client's component helpers: the resource bar entries for a list of item ids.
// Left empty: OnBlueDiamondAddButtonBack (src's patch replaces it whole).
using System.Collections.Generic;
using Dalnoro.App.UI;

namespace Dalnoro.App.Utils
{
    public static class ComponentUtil
    {
        private static void OnBlueDiamondAddButtonBack(uint itemId)
        {
        }

        public static List<ResourcesBarItemInfo> CreateResourceBar(params uint[] itemIds)
        {
            List<ResourcesBarItemInfo> list = new List<ResourcesBarItemInfo>();
            if (itemIds != null)
            {
                foreach (uint id in itemIds)
                {
                    list.Add(new ResourcesBarItemInfo { itemId = id });
                }
            }
            return list;
        }
    }
}
