// Stand-in for the client's UI component TeamArenaAwardSV: kept to what the hot-fix uses.
// Left empty: ConfigScrollView, Init (laying out and drawing the award list on screen).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TeamArenaAwardSV : MonoBehaviour
    {
        public void ConfigScrollView(GameObject p1, object p2, float p3, float p4, int p5, int p6, bool p7)
        {
        }

        public void Init(List<ArenaDailyPrizeDefinition> p1)
        {
        }
    }
}
