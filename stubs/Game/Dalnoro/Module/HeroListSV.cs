// Stand-in for the client's HeroListSV: holds the fields the hot-fix reads.
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class HeroListSV : MonoBehaviour
    {
        public List<HeroInfo> datasList = new List<HeroInfo>();
        public ItemDefinition GetItem(HeroInfo p0)
        { return default; }
    }
}
