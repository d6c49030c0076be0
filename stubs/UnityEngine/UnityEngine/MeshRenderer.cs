// Stand-in for UnityEngine.MeshRenderer: a renderer of meshes (draws nothing).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
