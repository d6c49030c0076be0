// Stand-in for the client's UI component HeroMagicUpItem: kept to what the hot-fix uses.
// Left empty: ShowNum (src's patch replaces it whole).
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

        private uint _cost;
        private bool _isHave;
        private uint _itemId;
        private UILabel _numLabel;

        public uint cost
        {
            get { return _cost; }
        }

        public uint itemId
        {
            get { return _itemId; }
        }

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        // The item needed and how many, shown with its count.
        internal void Init(uint itemId, uint cost)
        {
            _itemId = itemId;
            _cost = cost;
            _isHave = false;
            ShowNum();
        }
    }
}
