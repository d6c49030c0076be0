// Stand-in for the client's UIAlign: where a tip is placed against its icon.
namespace Dalnoro.Enums
{
    public enum UIAlign
    {
        Center,
    }
}
