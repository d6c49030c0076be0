/*
 * Stores one fighter's id, server fight type and name for a fight log. GetName turns an entry into
 * the name to show: an empty string for a null entry, the stored name for anyone
 * ProjectSetting.IsRobot does not accept with a non-zero id, and otherwise a robot name.
 */
using Dalnoro.Enum;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    public class FightLogInfoUserInfo
    {
        public uint userId;

        public int serverFightType;

        private string _userName;

        /// <summary>
        /// 玩家名字
        /// </summary>
        public string userName
        {
            set
            {
                _userName = value;
            }
        }

        public static string GetName(FightLogInfoUserInfo defLogUserInfo, int otherFightType, int fightType)
        {
            if (defLogUserInfo == null)
            {
                return string.Empty;
            }
            if (ProjectSetting.IsRobot(defLogUserInfo.userId) && defLogUserInfo.userId != 0)
            {
                // A robot's name depends on a fight type chosen in this order: a non-zero
                // fightType argument, then the entry's serverFightType if non-zero, then
                // otherFightType. For example, fightType 0, a stored value of 5 and otherFightType
                // 9 give 5.
                if (fightType == 0)
                {
                    if (defLogUserInfo.serverFightType == 0)
                    {
                        fightType = otherFightType;
                    }
                    else
                    {
                        fightType = defLogUserInfo.serverFightType;
                    }
                }
                return HotfixFightWayType.GetRobotName(defLogUserInfo.userId, fightType);
            }
            return defLogUserInfo._userName;
        }

    }
}
