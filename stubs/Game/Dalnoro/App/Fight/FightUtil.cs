// Stand-in for the client's FightUtil: fight-setting helpers.
using System.Collections.Generic;

namespace Dalnoro.App.Fight
{
    public static class FightUtil
    {
        // True when the new setting differs from the stored one (another technique, or another hero or pet on a cell).
        public static bool IsSettingModifier(FightSettingInfo old, FightSettingInfo now)
        {
            if (old == null || now == null)
            {
                return old != now;
            }
            return old.techId != now.techId || !SamePositions(old.list, now.list) || !SamePositions(old.petList, now.petList);
        }

        private static bool SamePositions(List<FightPositionInfo> a, List<FightPositionInfo> b)
        {
            int countA = a == null ? 0 : a.Count;
            int countB = b == null ? 0 : b.Count;
            if (countA != countB)
            {
                return false;
            }
            for (int i = 0; i < countA; i++)
            {
                FightPositionInfo p = a[i];
                if (!b.Exists(q => q != null && p != null && q.cellIndex == p.cellIndex && q.uid == p.uid && q.unitId == p.unitId))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
