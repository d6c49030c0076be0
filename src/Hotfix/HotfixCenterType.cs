/*
 * Maps centre types to fixed id groups. The VirtualDreamland and HeroPath families each have three
 * members. GetNotifyList and GetList return the whole family for any member, and GetNotify returns
 * the single id at that member's position in GetNotifyList's list. Each call allocates a new list
 * or array.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    public class HotfixCenterType
    {
        /// <summary>
        /// Returns the three notify ids of the family containing centerType, in family order, or an
        /// empty list for any other type; for example, HeroPathTeamTwo gives 189, 190, 191.
        /// </summary>
        public static List<int> GetNotifyList(CenterType centerType)
        {
            switch (centerType)
            {
                case CenterType.VirtualDreamlandPersonal:
                case CenterType.VirtualDreamlandTeam:
                case CenterType.VirtualDreamlandAll:
                    return new List<int> { 39, 81, 98 };
                case CenterType.HeroPathPersionOne:
                case CenterType.HeroPathPersionTwo:
                case CenterType.HeroPathPersionThree:
                    return new List<int> { 183, 184, 185 };
                case CenterType.HeroPathTeamOne:
                case CenterType.HeroPathTeamTwo:
                case CenterType.HeroPathTeamThree:
                    return new List<int> { 189, 190, 191 };
            }
            return new List<int>();
        }

        /// <summary>
        /// Returns the byte values of all three members of centerType's family; any other type
        /// comes back alone, so the result is never empty.
        /// </summary>
        public static byte[] GetList(CenterType centerType)
        {
            switch (centerType)
            {
                case CenterType.VirtualDreamlandPersonal:
                case CenterType.VirtualDreamlandTeam:
                case CenterType.VirtualDreamlandAll:
                    return new byte[] { (byte)CenterType.VirtualDreamlandPersonal, (byte)CenterType.VirtualDreamlandTeam, (byte)CenterType.VirtualDreamlandAll };
                case CenterType.HeroPathPersionOne:
                case CenterType.HeroPathPersionTwo:
                case CenterType.HeroPathPersionThree:
                    return new byte[] { (byte)CenterType.HeroPathPersionOne, (byte)CenterType.HeroPathPersionTwo, (byte)CenterType.HeroPathPersionThree };
                case CenterType.HeroPathTeamOne:
                case CenterType.HeroPathTeamTwo:
                case CenterType.HeroPathTeamThree:
                    return new byte[] { (byte)CenterType.HeroPathTeamOne, (byte)CenterType.HeroPathTeamTwo, (byte)CenterType.HeroPathTeamThree };
                default:
                    return new byte[] { (byte)centerType };
            }
        }

        /// <summary>
        /// Single-member form of GetNotifyList: the value matches the member's position in that
        /// list, so VirtualDreamlandTeam gives 81, the second of 39, 81, 98. Types outside the
        /// three families give 0.
        /// </summary>
        public static int GetNotify(CenterType centerType)
        {
            switch (centerType)
            {
                case CenterType.VirtualDreamlandPersonal:
                    return 39;
                case CenterType.VirtualDreamlandTeam:
                    return 81;
                case CenterType.VirtualDreamlandAll:
                    return 98;
                case CenterType.HeroPathPersionOne:
                    return 183;
                case CenterType.HeroPathPersionTwo:
                    return 184;
                case CenterType.HeroPathPersionThree:
                    return 185;
                case CenterType.HeroPathTeamOne:
                    return 189;
                case CenterType.HeroPathTeamTwo:
                    return 190;
                case CenterType.HeroPathTeamThree:
                    return 191;
            }
            return 0;
        }
    }
}
