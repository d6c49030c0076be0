// Stand-in for UnityEngine.RaycastHit: what a physics ray hit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; }
    }
}
