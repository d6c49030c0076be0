// Stand-in for the client's PetPositionCtrl: holds the fields the hot-fix reads.
using UnityEngine;

namespace Dalnoro.Module
{
    public class PetPositionCtrl : MonoBehaviour
    {
    }
}
