// Stand-in for the client's FightHeroMobile: holds the fields the hot-fix reads.
// Left empty: SetXIndex (a fight's units on screen).
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.App.Unit
{
    public class FightHeroMobile : FightUnitMobile
    {
        public void SetXIndex(byte place)
        { }
        public HeroInfo heroInfo;
        public FightUnitInfo info;

        public void Init(FightUnitInfo info, Vector2 position, float scalingRatio)
        {
            this.info = info;
            cellIndex = info != null ? info.cellIndex : 0;
            transform.localPosition = position;
            transform.localScale = Vector3.one * scalingRatio;
        }
    }
}
