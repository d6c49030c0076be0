/*
 * Replaces SupplyPopupGroup's lifecycle so that a HotfixItem on the child "Tw", bound to
 * SupplyPopupGroupExtend, does the work. Awake attaches that component if it is missing, and Init
 * attaches it when needed and passes the data to the extension's Init. OnEnable and OnDisable are
 * replaced with empty bodies.
 */
using UnityEngine;
using wxb;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(SupplyPopupGroup))]
    [AutoInitAndRelease]
    class HotSupplyPopupGroup
    {
        [ReplaceFunction]
        private static void Awake(SupplyPopupGroup source)
        {
            Transform tw = source.transform.Find("Tw");
            if (tw.GetComponent<HotfixItem>() == null)
            {
                var c = tw.AddComponent<HotfixItem>();
                c.InitWithHotfixName(typeof(SupplyPopupGroupExtend).Name);
            }
        }

        [ReplaceFunction]
        private static void Init(SupplyPopupGroup source, ActivitySupplyDataItem obj)
        {
            
            Transform tw = source.transform.Find("Tw");
            var item = tw.GetComponent<HotfixItem>();
            // This repeats Awake's check, so Init works whether or not the component is already
            // attached.
            if (item == null)
            {
                item = tw.AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(SupplyPopupGroupExtend).Name);
            }
            (item.panel as SupplyPopupGroupExtend).Init(obj);
        }


        /// <summary>
        /// Empty bodies that, unlike HotShopBuyPanel's replacements, invoke no stored handle.
        /// </summary>
        [ReplaceFunction]
        private static void OnEnable(SupplyPopupGroup source)
        {
        }

        [ReplaceFunction]
        private static void OnDisable(SupplyPopupGroup source)
        {
        }
    }
}
