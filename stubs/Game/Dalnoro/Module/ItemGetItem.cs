// Stand-in for the client's UI component ItemGetItem: kept to what the hot-fix uses.
// Left empty: PlayTweenAlpha, OnFinished, OnDisable (effects: the item's fade-in and its rarity effect); RefreshUI (drawing: its icon
// and name).
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ItemGetItem : MonoBehaviour
    {
        public void Init(ItemGetInfo info)
        {
            Info = info;
            RefreshUI();
        }

        public virtual void PlayTweenAlpha(float delay)
        {
        }

        public virtual void OnFinished()
        {
        }

        public virtual void OnDisable()
        {
        }

        public virtual void RefreshUI()
        {
        }

        public CommonIcon icon;
        public ItemGetInfo Info;
        public UILabel nameLabel;
    }
}
