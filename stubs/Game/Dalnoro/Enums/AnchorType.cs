// Stand-in for the client's AnchorType: the names of the UI anchors under the root.

namespace Dalnoro.Enums
{
    public static class AnchorType
    {
        public static string GetAnchorName(string type)
        {
            return type;
        }
    }
}
