// Stand-in for the client's DisplayDefine: display ids of the player panels.

namespace Dalnoro.Enums
{
    public static class DisplayDefine
    {
        public enum AboutUserDisplayId
        {
            OtherWorld = 1,
        }
    }
}
