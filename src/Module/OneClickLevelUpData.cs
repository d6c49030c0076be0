/*
 * Carries the result of a one-click level-up check: whether it can be done, the target record of
 * type T, the item cost list and two int lists. The hero and pet adapters cache these and pass the
 * two lists back with their level-up requests.
 */
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class OneClickLevelUpData<T> 
    {
        public bool canLevelUp;
        public T target;
        public List<AwardInfoDefinition> awardInfos;
        public List<int> type;
        public List<int> levelUp;

        public OneClickLevelUpData(bool canLevelUp, T target, List<AwardInfoDefinition> list,List<int> type,List<int> levelup)
        {
            this.canLevelUp = canLevelUp;
            this.target = target;
            this.awardInfos = list;
            this.type = type;
            this.levelUp = levelup;
        }
    }
}
