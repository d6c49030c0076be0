// Stand-in for the client's UIItemSource: what kind of thing an icon shows.
namespace Dalnoro.Enums
{
    public static class UIItemSource
    {
        // Passed as UpdateIconShow's award type. The client's number isn't known (src shows none);
        // 100 keeps it apart from AwardType's kinds (1 to 14).
        public const byte ARITIFACT = 100;
    }
}
