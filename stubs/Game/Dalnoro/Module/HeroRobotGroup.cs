// Stand-in for the client's HeroRobotGroup: holds the fields the hot-fix reads.
// Left empty: Awake, Init, OnDisable, OnEnable (each is replaced by a patch that does not call it).
using UnityEngine;
using Dalnoro.App.Property;

namespace Dalnoro.Module
{
    public class HeroRobotGroup : MonoBehaviour
    {
        public void Awake()
        { }
        public void Init(HeroInfo heroInfo)
        { }
        public void OnDisable()
        { }
        public void OnEnable()
        { }
    }
}
