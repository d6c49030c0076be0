/*
 * Sort modes numbered from 1, so the enum's default value 0 matches no named member.
 */
namespace Dalnoro.App.Arena
{
    public enum NewTeamArenaSortType
    {
        Default = 1,
        Def = 2,
        Atk = 3
    }
}
