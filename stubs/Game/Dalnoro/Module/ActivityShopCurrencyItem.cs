// Stand-in for the client's UI component ActivityShopCurrencyItem: kept to what the hot-fix uses.
// Left empty: IsCanSelect (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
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

        private CommonIcon _icon;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public AwardInfoDefinition award;
        public uint heroRank;
        public uint heroCamp;
        public uint heroId;
        public uint heroPro;
        public uint heroNum;
        public ActivityShopDefinition shopDef;

        public void Init(AwardInfoDefinition p1)
        {
            award = p1;
        }

        // A hero cost slot of a shop row: the hero's rank, camp, id, profession and count.
        public void Init(uint rank, uint camp, uint heroId, uint pro, uint num, ActivityShopDefinition def)
        {
            heroRank = rank;
            heroCamp = camp;
            this.heroId = heroId;
            heroPro = pro;
            heroNum = num;
            shopDef = def;
        }
    }
}
