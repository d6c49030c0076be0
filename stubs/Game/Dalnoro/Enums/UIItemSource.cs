// Stand-in for the client's UIItemSource: what kind of thing an icon shows.
namespace Dalnoro.Enums
{
    public enum UIItemSource
    {
        ARITIFACT,
    }
}
