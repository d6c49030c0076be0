// Stand-in for the client's view-cutting shader effect: nothing is drawn.
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class ViewCuttingToShader : MonoBehaviour
    {
    }
}
