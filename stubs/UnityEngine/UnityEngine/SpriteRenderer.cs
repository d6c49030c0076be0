// Stand-in for UnityEngine.SpriteRenderer: a renderer of sprites (draws nothing).
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
    }
}
