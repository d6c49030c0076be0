// Stand-in for the client's GuildSvTargetGroup: a UI part that keeps what it is given; drawing does nothing.
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildSvTargetGroup : MonoBehaviour
    {
        public void Awake()
        {
        }

        public void Init()
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }
    }
}
