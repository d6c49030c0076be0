// Stand-in for the client's FriendCompareHandler: a practice fight against a friend.
using System;
using Dalnoro.App.Arena;

namespace Dalnoro.App.Duplicate
{
    /// <summary>
    /// Enter and ReqSettle only set fields and raise no event.
    /// </summary>
    public class FriendCompareHandler
    {
        public ArenaPlayerInfo arenaPlayerInfo;
        public uint userId;
        public bool isSkipFight;
        public bool isSettled;
        public Action<BattleResultInfo> OnFinish;
        public Action<int> OnFinishError;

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

        private void DispatchFinish(BattleResultInfo info)
        {
            OnFinish?.Invoke(info);
        }

        private void DispatchFinishError(int error)
        {
            OnFinishError?.Invoke(error);
        }
    }
}
