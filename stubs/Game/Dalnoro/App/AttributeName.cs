// Stand-in for the client's AttributeName: holds the fields the hot-fix reads.

namespace Dalnoro.App
{
    public class AttributeName
    {
        public static bool isNotFightArtifact(object p0)
        { return default; }
    }
}
