// Stand-in for the client's GuideDefined: its config table, as loaded.

namespace Dalnoro.Defined
{
    public class GuideDefined
    {
        private static GuideDefined _instance;

        public static GuideDefined GetInstance()
        {
            return _instance ?? (_instance = new GuideDefined());
        }

        public enum FuncGuild : uint
        {
            首次开启战役界面 = 504,
        }
    }
}
