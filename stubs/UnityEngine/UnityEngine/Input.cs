// Stand-in for UnityEngine.Input: the pointer and touch state; no pointer or touch reaches this host.
// Left empty: GetMouseButtonDown answers no press (no pointer reaches this host).
namespace UnityEngine
{
    public static class Input
    {
        private static readonly Gyroscope s_Gyro = new Gyroscope();

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static int touchCount
        {
            get { return 0; }
        }

        public static Gyroscope gyro
        {
            get { return s_Gyro; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }
    }
}
