// Stand-in for UnityEngine.YieldInstruction: the base of the engine's coroutine waits.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
