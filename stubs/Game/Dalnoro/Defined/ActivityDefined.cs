// Stand-in for the client's ActivityDefined: the activity config table (main activities by id, each with its child rows).
using System;
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityDefined
    {
        private static readonly ActivityDefined _instance = new ActivityDefined();

        public Dictionary<uint, ActivityDefinition> activityMap = new Dictionary<uint, ActivityDefinition>();

        public static ActivityDefined GetInstance()
        {
            return _instance;
        }

        public ActivityDefinition GetActivityDefinition(uint id)
        {
            ActivityDefinition def;
            activityMap.TryGetValue(id, out def);
            return def;
        }

        public BaseChildActivityDefinition GetChildActivityDefinition(ActivityDefinition def, uint subId)
        {
            if (def == null || def.childList == null)
            {
                return null;
            }
            return def.childList.Find(p => p.subId == subId);
        }

        public ActivityShopDefinition GetShopDefById(uint id, uint subId)
        {
            return GetChildActivityDefinition(GetActivityDefinition(id), subId) as ActivityShopDefinition;
        }

        // Hands a parsed child list to its main activity; rows added to the list later belong to it too.
        public void SetMainActivity(List<BaseChildActivityDefinition> childList, uint id)
        {
            ActivityDefinition def = GetActivityDefinition(id);
            if (def != null)
            {
                def.childList = childList;
            }
        }

        // The columns every child row has.
        public void PhaseChildCommonXml(BaseChildActivityDefinition def, BS2Info info, int[] node)
        {
            if (def == null || info == null)
            {
                return;
            }
            string v;
            uint u;
            int i;
            if (info.TryGetValue(node, "id", out v) && uint.TryParse(v, out u))
            {
                def.id = u;
            }
            if (info.TryGetValue(node, "subId", out v) && uint.TryParse(v, out u))
            {
                def.subId = u;
            }
            if (info.TryGetValue(node, "des", out v))
            {
                def.des = v;
            }
            if (info.TryGetValue(node, "processType", out v) && int.TryParse(v, out i))
            {
                def.processType = i;
            }
            if (info.TryGetValue(node, "limit", out v) && int.TryParse(v, out i))
            {
                def._limit = i;
            }
        }
    }
}
