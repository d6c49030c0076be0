// Stand-in only (no engine counterpart): the host's frame step, which advances Time and runs one engine frame.
namespace UnityEngine
{
    public static class EngineLoop
    {
        // Frees what Destroy asked for since the last step, advances Time by deltaTime seconds, then runs
        // Start/Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines and the Destroy calls due.
        public static void Step(float deltaTime)
        {
            Object.FlushDestroyed();
            Time.Advance(deltaTime);
            MonoBehaviour.RunFrame();
            Object.FlushDestroyed();
        }
    }
}
