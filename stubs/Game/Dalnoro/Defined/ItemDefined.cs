// Stand-in for the client's ItemDefined: the item config table, keyed by item id. Its config file name appears nowhere
// in src: Table is the stand-in's own.
using System;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class ItemDefined
    {
        private static readonly ItemDefined _instance = new ItemDefined();

        public const string Table = "item";

        public Dictionary<uint, ItemDefinition> itemMap = new Dictionary<uint, ItemDefinition>();

        public static ItemDefined GetInstance()
        {
            return _instance;
        }

        public void Add(ItemDefinition def)
        {
            itemMap[def.id] = def;
        }

        public ItemDefinition GetItemDefinition(uint id)
        {
            ItemDefinition def;
            itemMap.TryGetValue(id, out def);
            return def;
        }

        public string GetItemName(uint id)
        {
            ItemDefinition def = GetItemDefinition(id);
            return def == null ? string.Empty : def.name;
        }

        public uint GetItemSection(uint id)
        {
            ItemDefinition def = GetItemDefinition(id);
            return def == null ? 0 : def.section;
        }

        public List<ItemDefinition> GetItemListBySection(uint section)
        {
            List<ItemDefinition> result = new List<ItemDefinition>();
            foreach (ItemDefinition def in itemMap.Values)
            {
                if (def.section == section)
                {
                    result.Add(def);
                }
            }
            return result;
        }

        // An item with a use effect can be used from the bag.
        public bool IsCanUse(ItemDefinition def)
        {
            return def != null && def.effectType != 0;
        }
    }
}
