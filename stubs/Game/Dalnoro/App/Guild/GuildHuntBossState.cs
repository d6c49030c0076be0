// Stand-in for the client's GuildHuntBossState: whether a guild hunt boss is alive.

namespace Dalnoro.App.Guild
{
    public enum GuildHuntBossState : byte
    {
        Alive = 0,
        Killed = 1,
    }
}
