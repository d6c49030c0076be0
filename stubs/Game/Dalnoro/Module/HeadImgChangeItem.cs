// Stand-in for the client's UI component HeadImgChangeItem: kept to what the hot-fix uses.
// Left empty: RefreshUI (drawing); Awake (the client's wiring of the prefab: src's patch reads none of it); OnHeadUpdate
// (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeadImgChangeItem : MonoBehaviour
    {
        public virtual void Awake()
        {
        }

        public virtual void OnHeadUpdate(uint obj)
        {
        }

        public void RefreshUI()
        {
        }
    }
}
