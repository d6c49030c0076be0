// Stand-in for the client's platform settings: the values read from the platform XML.
// Left empty: ParseExtend (src's patches replace them and do not call them).
using System.Xml;

namespace Dalnoro.App.Version
{
    public class PlatSettingDefined
    {
        private static PlatSettingDefined _instance;

        public string webPayUrl = "";

        public static PlatSettingDefined GetInstance()
        {
            return _instance ?? (_instance = new PlatSettingDefined());
        }

        private void ParseExtend(XmlReader xr)
        {
        }
    }
}
