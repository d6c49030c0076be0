// Stand-in for the client's GuildTargetGroup: a UI part that keeps what it is given; drawing does nothing.
// Left empty: Awake, OnEnable, OnDisable, Init (src's patches replace them whole).
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildTargetGroup : MonoBehaviour
    {
        public void Awake()
        {
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }

        public void Init()
        {
        }
    }
}
