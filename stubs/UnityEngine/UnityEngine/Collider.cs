// Stand-in for UnityEngine.Collider: a physics shape; there is no physics here, it keeps its switch.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }
    }
}
