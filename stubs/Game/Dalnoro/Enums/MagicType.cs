// Stand-in for the client's MagicType enum: the kinds of hero magic slot; the members the hot-fix names.

namespace Dalnoro.Enums
{
    public enum MagicType
    {
        Artifact
    }
}
