using Dalnoro.App;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Guide;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Replaces CommonFuncGuide so guide completion and socket errors can be adjusted without
    /// rebuilding the client.
    /// </summary>
    [ReplaceType(typeof(CommonFuncGuide))]
    [AutoInitAndRelease]
    internal class HotCommonFuncGuide
    {
        static wxb.Hotfix __Hotfix_OnConditionComplete_1;
        static wxb.Hotfix __Hotfix_SocketConnection_OnResultError;

        /// <summary>
        /// The stored original runs first, so the checks below act on the state it leaves behind.
        /// </summary>
        [ReplaceFunction("__Hotfix_OnConditionComplete_1")]
        static void OnConditionComplete(CommonFuncGuide source, GuideCompleteDefinition def)
        {
            __Hotfix_OnConditionComplete_1.Invoke(source, def);
            // Only index 6 and index 3 of this checkpoint-pass condition get extra handling. Every
            // other condition keeps the original behaviour.
            if (def.mainType == GuideCompleteConditionType.LevelCheckpointPass && def.id == 536u)
            {
                if (def.index==6)
                {
                    // The back button is pressed only inside a battle scene. Outside battle the
                    // ToolBar may not show it.
                    if (Dalnoro.App.Scene.SceneManager.currentType == Bgo.Entity.EntityScene.BATTLE)
                    {
                        UIModuleProxy moduleProxy = UIManager.GetModule("ToolBar");
                        if (moduleProxy != null && moduleProxy.gameObject != null)
                        {
                            var bottomRightBar = moduleProxy.gameObject.transform.Find("BOTTOM_RIGHT").GetComponent<Dalnoro.Module.ToolBottomRightBar>();
                            if (bottomRightBar != null)
                            {
                                // The button is a private field, so it is read by name. Renaming
                                // the field in ToolBottomRightBar breaks this silently.
                                UnityEngine.GameObject _backButton = global::ClassPrivateTool.GetPrivateField(bottomRightBar, "_backButton") as UnityEngine.GameObject;
                                if (_backButton != null && _backButton.activeInHierarchy)
                                {
                                    // The null argument stands in for the click source the handler
                                    // normally receives.
                                    global::ClassPrivateTool.CallPrivateMethod(bottomRightBar, "OnBackButtonClick", new object[] { null });
                                }
                            }
                        }
                    }
                }
                else if (def.index == 3)
                {
                    UIModuleProxy moduleProxy = UIManager.GetModule("PetNewPanel");
                    if (moduleProxy != null && moduleProxy.isView && moduleProxy.gameObject != null)
                    {
                        var hotBase = moduleProxy.gameObject.GetComponent<HotfixPanel>();
                        if (hotBase != null)
                        {
                            // The as cast gives null if the panel is not a PetNewPanel, and the
                            // next line would then throw.
                            PetNewPanel petNewPanel = hotBase.panel as PetNewPanel;
                            // When no pet is selected, the guide is marked complete on the server
                            // and cleared, because it has nothing to point at.
                            if (petNewPanel.currentPetInfo == null)
                            {
                                if (Dalnoro.App.Guide.GuideManager.currentFuncGuide != null)
                                {
                                    Dalnoro.App.Guide.GuideManager.currentFuncGuide.SetCompleteToToServer();
                                }
                                Dalnoro.App.Guide.GuideManager.ClearAll();
                            }

                            // This check still runs after the one above, so with a null pet both
                            // blocks may fire. Either way the guide ends when the pet cannot level
                            // by 1.
                            if(!PetNewManager.IsCanLevel(petNewPanel.currentPetInfo, 1))
                            {
                                if (Dalnoro.App.Guide.GuideManager.currentFuncGuide != null)
                                {
                                    Dalnoro.App.Guide.GuideManager.currentFuncGuide.SetCompleteToToServer();
                                }
                                Dalnoro.App.Guide.GuideManager.ClearAll();
                            }
                        }
                    }
                }
            }
        }

        [ReplaceFunction]
        static void SocketConnection_OnResultError(CommonFuncGuide source, int errorCode)
        {
            // Error codes 1107 and 505 are swallowed here and never reach the original handler.
            // Any other code passes through unchanged.
            if(errorCode == 1107 || errorCode == 505)
            {
                return;
            }
            __Hotfix_SocketConnection_OnResultError.Invoke(source, errorCode);
        }
    }
}
