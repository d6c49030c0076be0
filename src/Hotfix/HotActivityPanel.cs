/*
 * Replaces ActivityPanel's Init and ChildPanelOper. Init loads the dynamic background and works
 * out which center tab and activity to open from the loosely typed obj argument. It then wires the
 * center group's selection callback to the panel's private SelectItem and passes the choice to
 * SetCenterType along with HotfixCenterType's list for that type. ChildPanelOper lets the wrapped
 * method create the child panel and then strips the clone suffix from its name.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.Guide;
using Dalnoro.App.Loader;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using System;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(ActivityPanel))]
    [AutoInitAndRelease]
    class HotActivityPanel
    {
        static wxb.Hotfix __Hotfix_ChildPanelOper;

        [ReplaceFunction]
        public static void Init(ActivityPanel source, object obj = null, bool isResume = false)
        {
            UIDynamicLoader _bgDynamic = ClassPrivateTool.GetPrivateField(source, "_bgDynamic") as UIDynamicLoader;
            ActivityCenterGroup _activityCenterGroup = ClassPrivateTool.GetPrivateField(source, "_activityCenterGroup") as ActivityCenterGroup;

            // Builds a delegate bound to this panel's private SelectItem. Delegate equality lets
            // the -= calls remove a handler added by an earlier Init.
            Action<ActivityTabItem> selectItem = ClassPrivateTool.GetDelegate(typeof(Action<ActivityTabItem>), "SelectItem", source.GetType(), source) as Action<ActivityTabItem>;
            _bgDynamic.Init("Dynamic/Bg", DynamicBgFixedId.BaseActivity);
            _activityCenterGroup.goCallBack -= selectItem;

            // These defaults apply when obj is null or matches no case: the Festival tab, no
            // activity (0) and the Modern style.
            CenterType type = CenterType.Festival;

            uint newActivityId = 0;
            ActivityPanelType styleType = ActivityPanelType.Modern;
            // obj may be a CenterType, a byte cast to CenterType, an ActivityPanelType, an
            // ActivityInfo, or a uint activity id. The last two also select the activity's own
            // center type.
            if (obj is CenterType)
            {
                type = (CenterType)obj;
            }
            else if (obj is byte)
            {
                type = (CenterType)(byte)obj;
            }
            else if (obj is ActivityPanelType)
            {
                styleType = (ActivityPanelType)obj;
            }
            else if (obj is ActivityInfo)
            {
                ActivityInfo info = obj as ActivityInfo;
                if (info != null)
                {
                    newActivityId = info.id;
                    type = info.definition.centerFlag;
                }
            }
            else if (obj is uint)
            {
                ActivityInfo info = ActivityManager.GetActivityInfo((uint)obj);
                if (info != null)
                {
                    newActivityId = info.id;
                    type = info.definition.centerFlag;
                }
            }
            // Removing before adding leaves exactly one subscription even when Init runs again on
            // resume.
            _activityCenterGroup.goCallBack -= selectItem;
            _activityCenterGroup.goCallBack += selectItem;
            _activityCenterGroup.gameObject.SetActive(true);

            // While a guide is running, activity 401101 overrides whatever obj chose, provided
            // that activity exists.
            if (GuideManager.isGuiding)
            {
                ActivityInfo activityInfo = ActivityManager.GetActivityInfo(401101);
                if (activityInfo != null)
                {
                    newActivityId = 401101;
                    type = activityInfo.definition.centerFlag;
                }
            }
            _activityCenterGroup.SetCenterType(type, newActivityId, HotfixCenterType.GetList(type));
        }

        [ReplaceFunction]
        private static BaseActivityPanel ChildPanelOper(ActivityPanel source, ActivityInfo info)
        {
            BaseActivityPanel childPanel = __Hotfix_ChildPanelOper.Invoke(source, info) as BaseActivityPanel;
            if (childPanel != null)
            {
                // Unity appends "(Clone)" to instantiated objects. Removing it gives the child
                // panel its prefab's name.
                childPanel.gameObject.name = childPanel.gameObject.name.Replace("(Clone)", "");
            }

            return childPanel;

        }


    }
}
