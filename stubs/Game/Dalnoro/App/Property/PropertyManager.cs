// Stand-in for the client's PropertyManager: collects what the player got (heroes, pets, items) until it is shown.
using System.Collections.Generic;
using Dalnoro.App.UI;

namespace Dalnoro.App.Property
{
    public class PropertyManager
    {
        // Shows what was got since OpenGet, then stops collecting.
        public static void ShowItemList(string titile= "", byte type= 1)
        {
            List<ItemGetInfo> all = GetAllList();
            if (all.Count > 0)
            {
                UIManager.ShowModule("ItemGetPanel", new object[] { titile, all, type });
            }
            Clear();
            isOpen = false;
        }
        private static List<ItemGetInfo> _heroGetList = new List<ItemGetInfo>();
        private static List<ItemGetInfo> _itemGetList = new List<ItemGetInfo>();
        private static List<ItemGetInfo> _petGetList = new List<ItemGetInfo>();
        public static void AddEquip(uint equipId, int count)
        {
            AddItem(equipId, count);
        }

        public static void AddItem(uint id, long count)
        {
            ItemGetInfo info = _itemGetList.Find(i => i.id == id);
            if (info == null)
            {
                info = new ItemGetInfo();
                info.id = id;
                _itemGetList.Add(info);
            }
            info.count += count;
        }

        public static void Clear()
        {
            _heroGetList.Clear();
            _itemGetList.Clear();
            _petGetList.Clear();
        }
        public static object enabledShowDiamond;
        public static List<ItemGetInfo> GetAllList()
        {
            List<ItemGetInfo> all = new List<ItemGetInfo>(_heroGetList);
            all.AddRange(_petGetList);
            all.AddRange(_itemGetList);
            return all;
        }
        public static bool isMerge;
        public static bool isOpen;
        public static void OpenGet()
        {
            isOpen = true;
        }
        public enum PushType
        {
            Directly = 1,
            Wallet = 2,
        }
    }
}
