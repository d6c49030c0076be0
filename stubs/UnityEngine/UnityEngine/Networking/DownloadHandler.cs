// Stand-in for UnityEngine.Networking.DownloadHandler: the body a request received (none, with no network).
namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data
        {
            get { return null; }
        }

        public string text
        {
            get { return null; }
        }
    }
}
