/*
 * Replaces TrainingGroup's Awake and RefreshTaskItemList with the same steps used for the level
 * novice group. Awake runs the wrapped Awake, reorders the _taskSv panel, and activates and places
 * an optional LeftTime child. RefreshTaskItemList sorts currentList with
 * NoviceInfoSort.OnCustomerSort before the wrapped refresh builds the items.
 */
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using System;
using System.Collections.Generic;
using wxb;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(TrainingGroup))]
    [AutoInitAndRelease]
    class HotTrainingGroup
    {
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_RefreshTaskItemList;

        [ReplaceFunction]
        protected static void Awake(SevenGroup source)
        {
            __Hotfix_Awake.Invoke(source);
            UIUtil.UpdatePanelOrder(((UIScrollView)ClassPrivateTool.GetPrivateField(source, "_taskSv")).GetComponent<UIPanel>(), 1);

            // Find returns null when there is no LeftTime child, so the move is skipped.
            Transform lefttime_tran = source.transform.Find("LeftTime");
            if (lefttime_tran != null)
            {
                lefttime_tran.gameObject.SetActive(true);
                lefttime_tran.transform.localPosition = new Vector3(-444, -272f);
            }
        }

        [ReplaceFunction]
        public static void RefreshTaskItemList(LevelNoviceGroup source)
        {
            // The sort changes the shared list in place, so the wrapped refresh sees the sorted
            // order.
            List<NoviceInfo> currentList = (List<NoviceInfo>)ClassPrivateTool.GetPrivateField(source, "currentList", typeof(NoviceBaseGroup));
            currentList.Sort(NoviceInfoSort.OnCustomerSort);
            __Hotfix_RefreshTaskItemList.Invoke(source);
        }
    }
}
