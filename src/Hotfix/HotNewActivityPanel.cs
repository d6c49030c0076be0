/*
 * Adjusts the novice activity groups and their day items. SevenGroup and GrowGroup sort
 * _currentList with NoviceInfoSort.OnCustomerSort before their RefreshTaskItemList runs.
 * NoviceBaseGroup.RefreshInfo sorts and then calls RefreshTaskItemList by name. Both groups' Awake
 * update the draw order of their two scroll views' UIPanel components and show the LeftTime child
 * at a fixed spot. HotNoviceItem rewrites a day item's two labels and its ToggleButton state.
 */
using wxb;
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;
using Dalnoro.App.Statistics;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(SevenGroup))]
    [AutoInitAndRelease]
    internal class HotSevenGroup
    {
        [ReplaceFunction]
        public static void RefreshTaskItemList(SevenGroup source)
        {
            (source.GetPrivateField("_currentList", typeof(NoviceBaseGroup)) as List<NoviceInfo>).Sort(NoviceInfoSort.OnCustomerSort);
            // Sorting comes before ReplaceOldFunction, so whatever that call does with
            // _currentList sees the OnCustomerSort order. The field is looked up on
            // NoviceBaseGroup, the type named in the call.
            source.ReplaceOldFunction();
        }

        [ReplaceFunction]
        public static void OnGetActivityAwardEvent(SevenGroup source, uint id, uint subId, string arg3)
        {
            source.ReplaceOldFunction(id, subId, arg3);
            source.CallPrivateMethod(typeof(NoviceBaseGroup), "RefreshInfo");
        }

        [ReplaceFunction]
        protected static void Awake(SevenGroup source)
        {
            source.ReplaceOldFunction();

            var _daySv = source.GetPrivateField("_daySv") as UIScrollView;
            var _taskSv = source.GetPrivateField("_taskSv") as UIScrollView;
            // Both scroll views must be assigned by the time ReplaceOldFunction returns, since
            // their UIPanel draw order is updated right after it.
            _daySv.GetComponent<UIPanel>().UpdatePanelOrder();
            _taskSv.GetComponent<UIPanel>().UpdatePanelOrder();

            var Left = source.transform.Find("LeftTime");             
            // LeftTime is optional. When it is present it is shown and moved to a fixed local
            // position, and the two-argument Vector3 leaves z at 0.
            if (Left != null) 
            { 
                Left.gameObject.SetActive(true); 
                Left.transform.localPosition = new Vector3(-444, -272); 
            }
        }
    }

    [ReplaceType(typeof(GrowGroup))]
    [AutoInitAndRelease]
    internal class HotGrowGroup
    {
        [ReplaceFunction]
        public static void RefreshTaskItemList(GrowGroup source)
        {
            (source.GetPrivateField("_currentList") as List<NoviceInfo>).Sort(NoviceInfoSort.OnCustomerSort);
            source.ReplaceOldFunction();
        }

        [ReplaceFunction]
        protected static void Awake(GrowGroup source)
        {
            source.ReplaceOldFunction();

            var _typeSv = source.GetPrivateField("_typeSv") as UIScrollView;
            var _taskSv = source.GetPrivateField("_taskSv") as UIScrollView;
            _typeSv.GetComponent<UIPanel>().UpdatePanelOrder();
            _taskSv.GetComponent<UIPanel>().UpdatePanelOrder();

            var Left = source.transform.Find("LeftTime");
            if (Left != null)
            {
                Left.gameObject.SetActive(true);
                Left.transform.localPosition = new UnityEngine.Vector3(-444, -272);
            }
        }
    }

    [ReplaceType(typeof(NoviceBaseGroup))]
    [AutoInitAndRelease]
    internal class HotNoviceBaseGroup
    {
        [ReplaceFunction]
        static void RefreshInfo(NoviceBaseGroup source)
        {
            var currentlist = source.GetPrivateField("_currentList") as List<NoviceInfo>;

            // The sort is skipped for a null or empty list, but RefreshTaskItemList is still
            // called.
            if (currentlist != null && currentlist.Count > 0)
            {
                currentlist.Sort(NoviceInfoSort.OnCustomerSort);
            }

            source.CallPrivateMethod("RefreshTaskItemList");
        }
    }

    [ReplaceType(typeof(NoviceItem))]
    [AutoInitAndRelease]
    public class HotNoviceItem
    {
        [ReplaceFunction]
        public static void RefreshUI(NoviceItem item, int day, ActivityInfo info)
        {
            item.ReplaceOldFunction(day, info);

            var _anLabel = item.GetPrivateField("_anLabel") as UILabel;
            var _anLabel1 = item.GetPrivateField("_anLabel1") as UILabel;
            // Both labels are set after ReplaceOldFunction returns, each to the same
            // GetTextSpecilDay(day) text.
            _anLabel.text = GetTextSpecilDay(day);
            _anLabel1.text = GetTextSpecilDay(day);
        }

        /// <summary>
        /// 七日活动成长基金时间日子修改刷新
        /// </summary>
        public static void RefreshUINew(NoviceItem item, int day, ActivityInfo info, string dayName)
        {
            item.ReplaceOldFunction(day, info);

            var _anLabel = item.GetPrivateField("_anLabel") as UILabel;
            var _anLabel1 = item.GetPrivateField("_anLabel1") as UILabel;
            // This works like RefreshUI, but the caller supplies the label text through dayName
            // instead of the day lookup.
            _anLabel.text = dayName;
            _anLabel1.text = dayName;
        }

        public static void RefreshLock(NoviceItem item, bool isLock)
        {
            Mount.ToggleButton tg = item.GetComponent<Mount.ToggleButton>();
            if(tg != null)
            {
                // selected mirrors isLock, and an item without a ToggleButton is left unchanged.
                tg.selected = isLock;
            }
        }

        public static string GetTextSpecilDay(int day)
        {
            // Days 1 to 7 each map to their own text key; any other day, such as 0 or 8, gets the
            // fallback key.
            switch (day)
            {
                case 1:
                    return LangDefined.GetText("子");
                case 2:
                    return LangDefined.GetText("丑");
                case 3:
                    return LangDefined.GetText("寅");
                case 4:
                    return LangDefined.GetText("卯");
                case 5:
                    return LangDefined.GetText("辰");
                case 6:
                    return LangDefined.GetText("巳");
                case 7:
                    return LangDefined.GetText("午");
                default:
                    return LangDefined.GetText("无");
            }
        }
    }
}
