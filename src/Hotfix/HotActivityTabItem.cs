/*
 * Overrides ActivityTabItem.ShowActivityFlag only for flag type 5, and hands every other flag type
 * to the stored __Hotfix_ShowActivityFlag handle. For type 5 it reads the private "_flagGroup" and
 * "_flagDict" fields and shows the group only when the activity has an end time less than a day
 * away.
 */
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;
using System;
using Dalnoro;
using Qingame;
using Dalnoro.App;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(ActivityTabItem))]
    [AutoInitAndRelease]
    class HotActivityTabItem
    {
        static wxb.Hotfix __Hotfix_ShowActivityFlag;

        [ReplaceFunction]
        static void ShowActivityFlag(ActivityTabItem source)
        {
            if (source.Info.definition.flagType == 5)
            {
                Transform _flagGroup = ClassPrivateTool.GetPrivateField(source, "_flagGroup") as Transform;
                // When the group field is missing for type 5, nothing is shown or hidden and the
                // handle is not called either.
                if (_flagGroup != null)
                {
                    bool _flagGroupOn = false;
                    if (source.Info.endTime != DateTime.MinValue)
                    {
                        // Despite the name, this is the number of seconds left until the end time;
                        // it is negative once the end time has passed, so an expired activity
                        // still counts as under a day.
                        var liftDay = (source.Info.endTime - App.TimeDate.TimeManager.GetServerLocalDateTime()).TotalSeconds;

                        // 60*60*24 = 86400 seconds; for example, an end time 2 hours away gives
                        // 7200, which is below 86400, so the flag is shown.
                        if (liftDay < 60 * 60 * 24)
                        {
                            Dictionary<int, GameObject> _flagDict = ClassPrivateTool.GetPrivateField(source, "_flagDict") as Dictionary<int, GameObject>;

                            // Only the entry keyed 5 is turned on and the rest are turned off; if
                            // no key matches, _flagGroupOn stays false and the whole group is
                            // hidden.
                            foreach (var kv in _flagDict)
                            {
                                if (source.Info.definition.flagType == kv.Key)
                                {
                                    kv.Value.SetActive(true);
                                    _flagGroupOn = true;
                                    continue;
                                }

                                kv.Value.SetActive(false);
                            }

                        }
                    }


                    _flagGroup.gameObject.SetActive(_flagGroupOn);
                    return;
                }
            }
            else
            {
                __Hotfix_ShowActivityFlag.Invoke(source);
            }
        }
    }
}
