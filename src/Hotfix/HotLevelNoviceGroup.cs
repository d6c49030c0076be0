/*
 * Replaces two LevelNoviceGroup methods. RefreshTaskItemList sorts the private currentList with
 * NoviceInfoSort.OnCustomerSort before the wrapped refresh runs, so items are built in that order.
 * Awake runs the wrapped Awake, passes the task scroll view's panel with 1 to
 * UIUtil.UpdatePanelOrder, and shows and moves a child named LeftTime if there is one.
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
    [ReplaceType(typeof(LevelNoviceGroup))]
    [AutoInitAndRelease]
    class HotLevelNoviceGroup
    {
        static wxb.Hotfix __Hotfix_RefreshTaskItemList;
        static wxb.Hotfix __Hotfix_Awake;

        [ReplaceFunction]
        public static void RefreshTaskItemList(LevelNoviceGroup source)
        {
            // The third argument tells GetPrivateField to look for currentList on NoviceBaseGroup.
            List<NoviceInfo> currentList = (List<NoviceInfo>)ClassPrivateTool.GetPrivateField(source, "currentList", typeof(NoviceBaseGroup));
            currentList.Sort(NoviceInfoSort.OnCustomerSort);
            __Hotfix_RefreshTaskItemList.Invoke(source);
        }

        [ReplaceFunction]
        protected static void Awake(SevenGroup source)
        {
            __Hotfix_Awake.Invoke(source);
            UIUtil.UpdatePanelOrder(((UIScrollView)ClassPrivateTool.GetPrivateField(source, "_taskSv")).GetComponent<UIPanel>(), 1);

            // Find returns null when there is no LeftTime child, and then nothing is changed.
            Transform lefttime_tran = source.transform.Find("LeftTime");
            if (lefttime_tran != null)
            {
                lefttime_tran.gameObject.SetActive(true);
                lefttime_tran.transform.localPosition = new Vector3(-444, -272f);
            }

        }
    }
}
