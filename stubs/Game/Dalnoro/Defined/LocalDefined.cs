// Stand-in for the client's LocalDefined: its config table, as loaded.

namespace Dalnoro.Defined
{
    public class LocalDefined
    {
        private static LocalDefined _instance;

        public static LocalDefined GetInstance()
        {
            return _instance ?? (_instance = new LocalDefined());
        }

        public static string PlatformType;
    }
}
