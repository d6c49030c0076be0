// Stand-in for the client's LightManager: the main scene's post-processing volume.
using UnityEngine;
using UnityEngine.Rendering;

namespace Dalnoro.App.Light
{
    public static class LightManager
    {
        private static Volume _mainVolume = new GameObject("MainVolume").AddComponent<Volume>();

        public static Volume mainVolume
        {
            get { return _mainVolume; }
        }

        public static void SetMainVolumeEnable(bool enable)
        {
            _mainVolume.enabled = enable;
        }
    }
}
