// Stand-in for the client's ItemIconLoad: the icon of an item, loaded by the item's id.
using Dalnoro.App.UI;

namespace Dalnoro.UI
{
    public class ItemIconLoad : IconLoad
    {
        private uint _itemId;

        public void Init(uint itemId)
        {
            Init("Icon/Prop", itemId);
        }

        public new void Clear()
        {
            base.Clear();
        }
    }
}
