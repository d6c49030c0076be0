// Stand-in for the client's UI component HeroEnergizeSkillItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroEnergizeSkillItem : MonoBehaviour
    {
        public virtual void Init(HeroInfo heroInfo, byte rank)
        {
        }

        public virtual void OnCliickSkillItem(GameObject go)
        {
        }
    }
}
