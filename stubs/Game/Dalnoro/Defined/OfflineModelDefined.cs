// Stand-in for the client's OfflineModelDefined: a plain class; its patched methods have plain bodies.

namespace Dalnoro.Defined
{
    public class OfflineModelDefined
    {
        public void Init(byte[] bytes)
        {
        }
    }
}
