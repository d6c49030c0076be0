// Stand-in for the client's OfflineModelDefined: a plain class; its patched methods have plain bodies.
// Left empty: Init (src's patches replace them and do not call them).

namespace Dalnoro.Defined
{
    public class OfflineModelDefined
    {
        public void Init(byte[] bytes)
        {
        }
    }
}
