/*
 * Overrides the novice-activity red-point checks and the step setup. Initialize remembers
 * activityInfo.step, treating 0 as 1, runs __Hotfix_Initialize, then writes the remembered value
 * back, so step is never left at 0 whatever the hook does. The two IsRedPoint overloads search
 * noviceDict, keyed by activity id, for a NoviceInfo whose CanGetAward is true. The first overload
 * also requires the entry's day to be reached by info.step and filters by type, day and panel. The
 * second matches activityType 2 with the given subType and ignores days.
 */
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;
using System.Collections.Generic;
using wxb;

namespace Dalnoro.Hotfix 
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityNoviceHandler))]
    public class HotActivityNoviceHandler
    {
        private static wxb.Hotfix __Hotfix_Initialize;
        private static wxb.Hotfix __Hotfix_IsRedPoint_1;
        private static wxb.Hotfix __Hotfix_IsRedPoint_0;

        [ReplaceFunction]
        public static void Initialize(ActivityNoviceHandler handler, ActivityInfo activityInfo)
        {
            // A null activityInfo is passed through to the hook unchanged, and nothing is restored
            // afterwards.
            long step = 1;
            if (activityInfo != null)
            {
                step = activityInfo.step;
                if (step == 0)
                    step = 1;
            }
            __Hotfix_Initialize.Invoke(handler, activityInfo);
            if (activityInfo != null)
                activityInfo.step = step;
        }

        /// <summary>
        /// Each overload names its own hook field, because both share the method name IsRedPoint.
        /// </summary>
        [ReplaceFunction("__Hotfix_IsRedPoint_1")]
        public static bool IsRedPoint(ActivityNoviceHandler source, ActivityInfo info, int type = 0, int day = 0)
        {
            List<NoviceInfo> noviceList = new List<NoviceInfo>();
            // No entry for info.id means no red point.
            if (source.noviceDict.TryGetValue(info.id,out noviceList))
            {
                // Type 0 checks every entry, and 55 checks only entries of that type. Any other
                // type with a nonzero day matches that exact day. With day 0, KillMons matches
                // only KillMons entries, and any other type matches every entry not of type 55.
                // Every branch also requires day <= info.step.
                if(type == 0)
                {
                    return noviceList.Exists(x => x.CanGetAward && x.Definition.day <= info.step );
                }
                else if(type == 55)
                {
                    return noviceList.Exists(x => x.CanGetAward && x.Definition.type == type && x.Definition.day <= info.step);
                }
                else
                {
                    if (day != 0)
                    {
                        if (info != null && info.definition != null)
                        {
                            // On ActivityNovicePanel only activityType 1 entries count; on other
                            // panels type-55 entries are excluded instead; KillMons entries are
                            // excluded in both cases. For example, with day 3 and step 2 nothing
                            // matches, since 3 > 2.
                            if (info.definition.panelName == "ActivityNovicePanel")
                            {
                                return noviceList.Exists(x => x.CanGetAward && x.Definition.day == day && x.Definition.activityType == 1 && x.Definition.day <= info.step && (x.Definition.type != (int)ActivityPanelType.KillMons));
                            }
                            else
                            {
                                return noviceList.Exists(x => x.CanGetAward && x.Definition.day == day && x.Definition.day <= info.step && x.Definition.type != 55 && (x.Definition.type != (int)ActivityPanelType.KillMons));
                            }
                        }
                        else
                        {
                            return noviceList.Exists(x => x.CanGetAward && x.Definition.day == day && x.Definition.day <= info.step);
                        }
                    }
                    else
                    {
                        if (type == (int)ActivityPanelType.KillMons)
                        {
                            return noviceList.Exists(x => x.CanGetAward && x.Definition.day <= info.step && x.Definition.type == type);
                        }
                        else
                        {
                            return noviceList.Exists(x => x.CanGetAward && x.Definition.day <= info.step && x.Definition.type != 55);
                        }
                    }
                }
            }
            return false;
        }
        [ReplaceFunction("__Hotfix_IsRedPoint_0")]
        public static bool IsRedPoint(uint id, int subType)
        {
            List<NoviceInfo> noviceList;
            // Reads the shared ActivityManager.activityNoviceHandler rather than an instance. A
            // missing id or an empty list yields false, and null entries or null definitions are
            // skipped.
            ActivityManager.activityNoviceHandler.noviceDict.TryGetValue(id, out noviceList);
            if (noviceList != null && noviceList.Count > 0)
            {
                for (int i = 0; i < noviceList.Count; i++)
                {
                    NoviceInfo unit = noviceList[i];
                    if (unit != null && unit.Definition != null)
                    {
                        if (unit.Definition.activityType == 2 && unit.Definition.activitySubType == subType)
                        {
                            if (unit.CanGetAward)
                                return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
