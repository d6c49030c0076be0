// Stand-in for the client's UI component WorldMapSectionItem: kept to what the hot-fix uses.
// Left empty: Init (drawing the section; src's patch sets its progress itself).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class WorldMapSectionItem : MonoBehaviour
    {
        public virtual void Init(SectionDefinition def, byte difficulty)
        {
        }
    }
}
