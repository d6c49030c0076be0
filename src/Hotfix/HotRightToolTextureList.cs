/*
 * Redirects RightToolTextureList drag start and finish events. An item whose GameObject is named
 * "ActivityTreasuryPanel" forwards them to the ActivityTreasuryPanel held by a
 * HotfixActivityUsualPanel on its parent. Every other item runs its own handler.
 */
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(RightToolTextureList))]
    class HotRightToolTextureList
    {
        [ReplaceFunction]
        static void DragFinished(RightToolTextureList item)
        {
            // The name test decides the path; if the parent, the component or the treasury panel
            // is missing, the event is dropped and the item's own DragFinished does not run
            // either.
            if (item.gameObject.name == "ActivityTreasuryPanel")
            {
                if (item.transform.parent != null)
                {
                    var activityUsualPanel = item.transform.parent.GetComponent<HotfixActivityUsualPanel>();
                    if (activityUsualPanel != null && (activityUsualPanel.panel as ActivityTreasuryPanel) != null)
                    {
                        (activityUsualPanel.panel as ActivityTreasuryPanel).onDragFinished();
                    }
                }
            }
            else
            {
                item.DragFinished();
            }
        }

        [ReplaceFunction]
        static void OnDragStarted(RightToolTextureList item)
        {
            if (item.gameObject.name == "ActivityTreasuryPanel")
            {
                var activityUsualPanel = item.transform.parent.GetComponent<HotfixActivityUsualPanel>();
                if (activityUsualPanel != null && (activityUsualPanel.panel as ActivityTreasuryPanel) != null)
                {
                    (activityUsualPanel.panel as ActivityTreasuryPanel).onDragStarted();
                }
            }
            else
            {
                item.OnDragStarted();
            }
        }
    }
}
