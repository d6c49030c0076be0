// Stand-in for the client's system time definitions: tables are read by the hot-fix's patches of these readers; the stand-in reads nothing.
// Left empty: Initialize (src's patches replace them and do not call them).
namespace Dalnoro.Defined
{
    public class SystemTimeDefined
    {
        private static SystemTimeDefined _instance;

        public static SystemTimeDefined GetInstance()
        {
            return _instance ?? (_instance = new SystemTimeDefined());
        }

        private void Initialize(string xml)
        {
        }
    }
}
