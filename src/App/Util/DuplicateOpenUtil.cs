/*
 * Decides whether a duplicate is open in one of two ways. One overload checks an encoded section,
 * level and group condition against adventure progress. The other checks whether the current
 * fighting level lies inside a configured start and end range.
 */
using Dalnoro.App.Duplicate;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Util
{
    class DuplicateOpenUtil
    {
        /// <summary>
        /// 副本开启条件
        /// </summary>
        /// <param name="duplicate">string类型sectionId level group</param>
        /// <returns></returns>
        public static bool IsDuplicateOpen(string duplicate)
        {
            // An empty condition means there is no requirement, so the duplicate counts as open.
            if (string.IsNullOrEmpty(duplicate))
            {
                return true;
            }
            uint[] duplicateOpenInfo = duplicate.ToUintArray();
            // Fewer than three numbers counts as closed; otherwise any nonzero level status opens
            // it. The level number is narrowed to byte.
            if (duplicateOpenInfo.Length >= 3 && DuplicateManager.adventureHandler.GetLevelStatus(duplicateOpenInfo[0], (byte)duplicateOpenInfo[1], duplicateOpenInfo[2]) != 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Compares (section, level) pairs lexicographically. With start 2,5 and end 4,3, level 3,1
        /// is open, while 2,4 and 4,4 are not. Missing or short config, or no current level,
        /// returns false.
        /// </summary>
        public static bool IsDuplicateOpen()
        {
            var start = HotProjectDefined.duplicateStartLevel;
            var end = HotProjectDefined.duplicateEndLevel;
            if(start == null || start.Length < 2)
            {
                return false;
            }
            if(end == null || end.Length < 2)
            {
                return false;
            }
            LevelDefinition ld = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
            if (ld == null)
            {
                return false;
            }
            if (ld.sectionId < start[0])
            {
                return false;
            }
            if (ld.sectionId > end[0])
            {
                return false;
            }
            if (ld.sectionId == start[0] && ld.id < start[1])
            {
                return false;
            }
            if (ld.sectionId == end[0] && ld.id > end[1])
            {
                return false;
            }
            return true;
        }
    }
}
