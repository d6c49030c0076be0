// Stand-in for the client's ImgNotifyDefined: its config table, as loaded.
// Left empty: InitializeToolBar, Initialize (src's patches replace them and do not call them).
using Dalnoro.App;

namespace Dalnoro.Defined
{
    public class ImgNotifyDefined
    {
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
