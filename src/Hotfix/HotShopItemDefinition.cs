/*
 * Reads extra columns of a shop item row. A non-empty addressItem that is not "0", and a non-empty
 * customShop, are copied into passHotData. The sort value goes into def.grid, and a missing, empty
 * or zero sort becomes int.MaxValue.
 */
using Qingame.Utils;
using wxb;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 商店商品配置
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ShopItemDefinition))]
    class HotShopItemDefinition
    {
        [ReplaceFunction]
        static void ParseExtend(ShopItemDefinition def, BS2Info bS2Info, int[] node)
        {
            string addressItem;
            // The same local variable receives the customShop value below.
            bS2Info.TryGetValue(node, "addressItem", out addressItem);
            if (string.IsNullOrEmpty(addressItem) == false && addressItem != "0")
            {
                def.passHotData["addressItem"] = addressItem;
            }

            bS2Info.TryGetValue(node, "customShop", out addressItem);
            if (string.IsNullOrEmpty(addressItem) == false)
            {
                def.passHotData["customShop"] = addressItem;
            }

            string sort;
            if (bS2Info.TryGetValue(node, "sort", out sort))
            {
                if (string.IsNullOrEmpty(sort))
                {
                    def.grid = int.MaxValue;
                }
                else
                {
                    // Convert.ToInt32 throws on non-numeric text. "3" gives 3, while "0" is
                    // replaced by int.MaxValue.
                    def.grid = System.Convert.ToInt32(sort);
                    if (def.grid == 0)
                    {
                        def.grid = int.MaxValue;
                    }
                }
            }
            else
            {
                def.grid = int.MaxValue;
            }
        }
    }
}
