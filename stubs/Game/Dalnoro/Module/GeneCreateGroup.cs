// Stand-in for the client's GeneCreateGroup: a UI part that keeps what it is given; drawing does nothing.
using UnityEngine;

namespace Dalnoro.Module
{
    public class GeneCreateGroup : MonoBehaviour
    {

    }
}
