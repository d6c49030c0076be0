// Stand-in for the client's UI component ShopNewTypeItem: kept to what the hot-fix uses.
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

        public void Select(bool p1)
        {
        }
    }
}
