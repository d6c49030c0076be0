// Stand-in for the client's system time definitions: tables are read by the hot-fix's patches of these readers; the stand-in reads nothing.
// Its config file name (Table "systemTime") appears nowhere in src: the stand-in's own. The client reads it at its start (GlobalLogic.ReadTables).
// Left empty: Initialize (src's patches replace them and do not call them).
namespace Dalnoro.Defined
{
    public class SystemTimeDefined
    {
        public const string Table = "systemTime";

        private static SystemTimeDefined _instance;

        public static SystemTimeDefined GetInstance()
        {
            return _instance ?? (_instance = new SystemTimeDefined());
        }

        // The client's loading of this class's tables: each given table goes to its reader.
        public void Load()
        {
            DefinedManager.ReadXml(Table, Initialize);
        }

        private void Initialize(string xml)
        {
        }
    }
}
