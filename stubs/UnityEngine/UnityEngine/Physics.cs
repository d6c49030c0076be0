// Stand-in for UnityEngine.Physics: there is no physics world here, so a ray hits nothing.
namespace UnityEngine
{
    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return new RaycastHit[0];
        }
    }
}
