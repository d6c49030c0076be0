// Stand-in for the client's GuildCreateGroup: a UI part that keeps what it is given; drawing does nothing.
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildCreateGroup : MonoBehaviour
    {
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
