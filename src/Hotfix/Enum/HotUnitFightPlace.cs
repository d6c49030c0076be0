/*
 * Holds a single integer constant naming one unit fight placement.
 */
using System;

namespace Hotfix.Enum
{
    public class HotUnitFightPlace
    {
        public const int newPet = 21;//新宠物上场
    }
}
