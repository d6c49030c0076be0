// Stand-in for UnityEngine.Application: the running player's platform, version and settings.
// Left empty: OpenURL (the device's browser: nothing leaves this host, and src reads nothing back).
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Answers player facts from the host process: its operating system, entry assembly and temp
    /// folder.
    /// </summary>
    public static class Application
    {
        private static string s_PersistentDataPath;

        public static RuntimePlatform platform { get; } = DetectPlatform();

        public static int targetFrameRate { get; set; } = -1;

        public static string version
        {
            get
            {
                // Unlike Unity's project version, this gives the entry assembly's version, or
                // empty when none.
                Assembly entry = Assembly.GetEntryAssembly();
                Version v = entry == null ? null : entry.GetName().Version;
                return v == null ? string.Empty : v.ToString();
            }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        // There is no network here.
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.NotReachable; }
        }

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "PersistentData");
                }
                return s_PersistentDataPath;
            }
        }

        // Nothing is opened here.
        public static void OpenURL(string url)
        {
        }

        private static RuntimePlatform DetectPlatform()
        {
            if (OperatingSystem.IsWindows())
            {
                return RuntimePlatform.WindowsPlayer;
            }
            if (OperatingSystem.IsMacOS())
            {
                return RuntimePlatform.OSXPlayer;
            }
            return RuntimePlatform.LinuxPlayer;
        }
    }
}
