// Stand-in for the client's FriendFuncType: where the player panel was opened from.

namespace Dalnoro.Enums
{
    public enum FriendFuncType
    {
        FriendTeam = 1,
    }
}
