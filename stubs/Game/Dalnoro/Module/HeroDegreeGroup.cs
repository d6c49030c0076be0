// Stand-in for the client's HeroDegreeGroup: holds the fields the hot-fix reads.
// Left empty: Awake, Init, OnDisable, OnEnable (src's patches replace them).
using UnityEngine;
using Dalnoro.App.Property;

namespace Dalnoro.Module
{
    public class HeroDegreeGroup : MonoBehaviour
    {
        public void Awake()
        { }
        public void Init(HeroInfo heroInfo, bool isTweenOver= true)
        { }
        public void OnDisable()
        { }
        public void OnEnable()
        { }
    }
}
