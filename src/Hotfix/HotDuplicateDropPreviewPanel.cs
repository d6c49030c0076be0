/*
 * Extends DuplicateDropPreviewPanel, which shows the rewards collected during auto-play; each
 * ReplaceFunction method calls the matching __Hotfix_ field where one exists. OnEnable subscribes
 * to the award-taken event and the drop button click, and OnDisable removes both, so each enable
 * is paired with one disable. RefreshUI sets the VIP time cap before the panel's own refresh runs.
 * It then builds income entries from the capped elapsed time, appends stored drops, and fills the
 * list and per-minute labels. A coroutine then waits one frame before showing the frame and
 * choosing an effect by elapsed time.
 */
using Dalnoro.App.Duplicate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.User;
using Dalnoro.Module;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using wxb;
using Dalnoro.Mount;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(DuplicateDropPreviewPanel))]
    class HotDuplicateDropPreviewPanel
    {
        private static DuplicateDropPreviewPanel Source;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_RefreshUI;
        /// <summary>
        /// Static buffer shared by every refresh; it is cleared at the start of RefreshUI and then
        /// handed to InitListWithCache as the same instance.
        /// </summary>
        private static List<DuplicateDropBoxInfo> dropListTemp = new List<DuplicateDropBoxInfo>();

        [ReplaceFunction]
        protected static void OnEnable(DuplicateDropPreviewPanel source)
        {
            Source = source;
            __Hotfix_OnEnable.Invoke(source);
            // Paired with the -= in OnDisable; without it, handlers would pile up on each enable
            // and OnTakeAutoPlayAward would run once per stacked subscription.
            DuplicateManager.adventureHandler.OnTakeAutoPlayAward += OnTakeAutoPlayAward;
            var dropButton = source.transform.Find("DropButton");
            if (dropButton != null)
            {
                var def = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
                // The button shows only when there is a current fight definition and the
                // FuncBlankTab function passes LevelOpenVerify.IsOpen.
                dropButton.gameObject.SetActive(def != null && LevelOpenVerify.IsOpen(FuncFixedId.FuncBlankTab, false));
                UIEventListener.Get(dropButton.gameObject).onClick += OnDropClick;
            }
        }

        [ReplaceFunction]
        protected static void OnDisable(DuplicateDropPreviewPanel source)
        {
            Source = source;
            __Hotfix_OnDisable.Invoke(source);
            DuplicateManager.adventureHandler.OnTakeAutoPlayAward -= OnTakeAutoPlayAward;
            var dropButton = source.transform.Find("DropButton");
            if (dropButton != null)
            {
                UIEventListener.Get(dropButton.gameObject).onClick -= OnDropClick;
            }
        }

        /// <summary>
        /// The fight definition is fetched again at click time, and nothing opens when there is
        /// none.
        /// </summary>
        private static void OnDropClick(GameObject go)
        {
            var fightingDef = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
            if(fightingDef != null)
            {
                UIManager.ShowModule("AdventureFastFightAlertNewPanel",fightingDef);
            }
        }

        [ReplaceFunction]
        private static void OnGetClick(DuplicateDropPreviewPanel source, GameObject go)
        {
            // Takes the award when one is pending; otherwise shows a floating tip for one second.
            if (DuplicateManager.adventureHandler.duplicateAutoPlayInfo.HasAward())
            {
                DuplicateManager.adventureHandler.TakeAutoPlayAward(false);
                return;
            }
            UIManager.ShowFloatTips(LangDefined.GetText("当前还没有可以领取的奖励！"), 1f);
        }

        /// <summary>
        /// Closes the preview panel whenever an auto-play award is taken.
        /// </summary>
        static void OnTakeAutoPlayAward(DuplicateAutoPlayInfo source)
        {
            UIManager.HideModule("DuplicateDropPreviewPanel", true);
        }

        [ReplaceFunction]
        static void RefreshUI(DuplicateDropPreviewPanel source)
        {
            // Writes the VIP maximum into the shared duplicateMaxTime before __Hotfix_RefreshUI
            // runs, so the panel's own refresh reads the updated cap.
            ProjectDefined.GetInstance().duplicateMaxTime = HotVIPDefinitionUtil.GetNowVipMaxTime();
            var vipTime = HotVIPDefinitionUtil.GetNowVipMaxTime();
            dropListTemp.Clear();//采用缓存的方式，降低GC
            __Hotfix_RefreshUI.Invoke(source);
            // Without auto-play info, processing stops after the panel's own refresh; the cleared
            // buffer is not passed on and no coroutine starts.
            if (DuplicateManager.adventureHandler.duplicateAutoPlayInfo == null) return;
            var hasGotDropList = (DuplicateHasGotDropList)source.GetPrivateField("_hasGotDropList");
            var def = (LevelDefinition)source.GetPrivateField("_def");
            long time = DuplicateManager.adventureHandler.duplicateAutoPlayInfo.GetAllTime();
            if (time > vipTime) time = vipTime;//统一加成表中vip对应最大扫荡时间

            double vipAdd = 0;
            VIPDefinition vipDefinition = VIPDefined.GetInstance().GetVIPDefinition(UserManager.vipLevel);
            if (vipDefinition != null)
            {
                vipAdd = vipDefinition.dropAddRatio;
            }
            for (var i = 0; i < def.income.Count; i++)
            {
                // Count is truncated, not rounded up as on the labels: count 5, time 600, vipAdd
                // 0.5, ratio 0, dropTime 40 gives 3000*1.5/40 = 112.5, stored as 112.
                dropListTemp.Add(new DuplicateDropBoxInfo { id = def.income[i].id, propertyType = def.income[i].type, count = (int)(def.income[i].count * time * (vipAdd+1+DuplicateManager.adventureHandler.GetDropInfoRatio(def.income[i])) / def.dropTime) });
            }
            // Stored drops are appended after the income entries without merging, so one id can
            // appear in two entries.
            var storedDrops = DuplicateManager.adventureHandler.duplicateAutoPlayInfo.dropList;
            for (int i = 0; i < storedDrops.Count; i++)
            {
                dropListTemp.Add(storedDrops[i]);
            }
            hasGotDropList.InitListWithCache(dropListTemp);

            //收集数量增加
            List<IconLabel> _iconLabels = (List<IconLabel>)source.GetPrivateField("_iconLabels");
            for (int i = 0; i < _iconLabels.Count; ++i)
            {
                IconLabel label = _iconLabels[i];
                if (i < def.income.Count)
                {
                    label.gameObject.SetActive(true);
                    // Same per-minute formula and ceiling as the income labels on the fight-change
                    // panel.
                    var value = Mathf.CeilToInt((float)(def.income[i].count * 60 * (vipAdd + 1 + DuplicateManager.adventureHandler.GetDropInfoRatio(def.income[i])) / def.dropTime));
                    label.Init(def.income[i].type, def.income[i].id, string.Format("{0}/m", value), 40);
                }
                else
                {
                    label.gameObject.SetActive(false);
                }
            }

            // Unity cannot start a coroutine on an inactive GameObject, so the effects are skipped
            // while the panel is hidden.
            if (source.gameObject.activeInHierarchy)
            {
                source.StartCoroutine(DelayLoadIcon(source));
            }
        }



        /// <summary>
        /// Waits one frame before showing 10TimeFrame and running PlayEffect.
        /// </summary>
        public static IEnumerator DelayLoadIcon(DuplicateDropPreviewPanel source)
        {
            yield return null;

            GameObject tenTimeFrameObj = source.transform.Find("10TimeFrame").gameObject;
            tenTimeFrameObj.SetActive(true);
            
            PlayEffect(source);
        }

        public static void PlayEffect(DuplicateDropPreviewPanel source)
        {
            Transform leftBg = source.transform.Find("LeftBottom");
            if (leftBg != null)
            {
                UIManager.SetAnchor(leftBg.gameObject, UIAdaptType.Left, 0, 0, true);
            }
            Transform rightBg = source.transform.Find("RightBottom");
            if (rightBg != null)
            {
                UIManager.SetAnchor(rightBg.gameObject, UIAdaptType.Right, 0, 0, true);
            }
            Transform effectTrans;
            Transform showEffect = null;
            //特效处理
            long time = DuplicateManager.adventureHandler.duplicateAutoPlayInfo.GetAllTime();
            effectTrans = source.transform.Find("Effect1");
            if (effectTrans != null)
            {
                effectTrans.gameObject.SetActive(false);
                if (time >= 0)
                {
                    showEffect = effectTrans;
                }
            }
            effectTrans = source.transform.Find("Effect2");
            if (effectTrans != null)
            {
                effectTrans.gameObject.SetActive(false);
                if (time >= 4 * 60 * 60)
                {
                    showEffect = effectTrans;
                }
            }
            effectTrans = source.transform.Find("Effect");
            if (effectTrans != null)
            {
                effectTrans.gameObject.SetActive(false);
                if (time > 8 * 60 * 60)
                {
                    showEffect = effectTrans;
                }
            }
            if (showEffect != null)
            {
                showEffect.gameObject.SetActive(true);
                if (leftBg != null && rightBg != null)
                {
                    // The Plane child is centred between LeftBottom and RightBottom, and only when
                    // both were found.
                    showEffect.Find("Plane").position = (leftBg.transform.position + rightBg.position) * 0.5f;
                }
            }
        }
    }
}
