// Stand-in for the client's hot-fix item ShopNew2TypeItem: kept to what the hot-fix uses.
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
        public uint _type;
        public static uint typeChild;
        public static uint typeNomal;
        public static uint typeParent;

        public void InitActivity(byte p1, object p2, object p3, int p4, int p5)
        {
        }

        public void Select(bool p1)
        {
        }
    }
}
