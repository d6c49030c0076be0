/*
 * Makes the guide mask panel close itself when the current function guide targets MainScenePanel,
 * checked two frames after Init and right after each mask click. Init stores the coroutine in a
 * static field that OnDisable stops and clears, so only the latest handle is kept. Exceptions in
 * the checks and while stopping are swallowed.
 */
using UnityEngine;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Module.GuideMaskPanel))]
    internal class HotGuideMaskPanel
    {
        static Coroutine _coroutine;
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnMaskClick;
        private static wxb.Hotfix __Hotfix_OnDisable;

        [wxb.ReplaceFunction]
        public static void Init(Dalnoro.Module.GuideMaskPanel panel, object obj = null, bool isResume = false)
        {
            __Hotfix_Init.Invoke(panel, obj, isResume);
            _coroutine = Qingame.Utils.Tick.StartCoroutineInvoke(StartCoroutineInvoke());
        }


        [wxb.ReplaceFunction]
        public static void OnMaskClick(Dalnoro.Module.GuideMaskPanel panel, GameObject go)
        {
            __Hotfix_OnMaskClick.Invoke(panel, go);
            // Repeats the coroutine's condition. Any null in the guide chain fails the condition
            // instead of throwing, and other exceptions are ignored.
            try
            {
                var funcGuideGroup = Dalnoro.App.Guide.GuideManager.currentFuncGuide;
                if (funcGuideGroup != null && funcGuideGroup.controller != null && funcGuideGroup.controller.guideInfo != null && funcGuideGroup.controller.guideInfo.panelName == "MainScenePanel")
                {
                    App.UI.UIManager.HideModule("GuideMaskPanel", true);
                }
            }
            catch
            {
            }

        }

        [wxb.ReplaceFunction]
        public static void OnDisable(Dalnoro.Module.GuideMaskPanel panel)
        {
            __Hotfix_OnDisable.Invoke(panel);
            try
            {
                if (_coroutine != null)
                {
                    Qingame.Utils.Tick.StopCoroutineInvoke(_coroutine);
                    _coroutine = null;
                }
            }
            catch
            {
            }
        }

        static System.Collections.IEnumerator StartCoroutineInvoke()
        {
            // If the panel is disabled within these two frames, OnDisable stops the coroutine and
            // the check never runs.
            yield return null;
            yield return null;
            try
            {
                var funcGuideGroup = Dalnoro.App.Guide.GuideManager.currentFuncGuide;
                if (funcGuideGroup != null && funcGuideGroup.controller != null && funcGuideGroup.controller.guideInfo != null && funcGuideGroup.controller.guideInfo.panelName == "MainScenePanel")
                {
                    App.UI.UIManager.HideModule("GuideMaskPanel", true);
                }
            }
            catch
            {
            }
        }
    }
}
