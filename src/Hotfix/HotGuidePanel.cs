/*
 * Replaces several GuidePanel methods so that the guide's interactive target forwards long presses
 * as guide button clicks. A few frames after Init, the target's BoxCollider is switched off and on
 * again, and the jump button's layer follows the target. The static _panel, _coroutine1 and
 * _jumpCoroutine fields are shared across calls: Init sets _panel and starts the collider
 * coroutine, OnTimeTick restarts the jump coroutine, and OnDisable clears all three. When
 * isTestGuideJump holds, the jump button is forced visible and clicking it asks whether to skip
 * everything or only the current step. GuidePanel's private fields are read by string name, so the
 * names must match that class.
 */
#region

using System.Collections;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Guide;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Version;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using wxb;

#endregion

namespace Dalnoro.Hotfix
{
    

[AutoInitAndRelease]
    [ReplaceType(typeof(GuidePanel))]
    internal class HotGuidePanel
    {
        /// <summary>
        /// Collider-refresh coroutine started by Init; OnDisable stops it and sets it to null.
        /// </summary>
        private static Coroutine _coroutine1;
        /// <summary>
        /// Panel last passed to Init. OnLongPress and the collider coroutine read it, and OnDisable
        /// sets it to null, which turns both into no-ops.
        /// </summary>
        private static GuidePanel _panel;
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_OnTimeTick;
        
        /// <summary>
        /// True only on a debug build connected to a server whose id is below 3000. It gates alert
        /// preloading, jump button visibility and the skip prompt in OnJumpBtnClick.
        /// </summary>
        public static bool isTestGuideJump
        {
            get { return UserManager.serverId < 3000 && VersionManager.isDebug; }
        }

        [ReplaceFunction]
        private static void Awake(GuidePanel panel)
        {
            __Hotfix_Awake.Invoke(panel);
        }

        [ReplaceFunction]
        public static void Init(GuidePanel panel, object obj = null, bool isResume = false)
        {
            if (isTestGuideJump)
            {
                // Preloads the confirm alert that OnJumpBtnClick shows, and resets guideJumpTime
                // to 0.
                App.Loader.PreloadManager.AddUIModule("DefaultConfirmAlertPanel");
                FuncSpecialDefined.GetInstance().guideJumpTime = 0;
            }

            panel.SetPrivateField("_pointPos", new Vector2(10000, 10000));
            // Unsubscribes from the previous target before the __Hotfix_Init call can replace
            // _paramObj; otherwise the old target would keep forwarding long presses.
            var info = panel.GetPrivateField("_paramObj") as GuideUIParamObj;
            if (info != null && info.interactiveObj != null)
            {
                UIEventListener.Get(info.interactiveObj).onLongPress -= OnLongPress;
            }

            // Must run before _paramObj is read again, because the new target is only known after
            // this call.
            __Hotfix_Init.Invoke(panel, obj, isResume);
            _panel = panel;
            _coroutine1 = Tick.StartCoroutineInvoke(StartCoroutineInvoke());

            // If the target is unchanged, it was unsubscribed above, so calling Init again leaves
            // exactly one long-press subscription.
            info = panel.GetPrivateField("_paramObj") as GuideUIParamObj;
            if (info != null && info.interactiveObj != null)
            {
                UIEventListener.Get(info.interactiveObj).onLongPress += OnLongPress;
            }
        }

        /// <summary>
        /// Forwards a long press as a guide button click using the object's name, but only when the
        /// sender is still the current panel's interactive target. The state argument is not
        /// checked.
        /// </summary>
        private static void OnLongPress(GameObject go, bool state)
        {
            if (_panel != null)
            {
                var info = _panel.GetPrivateField("_paramObj") as GuideUIParamObj;
                if (info != null && info.interactiveObj == go)
                {
                    GuideManager.DispatchClickGuideButtonEven(go.name);
                }
            }
        }

        /// <summary>
        /// Waits three frames, then, if the panel still exists and is active, disables and
        /// re-enables the target's BoxCollider. The nested checks stop at the first null or
        /// inactive stage.
        /// </summary>
        private static IEnumerator StartCoroutineInvoke()
        {
            yield return null;
            yield return null;
            yield return null;
            if (_panel != null)
                if (_panel.gameObject != null)
                    if (_panel.gameObject.activeSelf)
                    {
                        var info = _panel.GetPrivateField("_paramObj") as GuideUIParamObj;
                        if (info != null && info.interactiveObj != null)
                        {
                            var box = info.interactiveObj.transform.GetComponent<BoxCollider>();
                            if (box != null)
                            {
                                box.enabled = false;
                                box.enabled = true;
                                Debug.LogWarning("interactiveObj:" + info.interactiveObj.name);
                            }
                        }
                    }
        }

        [ReplaceFunction]
        public static void OnDisable(GuidePanel panel)
        {
            // Unsubscribes before the __Hotfix_OnDisable call, while _paramObj still points at the
            // current target.
            var info = panel.GetPrivateField("_paramObj") as GuideUIParamObj;
            if (info != null && info.interactiveObj != null)
            {
                UIEventListener.Get(info.interactiveObj).onLongPress -= OnLongPress;
            }

            __Hotfix_OnDisable.Invoke(panel);
            // Clearing _panel makes any still-running collider coroutine and later long presses do
            // nothing.
            _panel = null;
            if (_coroutine1 != null)
            {
                Tick.StopCoroutineInvoke(_coroutine1);
                _coroutine1 = null;
            }
            if (_jumpCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_jumpCoroutine);
                _jumpCoroutine = null;
            }
        }

        [ReplaceFunction]
        private static void OnTimeTick(GuidePanel panel)
        {
            // After the __Hotfix_OnTimeTick call, the jump button is forced visible in test mode.
            // The jump coroutine is then restarted so only one layer update is pending at a time.
            __Hotfix_OnTimeTick.Invoke(panel);
            if (isTestGuideJump)
            {
                var jumpBtn = panel.GetPrivateField("_jumpBtn") as GameObject;
                jumpBtn.SetActive(true);
            }

            if (_jumpCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_jumpCoroutine);
                _jumpCoroutine = null;
            }
            _jumpCoroutine = Tick.StartCoroutineInvoke(JumpCoroutineInvoke(panel));
        }
        
        /// <summary>
        /// Pending jump-button layer update; OnTimeTick replaces it and OnDisable stops it.
        /// </summary>
        private static Coroutine _jumpCoroutine;
        /// <summary>
        /// Two frames later, if the panel is active in the hierarchy and the jump button is
        /// visible, this moves the button onto the target's layer. If the target is missing,
        /// inactive or has no BoxCollider, it uses LayerId.SystemAlert instead. It expects _jumpBtn
        /// and _paramObj to be set.
        /// </summary>
        private static IEnumerator JumpCoroutineInvoke(GuidePanel panel)
        {
            yield return null;
            yield return null;
            if (panel != null)
                if (panel.gameObject != null && panel.gameObject.activeInHierarchy)
                {
                    var jumpBtn = panel.GetPrivateField("_jumpBtn") as GameObject;
                    if (jumpBtn.activeSelf)
                    {
                        var paramObj = panel.GetPrivateField("_paramObj") as GuideUIParamObj;
                        if (paramObj.interactiveObj != null && paramObj.interactiveObj.activeSelf &&
                            paramObj.interactiveObj.GetComponent<BoxCollider>() != null)
                        {
                            TransformUtil.SetLayer(jumpBtn, paramObj.interactiveObj.layer);
                        }else
                        {
                            TransformUtil.SetLayer(jumpBtn, LayerId.SystemAlert);
                        }
                    }
                }
        }

        [ReplaceFunction]
        private static void OnJumpBtnClick(GuidePanel panel, GameObject go)
        {
            // The prompt is shown only in test mode and only while skip-all is not already in
            // progress; otherwise the click skips the current mask directly.
            if (isTestGuideJump && !FuncSpecialDefined.GetInstance().IsJumpAllGuide)
            {
                var info = new AlertInfo();
                // Confirm sets IsJumpAllGuide true only for the duration of StopMaskSkip, then
                // sets it false again. Cancel clears the flag first, so only the current step is
                // skipped.
                info.OnConfirm = o =>
                {
                    FuncSpecialDefined.GetInstance().IsJumpAllGuide = true;
                    GuideManager.StopMaskSkip();
                    FuncSpecialDefined.GetInstance().IsJumpAllGuide = false;
                };
                info.OnCancel = o =>
                {
                    FuncSpecialDefined.GetInstance().IsJumpAllGuide = false;
                    GuideManager.StopMaskSkip();
                };
                info.confirmLabel = LangDefined.GetText("跳过全部");
                info.cancelLabel = LangDefined.GetText("跳过当前");
                info.hideClose = false;
                info.message = LangDefined.GetText("跳过引导");
                // The alert is moved with the same layer rule as the jump button, so it follows
                // the guide's interactive object when that object is usable.
                UIManager.ShowModule("DefaultConfirmAlertPanel", info, string.Empty, 8);
                var module = UIManager.GetModule("DefaultConfirmAlertPanel");
                if (module != null && module.gameObject != null)
                {
                    var paramObj = panel.GetPrivateField("_paramObj") as GuideUIParamObj;
                    if (paramObj.interactiveObj != null && paramObj.interactiveObj.activeSelf &&
                        paramObj.interactiveObj.GetComponent<BoxCollider>() != null)
                    {
                        TransformUtil.SetLayer(module.gameObject, paramObj.interactiveObj.layer);
                    }
                    else
                    {
                        TransformUtil.SetLayer(module.gameObject, LayerId.SystemAlert);
                    }
                }
            }
            else
            {
                GuideManager.StopMaskSkip();
            }
        }
    }
}
