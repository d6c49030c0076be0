// Stand-in for the client's TopArenaFightGroupSupportInfo: the support each player of a fight group got (UserIdList and SupportGearList are parallel).
using System.Collections.Generic;

namespace Dalnoro.App.Arena
{
    public class TopArenaFightGroupSupportInfo
    {
        // Adds a bet to the player's total.
        public void Add(uint userId, int supportGear)
        {
            int i = UserIdList.IndexOf(userId);
            Set(userId, (i < 0 ? 0 : SupportGearList[i]) + supportGear);
        }
        public int FightGroup;
        // Replaces the player's total.
        public void Set(uint userId, int supportGear)
        {
            int i = UserIdList.IndexOf(userId);
            if (i < 0)
            {
                UserIdList.Add(userId);
                SupportGearList.Add(supportGear);
            }
            else
            {
                SupportGearList[i] = supportGear;
            }
        }
        public List<int> SupportGearList = new List<int>();
        public List<uint> UserIdList = new List<uint>();
    }
}
