// Stand-in for the client's GeneRecomGroup: a UI part that keeps what it is given; drawing does nothing.
using UnityEngine;

namespace Dalnoro.Module
{
    public class GeneRecomGroup : MonoBehaviour
    {

    }
}
