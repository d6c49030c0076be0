// Stand-in for UnityEngine.Gyroscope: the device's gyroscope switch.
namespace UnityEngine
{
    public class Gyroscope
    {
        public bool enabled { get; set; }
    }
}
