// Stand-in for the client's ImgNotifyDefined: its config table, as loaded.
// Its config file names (Table "imgNotify", ToolBarTable "imgNotifyToolBar") appear nowhere in src: the stand-in's own. The client reads them at its start (GlobalLogic.ReadTables).
// Left empty: InitializeToolBar, Initialize (src's patches replace them and do not call them).
using Dalnoro.App;

namespace Dalnoro.Defined
{
    public class ImgNotifyDefined
    {
        public const string Table = "imgNotify";
        public const string ToolBarTable = "imgNotifyToolBar";

        private static ImgNotifyDefined _instance;

        public static ImgNotifyDefined GetInstance()
        {
            return _instance ?? (_instance = new ImgNotifyDefined());
        }

        public void Initialize(byte[] bytes)
        {
        }

        public void InitializeToolBar(byte[] bytes)
        {
        }
    }
}
