// Stand-in for the client's network-message logger: renders a message as text.
using Qingame.Sproto;

namespace Qingame.Utils
{
    public static class LogUtil
    {
        public static string TransformNetMesage(SpObject data, string title)
        {
            return title + (data != null ? data.ToString() : "null");
        }
    }
}
