// Stand-in for the client's InteractionDefined: its config table, as loaded.
// Its config file name (Table "interaction") appears nowhere in src: the stand-in's own. The client reads it at its start (GlobalLogic.ReadTables).
// Left empty: Initialize (src's patches replace them and do not call them).
using Dalnoro.App;

namespace Dalnoro.Defined
{
    public class InteractionDefined
    {
        public const string Table = "interaction";

        private static InteractionDefined _instance;

        public static InteractionDefined GetInstance()
        {
            return _instance ?? (_instance = new InteractionDefined());
        }

        public void Initialize(byte[] bytes)
        {
        }
    }
}
