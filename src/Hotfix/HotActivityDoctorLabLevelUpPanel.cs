/*
 * Runs the stored Awake handle first, then configures the panel's private award preview list to
 * show the private award prefab horizontally in 110 by 110 cells, passing true as the final flag.
 */
using Qingame.Utils;
using System.Reflection;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using wxb;
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Utils;
using Dalnoro.Module;
using Dalnoro.Mount;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(global::Dalnoro.Module.ActivityDoctorLabLevelUpPanel))]
    class HotActivityDoctorLabLevelUpPanel
    {
        private static wxb.Hotfix __Hotfix_Awake;

        [ReplaceFunction]
        static new void Awake(global::Dalnoro.Module.ActivityDoctorLabLevelUpPanel source)
        {
            __Hotfix_Awake.Invoke(source);
            GameObject _awardItemPrefab = ClassPrivateTool.GetPrivateField(source, "_awardItemPrefab") as GameObject;
            AwardPreviewList _awardSv = ClassPrivateTool.GetPrivateField(source, "_awardSv") as AwardPreviewList;
            // Comes after the handle, so this configuration is what the list ends up with.
            _awardSv.ConfigScrollView(_awardItemPrefab, ArrangeDirection.Horizontal, 110f, 110f, 0f, 7, true);
        }
    }
}
