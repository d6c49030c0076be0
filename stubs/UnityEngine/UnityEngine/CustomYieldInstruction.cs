// Stand-in for UnityEngine.CustomYieldInstruction: a coroutine wait that lasts while keepWaiting is true.
// Left empty: Reset (virtual base default; no coroutine is reset).
using System.Collections;

namespace UnityEngine
{
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }
}
