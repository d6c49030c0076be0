// Stand-in for the client's GuildNameType: which guild text is changed.

namespace Dalnoro.Enums
{
    public enum GuildNameType : byte
    {
        Name = 1,
        Notice = 2,
        Des = 3,
    }
}
