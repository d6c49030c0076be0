// Stand-in for the client's view-cutting shader effect: nothing is drawn.
// Left empty: OnEnable (applies the shader: drawing).
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class ViewCuttingToShader : MonoBehaviour
    {
        private Vector3 _bottomVector;
        private Vector3 _topVector;

        private void OnEnable()
        {
        }
    }
}
