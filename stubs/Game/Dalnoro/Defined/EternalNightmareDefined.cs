// Stand-in for the client's EternalNightmareDefined: the eternal nightmare table.

namespace Dalnoro.Defined
{
    public class EternalNightmareDefined
    {
        private static EternalNightmareDefined _instance;

        public static EternalNightmareDefined GetInstance()
        {
            return _instance ?? (_instance = new EternalNightmareDefined());
        }

        public uint topLevel;
    }
}
