/*
 * Keeps extra per-activity values keyed by slot number; a group counts as activated only when slot
 * 1 exists and holds a nonzero value.
 */
using System.Collections.Generic;

namespace Dalnoro.Hotfix
{
    public class ActivityDoctorLabExInfo
    {
        public bool IsActivationGroup1()
        {
            uint maexValue;
            if (maexDic.TryGetValue(1, out maexValue) && maexValue != 0)
            {
                return true;
            }

            return false;
        }

        public Dictionary<uint, uint> maexDic = new Dictionary<uint, uint>();
    }
}
