/*
 * Adjusts one novice-activity reward row. Each ReplaceFunction method takes the place of the
 * same-named method on ActivityNewNoviceItem and receives that instance as source. Private fields
 * are read by name through ClassPrivateTool, so renaming those fields breaks the lookups. Awake
 * and RefreshBtnState invoke their __Hotfix_ hooks first and then add steps; OnAwardBtnClick may
 * return before reaching its hook; SetBoxScore and RefreshList run no hook. RefreshList rebuilds
 * the reward icons from info.Definition.getList and picks the scroll pivot, while the button
 * methods compare the definition's day with activityInfo.step to gray out or block claiming.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using Dalnoro.App.Cache;
using Dalnoro.Utils;
using Dalnoro.Defined;
using wxb;
using Dalnoro.Enums;
using Dalnoro.App.Activity;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityNewNoviceItem))]
    class HotActivityNewNoviceItem
    {
        /// <summary>
        /// Hooks invoked by the matching replaced methods below; SetBoxScore and RefreshList have
        /// none.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_RefreshBtnState;
        private static wxb.Hotfix __Hotfix_OnAwardBtnClick;

        [ReplaceFunction]
        static void Awake(ActivityNewNoviceItem source)
        {
            __Hotfix_Awake.Invoke(source);
            UIScrollView sv = (UIScrollView)ClassPrivateTool.GetPrivateField(source, "_uiSv");
            UIUtil.UpdatePanelOrder(sv.GetComponent<UIPanel>(), 1);
        }

        [ReplaceFunction]
        static void SetBoxScore(ActivityNewNoviceItem source)
        {
            NoviceInfo info = (NoviceInfo)ClassPrivateTool.GetPrivateField(source, "_info");
            UILabel scoreLabel = (UILabel)ClassPrivateTool.GetPrivateField(source, "_scoreLabel");

            String score;
            // The label is shown only when passHotData holds a taskName, which
            // HotActivityNoviceDefinition.ParseExtend fills; otherwise the label keeps whatever
            // active state and text it already had.
            if (info.Definition.passHotData.TryGetValue("taskName", out score))
            {
                scoreLabel.gameObject.SetActive(true);
                scoreLabel.text = score;
            }
        }

        [ReplaceFunction]
        static void RefreshList(ActivityNewNoviceItem source)
        {
            UIGrid grid = (UIGrid)ClassPrivateTool.GetPrivateField(source, "_grid");
            NoviceInfo info = (NoviceInfo)ClassPrivateTool.GetPrivateField(source, "_info");
            ListCache<CommonIcon> iconList = (ListCache<CommonIcon>)ClassPrivateTool.GetPrivateField(source, "_iconList");
            UIScrollView sv = (UIScrollView)ClassPrivateTool.GetPrivateField(source, "_uiSv");

            // Every icon is hidden first and only the first getList.list.Count icons are shown
            // again below, so leftovers from a longer earlier list stay hidden. With a null
            // getList nothing is shown and the pivot and position stay as they were.
            NGUITools.SetActiveChildren(grid.gameObject, false);
            if (info.Definition.getList != null)
            {
                // forCount always equals i here. It indexes iconList, which grows by one pooled
                // icon whenever the list needs more icons than it holds, so icons are reused
                // across refreshes.
                int forCount = 0;
                List<AwardInfoDefinition> grid_List = info.Definition.getList.list;
                for (int i = 0; i < grid_List.Count; i++)
                {
                    AwardInfoDefinition def = (AwardInfoDefinition)grid_List[i];
                    CommonIcon icon;
                    // For example, if iconList holds 3 icons and the list has 5 entries, new icons
                    // are added at forCount 3 and 4, leaving 5 icons for later refreshes.
                    if (forCount >= iconList.Count)
                    {
                        CommonIcon pi = GameObjectPoolManager.iconCache.AddComponent(grid.gameObject);
                        iconList.Add(pi);
                    }
                    icon = iconList[forCount];
                    // Runs on every refresh, so a reused icon gets the component only once.
                    if (icon.GetComponent<TwoDragScrollView>() == null)
                        icon.AddComponent<TwoDragScrollView>();
                    icon.isTrigger = true;
                    icon.SetSize(100, 100);
                    // A claimed reward makes every icon in the row selected and gray.
                    icon.isSelect = info.hasGetAward;
                    icon.SetGray(info.hasGetAward);
                    icon.gameObject.SetActive(true);
                    UIUtil.UpdateIconShow(icon, def.id, def.type, def.count, false, icon.gameObject, TipsTriggerType.OnClick, 2);

                    icon.SetGetNum(def.count);
                    forCount++;
                }
                // The content counts as filling the view when it is at least as wide as the view:
                // 6 items at cellWidth 100 give 600, so a 500-wide view aligns to Right if the
                // grid pivots right, else TopLeft. Narrower content may also align to Top.
                if (grid_List.Count * grid.cellWidth >= sv.GetComponent<UIPanel>().GetViewSize().x)
                {
                    if (grid.pivot == UIWidget.Pivot.Right)
                    {
                        sv.contentPivot = UIWidget.Pivot.Right;
                    }
                    else
                    {
                        sv.contentPivot = UIWidget.Pivot.TopLeft;
                    }
                }
                else
                {
                    if (grid.pivot == UIWidget.Pivot.Top)
                    {
                        sv.contentPivot = UIWidget.Pivot.Top;
                    }
                    else if (grid.pivot == UIWidget.Pivot.Right)
                    {
                        sv.contentPivot = UIWidget.Pivot.Right;
                    }
                    else
                    {
                        sv.contentPivot = UIWidget.Pivot.TopLeft;
                    }
                }

                // The pivot is set before ResetPosition so that the reset uses it; repositionNow
                // makes NGUI lay out the newly activated icons.
                sv.ResetPosition();
                grid.repositionNow = true;
            }
        }

        [ReplaceFunction]
        public static void RefreshBtnState(ActivityNewNoviceItem source)
        {
            // After the hook, the button is shown again whenever the reward is claimable and not
            // over. It is grayed when its day is beyond the current step: day 3 with step 2 gives
            // a visible but gray button.
            __Hotfix_RefreshBtnState.Invoke(source);
            UISprite awardBtn = ClassPrivateTool.GetPrivateField(source, "_awardBtn") as UISprite;
            NoviceInfo info = ClassPrivateTool.GetPrivateField(source, "_info") as NoviceInfo;
            if (!ActivityManager.IsGetAwardOver(info.Definition) && info.CanGetAward)
            {
                awardBtn.SetGray(info.Definition.day > info.activityInfo.step);
                awardBtn.gameObject.SetActive(true);
            }
        }

        [ReplaceFunction]
        static void OnAwardBtnClick(ActivityNewNoviceItem source, GameObject go)
        {
            NoviceInfo info = ClassPrivateTool.GetPrivateField(source, "_info") as NoviceInfo;
            // Only a claimable reward whose day is past step is stopped here with a float tip, and
            // it never reaches the hook; everything else, unclaimable rows included, is passed on.
            // For example, day 5 with step 4 stops here, while day 4 with step 4 proceeds.
            if (info.CanGetAward)
            {
                if (info.Definition.day > info.activityInfo.step)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("未到相应天数"), 1f);
                    return;
                }
            }

            // The ?. skips the call when no hook was assigned.
            __Hotfix_OnAwardBtnClick?.Invoke(source, go);
        }
    }
}
