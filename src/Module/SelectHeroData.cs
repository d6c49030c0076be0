/*
 * Returns the wish-hero definitions of an activity group filtered by unit camp, caching each
 * camp's list in _dic after the first build. Camp 0 keeps every definition whose unit is known.
 * Null is returned when the group has no definitions.
 */
using System.Collections.Generic;
using Dalnoro.Defined;
using Dalnoro.Defined.Hotfix;

namespace Dalnoro.Module
{
    class SelectHeroData
    {
        /// <summary>
        /// Keyed by camp only: once a camp is built, its cached list is returned for any group or
        /// activity id that still has definitions.
        /// </summary>
        Dictionary<int, List<ActivityGhostGachaGroupDefintion>> _dic;

        public SelectHeroData()
        {
            _dic = new Dictionary<int, List<ActivityGhostGachaGroupDefintion>>();
        }

        private void Init()
        {

        }

        public List<ActivityGhostGachaGroupDefintion> SelectIndex(int camp, uint group, uint activityId)
        {
            var ghostDefs = HotfixActivityDefined.GetActivityGhostGroupDefintion(activityId, group);
            if (ghostDefs == null || ghostDefs.Count <= 0)
            {
                return null;
            }

            if (!_dic.ContainsKey(camp))
            {
                var campDefs = new List<ActivityGhostGachaGroupDefintion>();
                for (int i = 0; i < ghostDefs.Count; i++)
                {
                    var def = ghostDefs[i];
                    var unitDef = UnitDefined.GetInstance().GetUnitDefinition(def.unitId);
                    // Definitions whose unitId has no unit definition are dropped, even for camp
                    // 0.
                    if (unitDef != null)
                    {
                        if (camp == 0 || unitDef.camp == camp)
                        {
                            campDefs.Add(def);
                        }
                    }
                }
                _dic[camp] = campDefs;
            }

            return _dic[camp];
        }
    }
}
