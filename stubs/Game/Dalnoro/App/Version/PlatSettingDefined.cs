// Stand-in for the client's platform settings: the values read from the platform XML (its root element's attributes).
// Its config file name (Table "platSetting") appears nowhere in src: the stand-in's own. The client reads it at its start (GlobalLogic.ReadTables).
// Left empty: ParseExtend (src's patches replace them and do not call them).
using System.IO;
using System.Xml;

namespace Dalnoro.App.Version
{
    public class PlatSettingDefined
    {
        public const string Table = "platSetting";

        private static PlatSettingDefined _instance;

        public string webPayUrl = "";

        public static PlatSettingDefined GetInstance()
        {
            return _instance ?? (_instance = new PlatSettingDefined());
        }

        // Reads the platform XML: its root element holds this platform's settings.
        public void Initialize(string xml)
        {
            using (XmlReader xr = XmlReader.Create(new StringReader(xml)))
            {
                xr.MoveToContent();
                webPayUrl = xr.GetAttribute("webPayUrl") ?? "";
                ParseExtend(xr);
            }
        }

        private void ParseExtend(XmlReader xr)
        {
        }
    }
}
