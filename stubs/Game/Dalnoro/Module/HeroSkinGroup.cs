// Stand-in for the client's HeroSkinGroup: holds the fields the hot-fix reads.
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroSkinGroup : MonoBehaviour
    {
    }
}
