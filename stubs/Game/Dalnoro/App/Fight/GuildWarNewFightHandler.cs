// Stand-in for the client's GuildWarNewFightHandler: keeps what it is given and hands it back.

namespace Dalnoro.App.Fight
{
    public class GuildWarNewFightHandler : FightHotfixHandler
    {
    }
}
