// Stand-in for the client's FriendCompareHandler: a practice fight against a friend.
using Dalnoro.App.Arena;

namespace Dalnoro.App.Duplicate
{
    public class FriendCompareHandler
    {
        public ArenaPlayerInfo arenaPlayerInfo;
        public uint userId;
        public bool isSkipFight;
        public bool isSettled;

        public void Enter(uint userId, bool isSkipFight)
        {
            this.userId = userId;
            this.isSkipFight = isSkipFight;
            isSettled = false;
        }

        public void ReqSettle(bool isSkipFight = false)
        {
            isSettled = true;
        }
    }
}
