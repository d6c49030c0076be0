// Stand-in for the client's PetListSV: holds the fields the hot-fix reads.
using UnityEngine;

namespace Dalnoro.App
{
    public class PetListSV : MonoBehaviour
    {
    }
}
