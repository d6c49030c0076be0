/*
 * Hooks the top-left toolbar so its Buttons child is driven by a hotfix panel. Awake runs the
 * replaced Awake and attaches a HotfixItem created under the name ToolTopLeftButtons. Init runs
 * the replaced Init and then initialises that ToolTopLeftButtons panel, so it depends on Awake
 * having added the component first.
 */
using System;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Arena;
using Dalnoro.App.Guide;
using Dalnoro.App.Item;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;


namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ToolTopLeftBar))]
    class HotToolTopLeftBar
    {
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_Init;

        [wxb.ReplaceFunction]
        static void Awake(ToolTopLeftBar source)
        {
             __Hotfix_Awake.Invoke(source);
             source.transform.Find("Buttons").AddComponent<HotfixItem>().InitWithHotfixName("ToolTopLeftButtons");
        }

        [wxb.ReplaceFunction]
        static void Init(ToolTopLeftBar source, System.Object obj)
        {
            __Hotfix_Init.Invoke(source, obj);
            (source.transform.Find("Buttons").GetComponent<HotfixItem>().panel as ToolTopLeftButtons).Init();
        }
    }
}
