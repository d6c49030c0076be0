// Stand-in for the client's DefinedManager: the config files the host gave it, by name.
using System;
using System.Collections.Generic;
using System.Text;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public static class DefinedManager
    {
        // Config bytes by file name, and a table's XML text where the host gave it as text (its callers parse that instead).
        public static Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        public static Dictionary<string, string> xmls = new Dictionary<string, string>();
        public static bool isInstanced;

        public static bool TryByteStream2(string name, out byte[] bytes, out string xml)
        {
            xml = null;
            bytes = null;
            if (name == null)
            {
                return false;
            }
            bool found = files.TryGetValue(name, out bytes);
            return xmls.TryGetValue(name, out xml) || found;
        }

        // The client's reading of a table read whole: its reader is handed the config's bytes (XML text given as text is turned
        // into bytes first, as src does with TryByteStream2's second answer). A table the host did not give is not read.
        public static void Read(string name, Action<byte[]> reader)
        {
            byte[] bytes;
            string xml;
            if (TryByteStream2(name, out bytes, out xml))
            {
                reader(string.IsNullOrEmpty(xml) ? bytes : ConfigUtil.XmlToByteStream2(xml));
            }
        }

        // A table read whole from its XML text.
        public static void ReadXml(string name, Action<string> reader)
        {
            byte[] bytes;
            string xml;
            if (TryByteStream2(name, out bytes, out xml))
            {
                reader(string.IsNullOrEmpty(xml) ? Encoding.UTF8.GetString(bytes ?? new byte[0]) : xml);
            }
        }

        // A table of rows: each row of its config is handed to the row reader, in the config's order.
        public static void ReadRows(string name, Action<BS2Info, int[]> row)
        {
            Read(name, bytes =>
            {
                BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
                foreach (int[] node in info.nodeList)
                {
                    row(info, node);
                }
                info.Clear();
            });
        }

        public static void Instances3()
        {
            isInstanced = true;
        }
    }
}
