// Stand-in for the client's GuildMemberGroup: a UI part that keeps what it is given; drawing does nothing.
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildMemberGroup : MonoBehaviour
    {
        public void Awake()
        {
        }

        public void OnDisable()
        {
        }
    }
}
