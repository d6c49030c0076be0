// Stand-in for the client's ClickShowType: how a title or honour reacts to a click.

namespace Dalnoro.Enums
{
    public enum ClickShowType : byte
    {
        None = 0,
        Personal = 1,
    }
}
