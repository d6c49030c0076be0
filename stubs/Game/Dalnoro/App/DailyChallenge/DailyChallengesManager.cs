// Stand-in for the client's DailyChallengesManager: the daily challenge records and open types.
// Left empty: ReqMopUp (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.Duplicate;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.DailyChallenge
{
    public static class DailyChallengesManager
    {
        public static Action<BattleResultInfo, int> OnMopUpEvent;
        public static Action OnGetRecordInfoEvent;
        public static LevelDefinition fightLevelDefinition;
        public static List<DailyChallengeType> openTypes = new List<DailyChallengeType>();
        public static Dictionary<int, DailyChallengeRecordInfo> records = new Dictionary<int, DailyChallengeRecordInfo>();
        public static Dictionary<int, int> leftTimes = new Dictionary<int, int>();
        public static HashSet<uint> passLevels = new HashSet<uint>();
        // The daily challenge levels' definitions, by (section, level), read from their table (DailyChallengeDefined.LevelTable).
        public static Dictionary<(int, int), DailyChallengeLevelDefinition> levelDefs = new Dictionary<(int, int), DailyChallengeLevelDefinition>();

        private static DailyChallengeLevelDefinition GetDailyChallengesDef(int sectionId, int levelId)
        {
            return levelDefs.TryGetValue((sectionId, levelId), out DailyChallengeLevelDefinition def) ? def : null;
        }

        private static void DispatchMopUpEvent(BattleResultInfo info, int times)
        {
            OnMopUpEvent?.Invoke(info, times);
        }

        public static List<DailyChallengeType> GetDailyChallengeTypes()
        {
            return new List<DailyChallengeType>((DailyChallengeType[])System.Enum.GetValues(typeof(DailyChallengeType)));
        }

        public static List<DailyChallengeType> GetAllOpenDailyChallengeType()
        {
            return new List<DailyChallengeType>(openTypes);
        }

        public static DailyChallengeRecordInfo GetBestRecordInfo(int sectionId)
        {
            return records.TryGetValue(sectionId, out DailyChallengeRecordInfo info) ? info : null;
        }

        public static bool IsHasTimes()
        {
            foreach (int times in leftTimes.Values)
            {
                if (times > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool GetIsPass(uint levelId)
        {
            return passLevels.Contains(levelId);
        }

        public static bool GetIsPass(int sectionId, int levelId)
        {
            return passLevels.Contains((uint)levelId);
        }

        // A drop at least twice its level's configured count is flagged with the rounded multiple (the rule src's
        // HotDailyChallengesManager.GetDailyChallengesRatio2 spells out for the same drops).
        public static void GetDailyChallengesRatio(BattleResultInfo duplicateResultInfo, int sectionId, int levelId)
        {
            DailyChallengeLevelDefinition def = GetDailyChallengesDef(sectionId, levelId);
            if (def == null)
            {
                return;
            }
            foreach (AwardInfoDefinition award in def.awards)
            {
                DuplicateDropBoxInfo drop = duplicateResultInfo.drops.Find(p => p.propertyType == award.type && p.id == award.id);
                int ratio = drop != null && drop.count > award.count ? (int)Math.Round((double)drop.count / award.count) : 0;
                if (ratio >= 2)
                {
                    drop.ratioFlag = ratio;
                }
            }
        }

        public static int GetFightWayTypeBySectionId(uint sectionId)
        {
            return (int)sectionId;
        }

        public static void ReqMopUp(int sectionId, int levelId, int times)
        {
        }
    }
}
