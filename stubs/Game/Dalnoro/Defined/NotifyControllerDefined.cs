// Stand-in for the client's notify controller definitions: tables are read by the hot-fix's patches of these readers; the stand-in reads nothing.
// Its config file name (Table "notifyController") appears nowhere in src: the stand-in's own. The client reads it at its start (GlobalLogic.ReadTables).
// Left empty: Initialize (src's patches replace them and do not call them).
namespace Dalnoro.Defined
{
    public class NotifyControllerDefined
    {
        public const string Table = "notifyController";

        private static NotifyControllerDefined _instance;

        public static NotifyControllerDefined GetInstance()
        {
            return _instance ?? (_instance = new NotifyControllerDefined());
        }

        // The client's loading of this class's tables: each given table goes to its reader.
        public void Load()
        {
            DefinedManager.Read(Table, Initialize);
        }

        private void Initialize(byte[] bytes)
        {
        }
    }
}
