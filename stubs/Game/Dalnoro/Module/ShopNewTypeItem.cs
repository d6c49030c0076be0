// Stand-in for the client's UI component ShopNewTypeItem: kept to what the hot-fix uses.
// Left empty: Select (showing the item chosen).
using System;
using System.Collections.Generic;
using Dalnoro.Enums;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ShopNewTypeItem : MonoBehaviour
    {
        public ShopGroupType groupType;
        public uint type;
        private string _name;

        public void Init(ShopGroupType groupType, byte type, string name)
        {
            this.groupType = groupType;
            this.type = type;
            _name = name;
        }

        public void Select(bool p1)
        {
        }
    }
}
