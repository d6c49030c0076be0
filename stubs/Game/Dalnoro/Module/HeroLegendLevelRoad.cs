// Stand-in for the client's HeroLegendLevelRoad: holds the fields the hot-fix reads.
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroLegendLevelRoad : MonoBehaviour
    {
    }
}
