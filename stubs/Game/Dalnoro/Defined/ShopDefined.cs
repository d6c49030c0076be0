// Stand-in for the client's ShopDefined: the shop-type table (each shop tab and the group it belongs to) and the shop goods table
// (each good by its shop id). Their config file names appear nowhere in src: Table and ItemTable are the stand-in's own.
using System;
using System.Collections.Generic;
using Dalnoro.Enums;

namespace Dalnoro.Defined
{
    public class ShopDefined
    {
        private static readonly ShopDefined _instance = new ShopDefined();

        public const string Table = "shopType";
        public const string ItemTable = "shopItem";

        public List<ShopTypeDefinition> list = new List<ShopTypeDefinition>();
        public Dictionary<uint, ShopItemDefinition> itemMap = new Dictionary<uint, ShopItemDefinition>();

        public static ShopDefined GetInstance()
        {
            return _instance;
        }

        public ShopTypeDefinition GetShopTypeDefinition(ShopType type)
        {
            return list.Find(p => p.type == (byte)type);
        }

        public ShopItemDefinition GetShopItemDefinition(uint id)
        {
            ShopItemDefinition def;
            itemMap.TryGetValue(id, out def);
            return def;
        }

        public List<ShopTypeDefinition> GetShopTypeDefList(ShopGroupType group)
        {
            return list.FindAll(p => p.groupType == group);
        }
    }
}
