/*
 * Three enums numbered from 1; FriendTeamMsgType repeats the four FriendTeamOp values with the
 * same numbers and adds ChangeName as 5.
 */
namespace Dalnoro.App.FriendTeam
{
    public enum FriendTeamOp
    {
        Dissolve = 1,
        Kick,
        Transfer,
        Quit
    }

    public enum FriendTeamMsgType
    {
        Dissolve = 1,
        Kick,
        Transfer,
        Quit,
        ChangeName
    }

    public enum FriendTeamTeamOp
    {
        Create = 1,
        ChangeName,
    }
}
