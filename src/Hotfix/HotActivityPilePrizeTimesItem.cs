/*
 * After the item's own Awake runs through __Hotfix_Awake, sets addOrder 3 on the UIPanel of the
 * item's private _uiSv scroll view.
 */
using Spine.Unity;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(ActivityPilePrizeTimesItem))]
    [AutoInitAndRelease]
    class HotActivityPilePrizeTimesItem
    {
        static wxb.Hotfix __Hotfix_Awake;

        [ReplaceFunction]
        static void Awake(ActivityPilePrizeTimesItem source)
        {
            __Hotfix_Awake.Invoke(source);
            UIScrollView _uiSv = ClassPrivateTool.GetPrivateField(source, "_uiSv", null) as UIScrollView;
            _uiSv.GetComponent<UIPanel>().addOrder = 3;
        }
    }
}
