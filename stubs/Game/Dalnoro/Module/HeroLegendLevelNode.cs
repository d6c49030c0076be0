// Stand-in for the client's HeroLegendLevelNode: holds the fields the hot-fix reads.
using System;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroLegendLevelNode : MonoBehaviour
    {
        public event Action<uint> clickCallback;
        public object parm;
        public void Init(HeroLegendLevelNodeDefintion p0)
        { }
    }
}
