// Stand-in for the client's UIShowMode: how a title or honour is shown.
namespace Dalnoro.Enums
{
    public enum UIShowMode : byte
    {
        MagnifyTitle,
    }
}
