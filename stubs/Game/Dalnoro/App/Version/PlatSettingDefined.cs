// Stand-in for the client's platform settings: the values read from the platform XML.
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
