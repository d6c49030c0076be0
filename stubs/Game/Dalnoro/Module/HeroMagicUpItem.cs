// Stand-in for the client's UI component HeroMagicUpItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroMagicUpItem : MonoBehaviour
    {
        public virtual void ShowNum()
        {
        }

        public uint cost;
        public uint itemId;
    }
}
