// Stand-in for the client's UI component HeroAdvancedUpSkillItem: kept to what the hot-fix uses.
// Left empty: Init (drawing: the skill's icon and texts).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroAdvancedUpSkillItem : MonoBehaviour
    {
        public void Init(SkillDefinition p1, int p2)
        {
        }
    }
}
