// Stand-in for UnityEngine.Rendering.Volume: a post-processing volume (no effect); keeps its switch.
namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
    }
}
