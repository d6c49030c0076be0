// Stand-in for UnityEngine.Time: the frame clock, advanced by EngineLoop.Step.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float delta)
        {
            if (delta < 0f)
            {
                delta = 0f;
            }
            frameCount++;
            deltaTime = delta;
            time += delta;
            unscaledDeltaTime = delta;
            unscaledTime += delta;
            // Real time moves only by the step delta here. In Unity it follows the wall clock,
            // whatever the frame deltas are.
            realtimeSinceStartup += delta;
        }
    }
}
