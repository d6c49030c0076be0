/*
 * Counts claims per shop day, from day 1 to maxDay. The loop count is the number of complete
 * rounds, and a day counts as claimed in the current round when its count exceeds that loop.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class DailyShopInfo
    {
        public uint lastSubId = 0;
        public DateTime lastTime = DateTime.MinValue;
        public Dictionary<uint, int> getAwardDict = new Dictionary<uint, int>();
        public uint id = 0;
        public uint maxDay = 0;

        public int loop
        {
            get
            {
                int loop = int.MaxValue;
                // Takes the minimum count over days 1 to maxDay. A missing day forces 0, and
                // maxDay 0 also yields 0. Example: counts {1:2, 2:1, 3:2} give loop 1.
                for (uint i = 1; i <= this.maxDay; i++)
                {
                    int val;
                    if (this.getAwardDict.TryGetValue(i, out val))
                    {
                        if (loop > val)
                        {
                            loop = val;
                        }
                    }
                    else
                    {
                        loop = 0;
                    }
                }
                if (loop == int.MaxValue)
                {
                    return 0;
                }
                return loop;
            }
        }

        public bool IsGeted(ActivityDailyShopDefinition def, int loop)
        {
            if (def == null)
            {
                return true;
            }
            int value;
            // A null definition counts as claimed. Example: loop 1 and a day count of 2 mean that
            // day was already taken this round.
            return this.getAwardDict.TryGetValue(def.day, out value) && value > loop;
        }

        public void AddGetDay(uint day)
        {
            int value;
            if (this.getAwardDict.TryGetValue(day, out value))
            {
                this.getAwardDict[day] = value + 1;
            }
            else
            {
                this.getAwardDict[day] = 1;
            }
        }
    }
}
