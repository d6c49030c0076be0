// Stand-in for the client's ChatSubType: the kinds of chat message within a channel.

namespace Dalnoro.Enums
{
    public enum ChatSubType : byte
    {
        Default = 0,
        Recruit = 1,
        Share = 2,
        Special = 3,
    }
}
