/*
 * Tracks one user's progress through an ordered list of achievement definitions against a single
 * step counter. getList and lastList hold definition ids, and the checks below test whether an id
 * is in them. The step counter together with the two lists decides which definition is current and
 * how many are complete.
 */
using System;
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Invitation
{
    public class InvitationAchieveInfo
    {

        public List<uint> getThisList = new List<uint>();
        public List<uint> getList = new List<uint>();
        public List<uint> lastList = new List<uint>();
        public List<uint> posList = new List<uint>();
        public uint step = 0;
        public uint userId = 0;
        public List<AchieveDefinition> defList;
        public uint group;

        /// <summary>
        /// Counts the definitions whose stepMax the current step has reached. For example, with
        /// stepMax values 1, 3 and 5 and a step of 3, the result is 2. A null defList gives 0.
        /// </summary>
        public int GetCompleteNum()
        {
            if (defList == null)
            {
                return 0;
            }
            int count = 0;
            for (int i = 0; i < defList.Count; i++)
            {
                if (defList[i].stepMax <= step)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Scans the definitions in order, and the first match wins. A definition in neither list
        /// is returned at once. Otherwise, unless isDirectGet is set, the first definition whose
        /// stepMax is not yet reached is returned. For example, take A (stepMax 2) in getList and B
        /// (stepMax 5) in neither list, with a step of 3. A is skipped because 3 ≥ 2, so B is
        /// returned. defList must be non-null and non-empty, because the fallback reads index Count
        /// - 1.
        /// </summary>
        public AchieveDefinition GetNowDef(bool isDirectGet)
        {
            for (int i = 0; i < defList.Count; i++)
            {
                AchieveDefinition def = defList[i];
                if (getList.IndexOf(def.id) == -1 && lastList.IndexOf(def.id) == -1)
                {
                    return def;
                }
                if (step < def.stepMax && !isDirectGet)
                {
                    return def;
                }
            }
            return defList[defList.Count - 1];
        }

        /// <summary> 是否已完成成就 不需要领成就奖励 </summary>
        public bool IsGet(AchieveDefinition def)
        {
            if (def == null)
            {
                return true;
            }
            // A null def reports true. Otherwise the def counts as obtained if its id is in either
            // list.
            if (getList.IndexOf(def.id) == -1 && lastList.IndexOf(def.id) == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary> 是否已完成成就 需要领成就奖励 </summary>
        public bool IsGetMy(AchieveDefinition def)
        {
            if (def == null)
            {
                return true;
            }
            if (getList.IndexOf(def.id) == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary> 是否已完成成就 需要领成就奖励 它的上阶段 </summary>
        public bool IsGetLast(AchieveDefinition def)
        {
            if (def == null)
            {
                return true;
            }
            if (lastList.IndexOf(def.id) == -1)
            {
                return false;
            }
            return true;
        }
    }
}
