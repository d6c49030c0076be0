// Stand-in for the client's hot-fix item ShopNew2TypeItem: kept to what the hot-fix uses.
// Left empty: Select (drawing).
using System;
using System.Collections.Generic;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Shop
{
    public class ShopNew2TypeItem : IGameHotFixItemInterface
    {
        public uint _foldGroup;
        public ShopGroupType _groupType;
        public uint _showFoldType;
        public byte _subType;
        public byte _type;
        public string _name;
        public static uint typeChild;
        public static uint typeNomal;
        public static uint typeParent;

        // A tab row of a shop group: its shop type, its name, how it folds (parent, child or plain) and its fold group.
        public void Init(byte groupType, byte type, string name, uint showFoldType, uint foldGroup)
        {
            _groupType = (ShopGroupType)groupType;
            _type = type;
            _name = name;
            _showFoldType = showFoldType;
            _foldGroup = foldGroup;
        }

        // A tab row of an activity shop.
        public void InitActivity(byte type, string name, uint showFoldType, uint foldGroup, byte subType)
        {
            _groupType = ShopGroupType.ActivityShop;
            _type = type;
            _name = name;
            _showFoldType = showFoldType;
            _foldGroup = foldGroup;
            _subType = subType;
        }

        public void Select(bool p1)
        {
        }
    }
}
