// Stand-in for the client's MainCityFightSubScene: the main-city fight sub-scene's settings.
// Left empty: RollBg (drawing).
using System.Collections;

namespace Dalnoro.App.Scene
{
    public class MainCityFightSubScene
    {
        public static float SENCEMOVESPEED = 1f;
        public IEnumerator RollBg(float stopTime, float walkTime)
        { return default; }
        private object _bgTemp;
        public float offset;
    }
}
