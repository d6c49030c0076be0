// Stand-in for the client's OfflineModelDefined: a plain class; its patched methods have plain bodies.
// Its config file name (Table "offlineModel") appears nowhere in src: the stand-in's own. The client reads it at its start (GlobalLogic.ReadTables).
// Left empty: Init (src's patches replace them and do not call them).

namespace Dalnoro.Defined
{
    public class OfflineModelDefined
    {
        public const string Table = "offlineModel";

        private static OfflineModelDefined _instance;

        public static OfflineModelDefined GetInstance()
        {
            return _instance ?? (_instance = new OfflineModelDefined());
        }

        public void Init(byte[] bytes)
        {
        }
    }
}
