// Stand-in for the client's UI component HeroSkillItemShow: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroSkillItemShow : MonoBehaviour
    {
        public SkillDefinition def;
        public bool isOpen;
        public int index;
        public int size;
        public uint unitId;

        public void Init(SkillDefinition def, bool isOpen = true, int index = 0, int size = 0, uint unitId = 0)
        {
            this.def = def;
            this.isOpen = isOpen;
            this.index = index;
            this.size = size;
            this.unitId = unitId;
        }
    }
}
