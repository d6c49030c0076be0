/*
 * Replaces several GachaResultPanel methods with hotfix versions that add saving, viewing and
 * giving up a draw result for the crazy-gacha activity. The panel's private fields are read and
 * written by name through ClassPrivateTool, and the mode is chosen from string entries in the
 * definition's passHotData: "saveId", "saveSubid", "newSaveId" and "saveProcessed". OnEnable
 * stores the panel in a static field and hooks button clicks and activity events, and OnDisable
 * removes them and clears the field, so the static handlers act only on an enabled panel. Init
 * loads the result data, hides the buttons through ButtonState(false) and starts the animation.
 * ButtonState(true) later rebuilds the button row through RefreshSaveButton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using wxb;
using Dalnoro;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

using Dalnoro.App.Gacha;

using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Net;
using Dalnoro.App.User;
using Dalnoro.App.Utils;
using Dalnoro.Module;

using Dalnoro.App.Activity;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(GachaResultPanel))]
    class HotGachaResultPanel
    {
        /// <summary>
        /// Panel that is currently enabled. The click and event handlers read it instead of
        /// receiving the panel, and do nothing while it is null.
        /// </summary>
        private static GachaResultPanel _panel;

        /// <summary>
        /// Handles to the replaced methods' own implementations; each replacement calls its
        /// matching handle to keep the base behaviour alongside the added logic.
        /// </summary>
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_ShowBtnIcon;
        private static wxb.Hotfix __Hotfix_ButtonState;
        private static wxb.Hotfix __Hotfix_OnClose;

        /// <summary>
        /// Replaced with an empty body, so calls to the panel's SkipTitle do nothing.
        /// </summary>
        [ReplaceFunction()]
        static void SkipTitle(GachaResultPanel source)
        {
        }

        [ReplaceFunction()]
        static void OnDisable(GachaResultPanel source)
        {
            // Base teardown runs first, then the hotfix hooks are removed.
            __Hotfix_OnDisable.Invoke(source);

            // Cleared first so that any handler still firing during teardown sees no panel and
            // returns.
            _panel = null;
            // The lookups match OnEnable exactly (SaveButton and FreeTenButton under the grid,
            // LookButton under the panel root), so each -= removes the handler added there.
            UIGrid btnGrid = ClassPrivateTool.GetPrivateField(source, "_btnGrid") as UIGrid;
            Transform saveBtnTrans = btnGrid.transform.Find("SaveButton");
            if (saveBtnTrans != null)
            {
                UIEventListener.Get(saveBtnTrans.gameObject).onClick -= OnSaveClick;
            }
            saveBtnTrans = btnGrid.transform.Find("FreeTenButton");
            if (saveBtnTrans != null)
            {
                UIEventListener.Get(saveBtnTrans.gameObject).onClick -= OnFreeTenClick;
            }
            saveBtnTrans = source.transform.Find("LookButton");
            if (saveBtnTrans != null)
            {
                UIEventListener.Get(saveBtnTrans.gameObject).onClick -= OnLookClick;
            }
            // Unsubscribing keeps save and give-up events from reaching a panel that is no longer
            // shown.
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaSave -= OnGachaSave;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaGiveUp -= OnGachaGiveUp;
        }

        [ReplaceFunction()]
        static void OnEnable(GachaResultPanel source)
        {
            // Base setup runs before the panel is recorded and the hooks are added.
            __Hotfix_OnEnable.Invoke(source);

            _panel = source;
            // The UID label is optional; when present it shows the role id and is anchored to the
            // top-right corner at offsets -80, 35.
            Transform uidLabelTrans = source.transform.Find("UidLabel");
            if (uidLabelTrans != null)
            {
                uidLabelTrans.GetComponent<UILabel>().text = "UID " + UserManager.roleId;
                UIManager.SetAnchor(uidLabelTrans.gameObject, UIAdaptType.TopRight, -80, 35, isFillScreen: true);
            }
            // Each button is hooked only if it exists, so prefabs without the extra buttons still
            // work.
            UIGrid btnGrid = ClassPrivateTool.GetPrivateField(source, "_btnGrid") as UIGrid;
            Transform saveBtnTrans = btnGrid.transform.Find("SaveButton");
            if (saveBtnTrans != null)
            {
                UIEventListener.Get(saveBtnTrans.gameObject).onClick += OnSaveClick;
            }
            saveBtnTrans = btnGrid.transform.Find("FreeTenButton");
            if (saveBtnTrans != null)
            {
                UIEventListener.Get(saveBtnTrans.gameObject).onClick += OnFreeTenClick;
            }
            saveBtnTrans = source.transform.Find("LookButton");
            if (saveBtnTrans != null)
            {
                UIEventListener.Get(saveBtnTrans.gameObject).onClick += OnLookClick;
            }
            // Subscribing here pairs with the removal in OnDisable, so each enable adds one
            // subscription.
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaSave += OnGachaSave;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaGiveUp += OnGachaGiveUp;
        }

        /// <summary>
        /// Opens the save panel for this result's sub-activity, passing saveDict[0] as its
        /// argument; it acts only when both saveId and saveSubid parse to non-zero.
        /// </summary>
        static void OnLookClick(GameObject go)
        {
            if (_panel != null)
            {
                GachaDefinition def = ClassPrivateTool.GetPrivateField(_panel, "_def") as GachaDefinition;
                def.passHotData.TryGetValue("saveId", out string saveIdStr);
                uint saveId = saveIdStr.ToUInt32();
                if (saveId != 0)
                {
                    def.passHotData.TryGetValue("saveSubid", out string saveSubidStr);
                    uint saveSubid = saveSubidStr.ToUInt32();
                    if (saveSubid != 0)
                    {
                        ActivityCrazyGachaSubInfo info = HotfixActivityManager.activityCrazyGachaHandler.GetInfo(saveId).GetSubInfo(saveSubid);
                        // With nothing saved there is nothing to view, so a tip is shown instead
                        // of opening the panel.
                        if (info.saveDict.Count <= 0)
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("未保存过召唤结果,无法查看"));
                            return;
                        }
                        UIManager.ShowModule(HotfixUIModuleName.ActivityCrazyGachaSavePanel, info.saveDict[0]);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the panel's private OnTenGacha in two cases: saveId and saveSubid are both
        /// non-zero, or saveId is zero and newSaveId is non-zero. If saveId is non-zero but
        /// saveSubid is zero (for example "5" and "0"), nothing happens and newSaveId is not
        /// checked.
        /// </summary>
        static void OnFreeTenClick(GameObject go)
        {
            if (_panel != null)
            {
                GachaDefinition def = ClassPrivateTool.GetPrivateField(_panel, "_def") as GachaDefinition;
                def.passHotData.TryGetValue("saveId", out string saveIdStr);
                uint saveId = saveIdStr.ToUInt32();
                if (saveId != 0)
                {
                    def.passHotData.TryGetValue("saveSubid", out string saveSubidStr);
                    uint saveSubid = saveSubidStr.ToUInt32();
                    if (saveSubid != 0)
                    {
                        ClassPrivateTool.CallPrivateMethod(_panel, "OnTenGacha", go);
                    }
                }
                else
                {
                    def.passHotData.TryGetValue("newSaveId", out string newSaveIdStr);
                    uint newSaveId = newSaveIdStr.ToUInt32();
                    if (newSaveId != 0)
                    {
                        ClassPrivateTool.CallPrivateMethod(_panel, "OnTenGacha", go);
                    }
                }
            }
        }

        /// <summary>
        /// Activity event for a give-up. It reacts only when both ids match this panel's saveId and
        /// saveSubid, so events for other activities are ignored.
        /// </summary>
        static void OnGachaGiveUp(uint id, uint subId)
        {
            if (_panel != null)
            {
                GachaDefinition def = ClassPrivateTool.GetPrivateField(_panel, "_def") as GachaDefinition;
                def.passHotData.TryGetValue("saveId", out string saveIdStr);
                uint saveId = saveIdStr.ToUInt32();
                if (saveId != 0 && id == saveId)
                {
                    def.passHotData.TryGetValue("saveSubid", out string saveSubidStr);
                    uint saveSubid = saveSubidStr.ToUInt32();
                    if (saveSubid != 0 && subId == saveSubid)
                    {
                        // The flag is written before ButtonState because RefreshSaveButton reads
                        // it to hide the save button and keep the back button's default label.
                        def.passHotData["saveProcessed"] = "1";
                        // Calls this file's ButtonState, which runs the base version and then
                        // RefreshSaveButton.
                        ButtonState(_panel, true);
                    }
                }
            }
        }

        /// <summary>
        /// Same id matching and flag update as OnGachaGiveUp, plus a tip saying the result was
        /// saved.
        /// </summary>
        static void OnGachaSave(uint id, uint subId)
        {
            if (_panel != null)
            {
                GachaDefinition def = ClassPrivateTool.GetPrivateField(_panel, "_def") as GachaDefinition;
                def.passHotData.TryGetValue("saveId", out string saveIdStr);
                uint saveId = saveIdStr.ToUInt32();
                if (saveId != 0 && id == saveId)
                {
                    def.passHotData.TryGetValue("saveSubid", out string saveSubidStr);
                    uint saveSubid = saveSubidStr.ToUInt32();
                    if (saveSubid != 0 && subId == saveSubid)
                    {
                        def.passHotData["saveProcessed"] = "1";
                        ButtonState(_panel, true);
                        UIManager.ShowFloatTips(LangDefined.GetText("本次召唤结果已保存"));
                    }
                }
            }
        }

        /// <summary>
        /// Sends the Save request for this result's activity and sub-activity; the panel itself
        /// does not change here.
        /// </summary>
        static void OnSaveClick(GameObject go)
        {
            if (_panel != null)
            {
                GachaDefinition def = ClassPrivateTool.GetPrivateField(_panel, "_def") as GachaDefinition;
                def.passHotData.TryGetValue("saveId", out string saveIdStr);
                uint saveId = saveIdStr.ToUInt32();
                if (saveId != 0)
                {
                    def.passHotData.TryGetValue("saveSubid", out string saveSubidStr);
                    uint saveSubid = saveSubidStr.ToUInt32();
                    if (saveSubid != 0)
                    {
                        ActivityCrazyGachaSubInfo info = HotfixActivityManager.activityCrazyGachaHandler.GetInfo(saveId).GetSubInfo(saveSubid);
                        if (info.saveDict.Count > 0)
                        {
                            // An existing saved result would be overwritten, so the request waits
                            // for the confirm callback; its argument q is not used.
                            UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("当前已有保存的召唤结果，是否覆盖"), q =>
                            {
                                ActivityManager.ReqJoinActivity(saveId, saveSubid, ActivityCrazyGachaHandler.Save);
                            });
                        }
                        else
                        {
                            ActivityManager.ReqJoinActivity(saveId, saveSubid, ActivityCrazyGachaHandler.Save);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For save-mode results (saveId and saveSubid both non-zero, or saveId zero and newSaveId
        /// non-zero) it hides the resource toolbar and returns without running the base method.
        /// Every other case runs the base method and then adjusts the ten-draw button.
        /// </summary>
        [ReplaceFunction()]
        static void ShowBtnIcon(GachaResultPanel source)
        {
            GachaDefinition def = ClassPrivateTool.GetPrivateField(source, "_def") as GachaDefinition;
            def.passHotData.TryGetValue("saveId", out string saveIdStr);
            uint saveId = saveIdStr.ToUInt32();
            if (saveId != 0)
            {
                def.passHotData.TryGetValue("saveSubid", out string saveSubidStr);
                uint saveSubid = saveSubidStr.ToUInt32();
                if (saveSubid != 0)
                {
                    UIManager.HideWidget("ResourcesToolBar", "GachaResultPanelResourcesToolBar");
                    return;
                }
            }
            else
            {
                def.passHotData.TryGetValue("newSaveId", out string newSaveIdStr);
                uint newSaveId = newSaveIdStr.ToUInt32();
                if (newSaveId != 0)
                {
                    UIManager.HideWidget("ResourcesToolBar", "GachaResultPanelResourcesToolBar");
                    return;
                }
            }
            __Hotfix_ShowBtnIcon.Invoke(source);

            // If the ten-draw button has an ActivityFree child, it is shown for free gacha types,
            // and the cost label and texture are shown only when it is hidden.
            GameObject tenBtn = ClassPrivateTool.GetPrivateField(source, "_tenBtn") as GameObject;
            Transform icon = tenBtn.transform.Find("ActivityFree");
            if (icon != null)
            {
                bool isShow = false;
                if (def != null)
                {
                    isShow = HotActivityManager.IsFreeGacha(def.gachaType);
                }
                icon.gameObject.SetActive(isShow);
                tenBtn.transform.Find("Icon/Label").gameObject.SetActive(!isShow);
                tenBtn.transform.Find("Icon/Texture").gameObject.SetActive(!isShow);
            }
        }

        [ReplaceFunction()]
        static void ButtonState(GachaResultPanel source, bool isActive)
        {
            // Base state is applied first; the hotfix then overrides the visibility of its extra
            // buttons.
            __Hotfix_ButtonState.Invoke(source, isActive);

            UIGrid btnGrid = ClassPrivateTool.GetPrivateField(source, "_btnGrid") as UIGrid;
            // false hides SaveButton, FreeTenButton and LookButton, while true rebuilds the row
            // through RefreshSaveButton; both paths end with a grid reposition.
            if (!isActive)
            {
                Transform saveBtnTrans = btnGrid.transform.Find("SaveButton");
                if (saveBtnTrans != null)
                {
                    saveBtnTrans.gameObject.SetActive(false);
                }
                saveBtnTrans = btnGrid.transform.Find("FreeTenButton");
                if (saveBtnTrans != null)
                {
                    saveBtnTrans.gameObject.SetActive(false);
                }
                saveBtnTrans = source.transform.Find("LookButton");
                if (saveBtnTrans != null)
                {
                    saveBtnTrans.gameObject.SetActive(false);
                }
                // Repositioning closes the gaps left by the hidden buttons.
                btnGrid.Reposition();
            }
            else
            {
                RefreshSaveButton(source);
            }
        }

        /// <summary>
        /// Rebuilds the button row from passHotData. In save mode it hides the one- and ten-draw
        /// buttons, shows free-ten and look, and shows save until the result is processed. In
        /// newSaveId mode only free-ten replaces the draw buttons. Otherwise the row keeps the
        /// state set by the base ButtonState.
        /// </summary>
        static void RefreshSaveButton(GachaResultPanel source)
        {
            GachaDefinition def = ClassPrivateTool.GetPrivateField(source, "_def") as GachaDefinition;
            UIGrid btnGrid = ClassPrivateTool.GetPrivateField(source, "_btnGrid") as UIGrid;
            Transform saveBtnTrans = btnGrid.transform.Find("SaveButton");

            GameObject backBtn = ClassPrivateTool.GetPrivateField(source, "_backBtn") as GameObject;
            // The back label is reset on every refresh, so the give-up text from an earlier
            // unprocessed state disappears once the result is processed.
            Transform desLab = backBtn.transform.Find("DesLabel");
            if (desLab != null)
            {
                desLab.GetComponent<UILabel>().text = LangDefined.GetText("确定");
            }

            // All mode changes depend on SaveButton existing; without it only the back label is
            // reset and the grid repositioned.
            if (saveBtnTrans != null)
            {
                Transform freeTenBtn = btnGrid.transform.Find("FreeTenButton");
                var lookBtn = source.transform.Find("LookButton");
                def.passHotData.TryGetValue("saveId", out string saveIdStr);
                uint saveId = saveIdStr.ToUInt32();
                if (saveId != 0)
                {
                    def.passHotData.TryGetValue("saveProcessed", out string saveProcessedStr);
                    // "1", as written by OnGachaSave or OnGachaGiveUp, gives true.
                    bool saveProcessed = saveProcessedStr.ToUInt32() != 0;

                    GameObject oneBtn = ClassPrivateTool.GetPrivateField(source, "_oneBtn") as GameObject;
                    GameObject tenBtn = ClassPrivateTool.GetPrivateField(source, "_tenBtn") as GameObject;
                    oneBtn.SetActive(false);
                    tenBtn.SetActive(false);

                    // While the result is unprocessed, the back button reads as giving up this
                    // draw.
                    if (desLab != null && !saveProcessed)
                    {
                        desLab.GetComponent<UILabel>().text = LangDefined.GetText("放弃本次");
                    }
                    // A processed result can no longer be saved, so the save button is hidden.
                    saveBtnTrans.gameObject.SetActive(!saveProcessed);
                    if (freeTenBtn != null)
                    {
                        freeTenBtn.gameObject.SetActive(true);
                    }
                    if (lookBtn != null)
                    {
                        lookBtn.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // newSaveId mode has no save or look button; only free-ten is offered.
                    def.passHotData.TryGetValue("newSaveId", out string newSaveIdStr);
                    uint newSaveId = newSaveIdStr.ToUInt32();
                    if (newSaveId != 0)
                    {
                        GameObject oneBtn = ClassPrivateTool.GetPrivateField(source, "_oneBtn") as GameObject;
                        GameObject tenBtn = ClassPrivateTool.GetPrivateField(source, "_tenBtn") as GameObject;
                        oneBtn.SetActive(false);
                        tenBtn.SetActive(false);
                        Transform freeTenBtn2 = btnGrid.transform.Find("FreeTenButton");
                        if (freeTenBtn2 != null)
                        {
                            freeTenBtn2.gameObject.SetActive(true);
                        }
                    }
                }
            }
            btnGrid.Reposition();
        }

        /// <summary>
        /// Full replacement that never calls the base Init. It starts from the _def already on the
        /// panel, which is replaced when obj is an object array or a byte. Then it shows the
        /// resource bar for def.costItem, hides the background and title, hides the buttons and
        /// starts the animation.
        /// </summary>
        [ReplaceFunction()]
        public static void Init(GachaResultPanel source, object obj = null, bool isResume = false)
        {
            UIDynamicLoader bgLoader = ClassPrivateTool.GetPrivateField(source, "_bgLoader") as UIDynamicLoader;
            GachaDefinition def = ClassPrivateTool.GetPrivateField(source, "_def") as GachaDefinition;

            GameObject bg = ClassPrivateTool.GetPrivateField(source, "_bg") as GameObject;
            GameObject title = ClassPrivateTool.GetPrivateField(source, "_title") as GameObject;

            bgLoader.Init("Dynamic/Bg", DynamicBgFixedId.Gacha);

            // An object array goes to InitByArray and a byte to InitByGachaType; any other value,
            // including null, keeps the existing _def.
            if (obj != null && obj is object[])
            {
                def = InitByArray(source, obj);
            }
            else if (obj != null && obj is byte)
            {
                def = InitByGachaType(source, obj);
            }

            var tbInfo = new ResourcesToolBarInfo();
            GameObject resourceObj = ClassPrivateTool.GetPrivateField(source, "_resourceObj") as GameObject;
            tbInfo.parent = resourceObj;
            // The bar is built from def.costItem and the value 2, so def must be non-null by this
            // point.
            tbInfo.infoList = ComponentUtil.CreateResourceBar(new uint[] { def.costItem, 2 });
            UIManager.ShowWidget("ResourcesToolBar", "GachaResultPanelResourcesToolBar", tbInfo);

            // Background and title start hidden and are not shown again by this method.
            bg.SetActive(false);
            title.SetActive(false);

            // ButtonState(false) runs before StartAni, so no action buttons are visible when the
            // animation begins.
            ClassPrivateTool.CallPrivateMethod(source, "ButtonState", false);
            ClassPrivateTool.CallPrivateMethod(source, "StartAni");
        }

        /// <summary>
        /// Sets up the panel from a gacha-type byte: it records the type, sets the draw-again flag,
        /// takes results from GachaManager.resultList, looks up the definition for that type and
        /// clears both draw callbacks.
        /// </summary>
        static GachaDefinition InitByGachaType(GachaResultPanel source, object obj)
        {
            GachaDefinition def;
            byte gachaType = (byte)obj;
            ClassPrivateTool.SetPrivateField(source, "_gachaType", gachaType);
            // Type 4 turns off drawing again and every other type turns it on; for example type 3
            // gives true.
            if (gachaType == 4)
            {
                bool canDrawAgain = false;
                ClassPrivateTool.SetPrivateField(source, "_canDrawAgain", canDrawAgain);
            }
            else
            {
                bool canDrawAgain = true;
                ClassPrivateTool.SetPrivateField(source, "_canDrawAgain", canDrawAgain);
            }

            List<GachaResultItemInfo> resultInfoList = GachaManager.resultList;
            if (resultInfoList == null)
            {
                // A null list is only logged; it is still stored and setup continues.
                Debug.LogError("_ResultInfoList = null");
            }
            ClassPrivateTool.SetPrivateField(source, "_ResultInfoList", resultInfoList);
            def = GachaDefined.GetInstance().GetGachaDefinition(gachaType);
            ClassPrivateTool.SetPrivateField(source, "_def", def);

            // Null callbacks keep any callbacks from an earlier setup of this panel from firing.
            Action OnOneGachaEvent = null;
            Action OnTenGachaEvent = null;
            ClassPrivateTool.SetPrivateField(source, "OnOneGachaEvent", OnOneGachaEvent);
            ClassPrivateTool.SetPrivateField(source, "OnTenGachaEvent", OnTenGachaEvent);
            return def;
        }

        /// <summary>
        /// Expects [result list, GachaDefinition, one-draw Action, ten-draw Action]. An array with
        /// fewer than four elements throws IndexOutOfRangeException, and each as-cast yields null
        /// for a wrong type.
        /// </summary>
        static GachaDefinition InitByArray(GachaResultPanel source, object obj)
        {
            object[] objs = obj as object[];
            GachaDefinition def;

            List<GachaResultItemInfo> resultInfoList = objs[0] as List<GachaResultItemInfo>;
            ClassPrivateTool.SetPrivateField(source, "_ResultInfoList", resultInfoList);

            def = objs[1] as GachaDefinition;
            ClassPrivateTool.SetPrivateField(source, "_def", def);

            // The gacha type comes from the supplied definition, so objs[1] must be a non-null
            // GachaDefinition.
            byte gachaType = def.gachaType;
            ClassPrivateTool.SetPrivateField(source, "_gachaType", gachaType);

            Action OnOneGachaEvent = objs[2] as Action;
            ClassPrivateTool.SetPrivateField(source, "OnOneGachaEvent", OnOneGachaEvent);

            Action OnTenGachaEvent = objs[3] as Action;
            ClassPrivateTool.SetPrivateField(source, "OnTenGachaEvent", OnTenGachaEvent);

            // Drawing again is allowed for array input whatever the gacha type, unlike the type-4
            // rule in InitByGachaType.
            bool canDrawAgain = true;
            ClassPrivateTool.SetPrivateField(source, "_canDrawAgain", canDrawAgain);
            return def;
        }

        /// <summary>
        /// For a result from an activity that is OPEN with a non-zero saveSubid and a non-empty
        /// lastList, closing sends a GiveUp request instead of closing the panel. Every other case
        /// falls through to the base OnClose.
        /// </summary>
        [ReplaceFunction()]
        static void OnClose(GachaResultPanel source, GameObject button = null)
        {
            GachaDefinition def = ClassPrivateTool.GetPrivateField(source, "_def") as GachaDefinition;
            def.passHotData.TryGetValue("saveId", out string saveIdStr);
            uint saveId = saveIdStr.ToUInt32();
            if (saveId != 0)
            {
                ActivityInfo activityInfo = ActivityManager.GetActivityInfo(saveId);
                if (activityInfo != null && ActivityManager.GetActivityOpenState(activityInfo) == ActivityOpenState.OPEN)
                {
                    def.passHotData.TryGetValue("saveSubid", out string saveSubidStr);
                    uint saveSubid = saveSubidStr.ToUInt32();
                    if (saveSubid != 0)
                    {
                        ActivityCrazyGachaSubInfo info = HotfixActivityManager.activityCrazyGachaHandler.GetInfo(saveId).GetSubInfo(saveSubid);
                        if (info.lastList.Count > 0)
                        {
                            // With nothing saved, giving up the last allowed draw is refused. For
                            // example, with times 10 and info.times 10 a tip is shown and the
                            // panel stays, while info.times 9 goes on to the GiveUp request.
                            if (info.saveDict.Count <= 0)
                            {
                                BaseChildActivityDefinition bacDef = activityInfo.definition.childList.Find(p => p.subId == saveSubid);
                                if (bacDef != null && bacDef is ActivityCrazyGachaDefinition csDef && csDef.times <= info.times)
                                {
                                    UIManager.ShowFloatTips(LangDefined.GetText("您未保存任何召唤结果,无法放弃最后一次召唤"));
                                    return;
                                }
                            }
                            // Returning here keeps the panel open after the request is sent.
                            ActivityManager.ReqJoinActivity(saveId, saveSubid, ActivityCrazyGachaHandler.GiveUp);
                            return;
                        }
                    }
                }
            }
            // Results with no pending activity draw close through the base method.
            __Hotfix_OnClose.Invoke(source, button);
        }
    }
}
