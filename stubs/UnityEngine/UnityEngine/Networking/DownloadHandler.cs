// Stand-in for UnityEngine.Networking.DownloadHandler: the body a request received (none when the request failed).
namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text
        {
            get { return data != null ? System.Text.Encoding.UTF8.GetString(data) : null; }
        }
    }
}
