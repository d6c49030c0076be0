/*
 * Replaces GuideQueueController.GuideStartInvoke, the coroutine that starts the current guide
 * step. It first resumes time if an earlier step paused it, then waits the step's waitTime. It
 * proceeds only if the same step is still current, guiding is still on and the lock is off. It
 * then branches on guideInfo.type into a building, UI, screen-click, dialog, panel-show,
 * panel-hide, fight-dialog or time-pausing UI interaction. Controller state is read and written by
 * field name through ClassPrivateTool. A step that cannot start is reported with
 * SetGuideValueToServer(id, 1).
 */
#region

using System.Collections;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Dialog;
using Dalnoro.App.Fight;
using Dalnoro.App.Guide;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using wxb;

#endregion

namespace Dalnoro.Hotfix
{
[AutoInitAndRelease]
    [ReplaceType(typeof(GuideQueueController))]
    internal class HotGuideQueueController
    {
        private static wxb.Hotfix __Hotfix_GuideStartInvoke;

        [ReplaceFunction]
        public static IEnumerator GuideStartInvoke(GuideQueueController source)
        {
            // Snapshots taken before the wait; _isGuiding is read again after it, because it can
            // change meanwhile.
            var timePause = (bool)ClassPrivateTool.GetPrivateField(source, "_timePause");
            var isGuiding = (bool)ClassPrivateTool.GetPrivateField(source, "_isGuiding");
            var guideInfo = source.guideInfo;
            var listnerList = ClassPrivateTool.GetPrivateField(source, "listnerList") as System.Collections.Generic.List<GameObject>;
            // A pause left by an earlier type 7 step is undone first, so each step starts with
            // time running. The field is written back so the controller's own state agrees.
            if (timePause)
            {
                TimeScaleManager.Resume();
                timePause = false;
                ClassPrivateTool.SetPrivateField(source, "_timePause", timePause);
            }

            if (isGuiding && guideInfo != null)
            {
                // A positive waitTime waits in real seconds, unaffected by the time scale (for
                // example, 1.5 gives WaitForSecondsRealtime(1.5)). Zero waits one frame, and a
                // negative value does not wait at all.
                if (guideInfo.waitTime > 0)
                    yield return new WaitForSecondsRealtime(guideInfo.waitTime);
                else if (guideInfo.waitTime == 0) yield return null;

                // During the wait the step may have been replaced or guiding stopped. Comparing
                // source.guideInfo by reference with the snapshot makes a stale coroutine do
                // nothing.
                if (guideInfo != null && source.guideInfo == guideInfo &&
                    (bool)ClassPrivateTool.GetPrivateField(source, "_isGuiding"))
                {
                    var guideLock = (bool)ClassPrivateTool.GetPrivateField(source, "_guideLock");
                    if (!guideLock)
                    {
                        // Attaches the controller's private ClickAction to the object found at
                        // pathInfo and records it in listnerList. Nothing happens when the object
                        // is not found.
                        if (guideInfo.clickAction)
                        {
                            var button = GameObject.Find(guideInfo.pathInfo);
                            if (button != null)
                            {
                                // GetDelegate binds ClickAction to this controller instance, so
                                // the handler acts on the right controller.
                                var voidDelegate = ClassPrivateTool.GetDelegate(typeof(UIEventListener.VoidDelegate), "ClickAction", source.GetType(), source)
                                    as UIEventListener.VoidDelegate;
                                UIEventListener.Get(button).onClick += voidDelegate;
                                listnerList.Add(button);
                            }
                        }

                        // Each interactive branch (types 2, 1, 0 and 7) follows the same order on
                        // success: run guideAction, store _lastPanelName and _index, then call
                        // DispatchGuideStart.
                        if (guideInfo.type == 2)
                        {
                            // pos is a single number scaled onto both axes; for example, pos 1.2
                            // gives (1.2, 1.2).
                            if (GuideManager.StartBuildingInteractive(guideInfo, guideInfo.pathInfo,
                                Vector2.one * guideInfo.pos, 0, guideInfo.pointOffset))
                            {
                                if (guideInfo.guideAction != null) guideInfo.guideAction();
                                ClassPrivateTool.SetPrivateField(source, "_lastPanelName", guideInfo.panelName);
                                ClassPrivateTool.SetPrivateField(source, "_index", guideInfo.indexId);
                                ClassPrivateTool.CallPrivateMethod(source, "DispatchGuideStart", guideInfo.panelName, guideInfo.indexId);
                            }
                            else
                            {
                                Debugger.Log("未找到" + guideInfo.pathInfo + "=======================type:" + guideInfo.type);
                                GuideManager.SetGuideValueToServer(guideInfo.id, 1);
                            }
                        }
                        else if (guideInfo.type == 1)
                        {
                            // Type 1 passes false as the last argument; type 7 makes the same call
                            // with true.
                            if (GuideManager.StartUIInteractive(guideInfo, guideInfo.pathInfo,
                                Vector2.one * guideInfo.pos, 0, guideInfo.pointOffset, false))
                            {
                                if (guideInfo.guideAction != null) guideInfo.guideAction();
                                ClassPrivateTool.SetPrivateField(source, "_lastPanelName", guideInfo.panelName);
                                ClassPrivateTool.SetPrivateField(source, "_index", guideInfo.indexId);
                                ClassPrivateTool.CallPrivateMethod(source, "DispatchGuideStart", guideInfo.panelName, guideInfo.indexId);
                            }
                            else
                            {
                                Debugger.Log("未找到" + guideInfo.pathInfo + "=======================type:" + guideInfo.type);
                                GuideManager.SetGuideValueToServer(guideInfo.id, 1);
                            }
                        }
                        else if (guideInfo.type == 0)
                        {
                            // Type 0 has no target path and uses only position and offset.
                            if (GuideManager.StartClickScreenInteractive(guideInfo, Vector2.one * guideInfo.pos, 0,
                                guideInfo.pointOffset))
                            {
                                if (guideInfo.guideAction != null) guideInfo.guideAction();
                                ClassPrivateTool.SetPrivateField(source, "_lastPanelName", guideInfo.panelName);
                                ClassPrivateTool.SetPrivateField(source, "_index", guideInfo.indexId);
                                ClassPrivateTool.CallPrivateMethod(source, "DispatchGuideStart", guideInfo.panelName, guideInfo.indexId);
                            }
                            else
                            {
                                Debugger.Log("屏幕交互失败");
                                GuideManager.SetGuideValueToServer(guideInfo.id, 1);
                            }
                        }
                        else if (guideInfo.type == 3)
                        {
                            // Type 3 reports a null or empty dialogId. Otherwise it starts the
                            // dialog with no completion callback and does not call
                            // DispatchGuideStart.
                            if (guideInfo.dialogId == null || guideInfo.dialogId.Length == 0)
                            {
                                Debugger.Log("找不到引导对话");
                                GuideManager.SetGuideValueToServer(guideInfo.id, 1);
                            }
                            else
                            {
                                DialogManager.StartDialog(guideInfo.dialogId);
                            }
                        }
                        else if (guideInfo.type == 4)
                        {
                            // Type 4 shows the module named panelName and passes pathInfo as its
                            // parameter.
                            if (guideInfo.panelName != null)
                            {
                                Debugger.Log("guideInfo.pathInfo:" + guideInfo.pathInfo);
                                UIManager.ShowModule(guideInfo.panelName, guideInfo.pathInfo);
                            }
                            else
                            {
                                Debugger.Log("面板名配置为空");
                                GuideManager.SetGuideValueToServer(guideInfo.id, 1);
                            }
                        }
                        else if (guideInfo.type == 5)
                        {
                            // Type 5 hides panelName only if it is currently shown; if it is not
                            // shown, nothing is reported.
                            if (guideInfo.panelName != null)
                            {
                                if (UIManager.IsModuleView(guideInfo.panelName))
                                    UIManager.HideModule(guideInfo.panelName);
                            }
                            else
                            {
                                Debugger.Log("面板名配置为空");
                                GuideManager.SetGuideValueToServer(guideInfo.id, 1);
                            }
                        }
                        else if (guideInfo.type == 6)
                        {
                            // Type 6 checks only for null, so an empty dialogId still starts a
                            // dialog. The fight stays suspended until the dialog's callback
                            // resumes it and raises the first-skill-over event.
                            if (guideInfo.dialogId != null)
                            {
                                FightManager.isSuspend = true;
                                DialogManager.StartDialog(guideInfo.dialogId, () =>
                                {
                                    FightManager.isSuspend = false;
                                    GuideManager.DispatchGuideFirstSkillOver();
                                });
                            }
                            else
                            {
                                GuideManager.SetGuideValueToServer(guideInfo.id, 1);
                            }
                        }
                        else if (guideInfo.type == 7)
                        {
                            // Type 7 behaves like type 1 but also pauses time and records this in
                            // _timePause. The next GuideStartInvoke resumes time at its start. Any
                            // type not handled here falls through with no action.
                            if (GuideManager.StartUIInteractive(guideInfo, guideInfo.pathInfo,
                                Vector2.one * guideInfo.pos, 0, guideInfo.pointOffset, true))
                            {
                                if (guideInfo.guideAction != null) guideInfo.guideAction();
                                ClassPrivateTool.SetPrivateField(source, "_lastPanelName", guideInfo.panelName);
                                ClassPrivateTool.SetPrivateField(source, "_index", guideInfo.indexId);
                                TimeScaleManager.Pause();
                                timePause = true;
                                ClassPrivateTool.SetPrivateField(source, "_timePause", timePause);
                                ClassPrivateTool.CallPrivateMethod(source, "DispatchGuideStart", guideInfo.panelName, guideInfo.indexId);
                            }
                            else
                            {
                                Debugger.Log("未找到" + guideInfo.pathInfo + "=======================type:" + guideInfo.type);
                                GuideManager.SetGuideValueToServer(guideInfo.id, 1);
                            }
                        }
                    }
                }
            }
        }
    }
}
