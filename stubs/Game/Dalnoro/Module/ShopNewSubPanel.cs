// Stand-in for the client's ShopNewSubPanel: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Init takes its shop type's definition (then shows its refresh time when there is one) and asks the server for the shop's
// goods (not a paid refresh), whose answer ShopManager keeps for the shop type.
// Left empty: RefreshRefTime (src's patch replaces it whole).
using Dalnoro.App.Shop;
using Dalnoro.Defined;
using Dalnoro.Enums;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ShopNewSubPanel : MonoBehaviour
    {
        private UILabel _leftTimeLabel;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(ShopType shopType)
        {
            typeDef = ShopDefined.GetInstance().GetShopTypeDefinition(shopType);
            if (typeDef != null)
            {
                RefreshRefTime();
            }
            ShopManager.SendRequestShopMessage(shopType, (ShopRefreshType)0);
        }

        public void RefreshRefTime()
        {
        }

        public GameObject ShopNewLine;
        public GameObject ShopNewItem;

        public ShopTypeDefinition typeDef;
    }
}
