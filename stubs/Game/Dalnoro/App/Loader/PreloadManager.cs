// Stand-in for the client's preloader: remembers what it was asked to load ahead; nothing is loaded.
using System.Collections.Generic;

namespace Dalnoro.App.Loader
{
    public static class PreloadManager
    {
        public static readonly List<string> uiModules = new List<string>();
        public static readonly List<string> audioMusic = new List<string>();
        public static readonly List<string> effects = new List<string>();

        public static void AddUIModule(string name)
        {
            uiModules.Add(name);
        }

        public static void AddAudioMusic(string path, object name)
        {
            audioMusic.Add(path + "/" + name);
        }

        public static void AddEffect(string path, int id, int count)
        {
            effects.Add(path + "/" + id);
        }
    }
}
