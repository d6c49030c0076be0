// Stand-in for the client's GuildInfoGroup: a UI part that keeps what it is given; drawing does nothing.
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildInfoGroup : MonoBehaviour
    {
        public void Awake()
        {
        }
    }
}
