// Stand-in for the client's ShopDefined: the shop-type table (each shop tab and the group it belongs to).
using System;
using System.Collections.Generic;
using Dalnoro.Enums;

namespace Dalnoro.Defined
{
    public class ShopDefined
    {
        private static readonly ShopDefined _instance = new ShopDefined();

        public List<ShopTypeDefinition> list = new List<ShopTypeDefinition>();

        public static ShopDefined GetInstance()
        {
            return _instance;
        }

        public ShopTypeDefinition GetShopTypeDefinition(ShopType type)
        {
            return list.Find(p => p.type == (byte)type);
        }

        public List<ShopTypeDefinition> GetShopTypeDefList(ShopGroupType group)
        {
            return list.FindAll(p => p.groupType == group);
        }
    }
}
