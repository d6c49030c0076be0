// Stand-in for the client's DuplicateAutoPlayInfo: the idle auto-play of adventure levels and what it dropped.
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame.Sproto;

namespace Dalnoro.App.Duplicate
{
    /// <summary>
    /// CreateFromProto reads only FreeTimes, keeping the old count when it is missing. Choosing a
    /// level opens a new time span; GetAllTime sums whole seconds per span, counting to now while
    /// its end is not after its start.
    /// </summary>
    public class DuplicateAutoPlayInfo : BaseGameHotFixInfoExtend
    {
        public int freeTimes;
        public bool isStart;
        public DuplicateAutoPlayTimeInfo currentTimeInfo;
        public List<DuplicateAutoPlayTimeInfo> timeList = new List<DuplicateAutoPlayTimeInfo>();
        public List<DuplicateDropBoxInfo> dropList = new List<DuplicateDropBoxInfo>();
        public LevelDefinition currentAutoFightLevel;

        public static DuplicateAutoPlayInfo CreateFromProto(SpObject result, DuplicateAutoPlayInfo info)
        {
            info = info ?? new DuplicateAutoPlayInfo();
            info.freeTimes = result?["FreeTimes"]?.AsInt() ?? info.freeTimes;
            return info;
        }

        public static DuplicateAutoPlayInfo CreateFromProto3081(SpObject result)
        {
            return CreateFromProto(result, null);
        }

        public void ChooseLevelToAutoFight(uint fortId, uint levelId, byte difficulty)
        {
            currentTimeInfo = new DuplicateAutoPlayTimeInfo { fortId = fortId, levelId = levelId, difficulty = difficulty, startTime = DateTime.Now };
            timeList.Add(currentTimeInfo);
            isStart = true;
        }

        public LevelDefinition GetCurrentAutoFightLevelDefinition()
        {
            return currentAutoFightLevel;
        }

        // Seconds of auto-play over all the recorded spans.
        public long GetAllTime()
        {
            long all = 0;
            foreach (DuplicateAutoPlayTimeInfo time in timeList)
            {
                DateTime end = time.endTime > time.startTime ? time.endTime : DateTime.Now;
                all += (long)(end - time.startTime).TotalSeconds;
            }
            return all;
        }

        public bool HasAward()
        {
            return dropList.Count > 0;
        }

        public List<DuplicateDropBoxInfo> GetFixAward()
        {
            return dropList.FindAll(p => p.ratioFlag == 0f);
        }

        public void ClearDropAward()
        {
            dropList.Clear();
        }

        public void Clear()
        {
            isStart = false;
            currentTimeInfo = null;
            timeList.Clear();
            dropList.Clear();
        }
    }
}
