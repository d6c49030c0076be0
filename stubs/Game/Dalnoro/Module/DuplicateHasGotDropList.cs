// Stand-in for the client's DuplicateHasGotDropList: a UI part that keeps what it is given; drawing does nothing.
using UnityEngine;

namespace Dalnoro.Module
{
    public class DuplicateHasGotDropList : MonoBehaviour
    {

    }
}
