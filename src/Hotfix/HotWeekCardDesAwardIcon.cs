/*
 * After the replaced Init sets up the award icon, rewrites the icon's private _numLabel to show
 * the property name for the award's id and type.
 */
namespace Dalnoro.Hotfix
{
    using UnityEngine;
    using wxb;
    using Dalnoro;
    using Dalnoro.App.UI;
    using Dalnoro.Defined;
    using Dalnoro.Enums;
    using Dalnoro.Module;

    [AutoInitAndRelease]
    [ReplaceType(typeof(WeekCardDesAwardIcon))]
    class HotWeekCardDesAwardIcon
    {
        private static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        static void Init(WeekCardDesAwardIcon awardIcon, AwardInfoDefinition def)
        {
            __Hotfix_Init.Invoke(awardIcon, def);

            UILabel numLabel = awardIcon.GetPrivateField("_numLabel", null) as UILabel;
            // If the private field lookup finds no label, the text is left as the replaced Init
            // set it.
            if (numLabel != null)
            {
                numLabel.text = UIUtil.GetPropertyName(def.id, def.type);
            }
        }
    }
}
