// Stand-in for the client's UI component ActivityShopCurrencyItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityShopCurrencyItem : MonoBehaviour
    {
        public virtual bool IsCanSelect(HeroInfo info, bool isShowTip = true)
        {
            return false;
        }

        public int index;

        public void Init(AwardInfoDefinition p1)
        {
        }
    }
}
