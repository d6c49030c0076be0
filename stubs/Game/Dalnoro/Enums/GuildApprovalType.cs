// Stand-in for the client's GuildApprovalType: how a guild takes members.

namespace Dalnoro.Enums
{
    public enum GuildApprovalType : byte
    {
        Approve = 0,
        JoinLevel = 1,
    }
}
