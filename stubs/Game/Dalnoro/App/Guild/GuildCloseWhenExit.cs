// Stand-in for the client's GuildCloseWhenExit: a UI part that keeps what it is given; drawing does nothing.
using UnityEngine;

namespace Dalnoro.App.Guild
{
    public class GuildCloseWhenExit : MonoBehaviour
    {

    }
}
