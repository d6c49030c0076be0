/*
 * Holds one gacha activity's state per sub-activity, keyed by sub id. GetSubInfo creates each
 * entry on demand and copies the type from the matching child definition. isJoin reports whether
 * any entry has been drawn.
 */
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivityCrazyGachaInfo
    {
        public uint id;
        public Dictionary<uint, ActivityCrazyGachaSubInfo> dict = new Dictionary<uint, ActivityCrazyGachaSubInfo>();
        public ActivityDefinition definition;
        public ActivityCrazyGachaInfo(uint id, ActivityDefinition definition)
        {
            this.id = id;
            this.definition = definition;
        }

        /// <summary>
        /// When no child has this subId, or the child is not a gacha definition, type keeps its
        /// default. The new entry is stored in either case.
        /// </summary>
        public ActivityCrazyGachaSubInfo GetSubInfo(uint subId)
        {
            ActivityCrazyGachaSubInfo info = null;

            if (!dict.TryGetValue(subId, out info))
            {
                info = new ActivityCrazyGachaSubInfo();
                info.subId = subId;
                if(definition != null)
                {
                    BaseChildActivityDefinition child = definition.childList.Find(p => p.subId == subId);
                    if(child != null)
                    {
                        var childDef = child as ActivityCrazyGachaDefinition;
                        if(childDef != null)
                        {
                            info.type = childDef.type;
                        }
                    }
                    
                    
                }
                dict[subId] = info;
            }
            return info;
        }

        /// <summary>
        /// Returns true once any existing sub-entry has a draw count above 0. Only entries already
        /// created through GetSubInfo are checked.
        /// </summary>
        public bool isJoin //是否参与过本期活动
        {
            get
            {
                foreach (var item in dict)
                {
                    if(item.Value.times > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
