// Stand-in for the client's config reader: a table's XML becomes a byte stream (here its UTF-8 text) and that a BS2Info.
using System.IO;
using System.Text;
using System.Xml;
using Qingame.Utils;

public static class ConfigUtil
{
    public static byte[] XmlToByteStream2(string xml)
    {
        return Encoding.UTF8.GetBytes(xml ?? "");
    }

    // Each child element of the root is one record; its attributes are the record's columns.
    public static BS2Info ByteStreamToInfo2(byte[] bytes)
    {
        BS2Info info = new BS2Info();
        if (bytes == null || bytes.Length == 0)
        {
            return info;
        }
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(Encoding.UTF8.GetString(bytes));
        foreach (XmlNode record in doc.DocumentElement.ChildNodes)
        {
            if (record.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            foreach (XmlAttribute attribute in record.Attributes)
            {
                if (!info.keys.Contains(attribute.Name))
                {
                    info.keys.Add(attribute.Name);
                }
            }
            int[] node = new int[info.keys.Count];
            for (int i = 0; i < node.Length; i++)
            {
                XmlAttribute attribute = record.Attributes[info.keys[i]];
                node[i] = -1;
                if (attribute != null)
                {
                    node[i] = info.values.Count;
                    info.values.Add(attribute.Value);
                }
            }
            info.nodeList.Add(node);
        }
        return info;
    }
}
