// Stand-in for the client's NewTeamArenaOrderInfo: one member's place in a team-arena order.

namespace Dalnoro.App.Arena
{
    public class NewTeamArenaOrderInfo
    {
        public uint userId;
        public int posId;

        public NewTeamArenaOrderInfo(uint userId, int posId)
        {
            this.userId = userId;
            this.posId = posId;
        }

        public static int Sort(NewTeamArenaOrderInfo a, NewTeamArenaOrderInfo b)
        {
            return a.posId.CompareTo(b.posId);
        }
    }
}
