// Stand-in for the client's StoryUnlockType: how a story is unlocked (StoryManager reads type 1 as a passed level).

namespace Dalnoro.Enums
{
    public static class StoryUnlockType
    {
        public const uint PASSLEVEL = 1;
    }
}
