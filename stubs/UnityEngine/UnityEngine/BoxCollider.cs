// Stand-in for UnityEngine.BoxCollider: a box-shaped collider; keeps its size.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }
}
