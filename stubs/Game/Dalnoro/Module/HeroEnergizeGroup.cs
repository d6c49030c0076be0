// Stand-in for the client's HeroEnergizeGroup: holds the fields the hot-fix reads.
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroEnergizeGroup : MonoBehaviour
    {
    }
}
