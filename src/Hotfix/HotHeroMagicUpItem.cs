/*
 * Replaces HeroMagicUpItem.ShowNum, which sets the count label. For an item that is a cost, the
 * label shows the cost, in red when stock is short. For an item the player has, it shows the held
 * count. For item id 207 the label is then rewritten as cost followed by "/" and the held count.
 */
using UnityEngine;
using Dalnoro.Utils;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Module.HeroMagicUpItem))]
    class HotHeroMagicUpItem
    {
        [ReplaceFunction]
        static void ShowNum(Module.HeroMagicUpItem source)
        {
            // These unboxing casts need the private fields to hold exactly bool and uint values.
            bool _isHave = (bool)ClassPrivateTool.GetPrivateField(source, "_isHave", null);
            uint _cost = (uint)ClassPrivateTool.GetPrivateField(source, "_cost", null);
            uint _itemId = (uint)ClassPrivateTool.GetPrivateField(source, "_itemId", null);
            UILabel _numLabel = ClassPrivateTool.GetPrivateField(source, "_numLabel", null) as UILabel;
            if (!_isHave)
            {
                if (App.Property.ItemManager.GetItemCount(_itemId) >= _cost)
                {
                    _numLabel.text = App.Utils.TextUtil.ShowCostNum(_cost);
                }
                else
                {
                    _numLabel.text = Utils.TextColorUtil.GetRed(App.Utils.TextUtil.ShowCostNum(_cost));
                }
            }
            else
            {
                _numLabel.text = App.Utils.TextUtil.ShowGetNum(App.Property.ItemManager.GetItemCount(_itemId));
            }

            // Example: cost 50 with 30 held gives the red cost text followed by "/30". This
            // replaces the text set above, whatever _isHave is.
            if (_itemId == 207)
            {
                if (App.Property.ItemManager.GetItemCount(_itemId) >= _cost)
                {
                    _numLabel.text = App.Utils.TextUtil.ShowCostNum(_cost) + "/" + App.Property.ItemManager.GetItemCount(_itemId).ToString();
                }
                else
                {
                    _numLabel.text = Utils.TextColorUtil.GetRed(App.Utils.TextUtil.ShowCostNum(_cost)) + "/" + App.Property.ItemManager.GetItemCount(_itemId).ToString();
                }
            }

        }
    }
}
