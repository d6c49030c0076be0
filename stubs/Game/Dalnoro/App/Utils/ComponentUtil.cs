// Stand-in for the client's component helpers: the resource bar entries for a list of item ids (the blue diamond's add button
// answered by OnBlueDiamondAddButtonBack).
// Left empty: OnBlueDiamondAddButtonBack (src's patch replaces it whole).
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Enums;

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
                    ResourcesBarItemInfo info = new ResourcesBarItemInfo(id);
                    if (id == (uint)ItemFixedId.BlueDiamond)
                    {
                        info.addButtonBack = OnBlueDiamondAddButtonBack;
                    }
                    list.Add(info);
                }
            }
            return list;
        }
    }
}
