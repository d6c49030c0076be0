/*
 * Hot-patches the purchase panel's buy click: it resets the private _lastClickTime to
 * DateTime.MinValue and then runs the original handler.
 */
using System;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.App.Activity;
using Dalnoro.App.Utils;
using Dalnoro.App.UI;
using Dalnoro.Module;
using wxb;
using Dalnoro.App.Property;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityShopPurchasePanel))]
    class HotActivityShopPurchasePanel
    {
        static wxb.Hotfix __Hotfix_OnClickBuy = null;

        [ReplaceFunction]
        public static void OnClickBuy(ActivityShopPurchasePanel source, GameObject go)
        {
            ClassPrivateTool.SetPrivateField(source, "_lastClickTime", DateTime.MinValue);
            __Hotfix_OnClickBuy.Invoke(source, go);        
        }
    }
}
