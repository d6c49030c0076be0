/*
 * Hot-patches the supply panel's buy click to reset the private _lastClickTime to
 * DateTime.MinValue before running the original handler, just as the shop purchase panel does.
 */
using System;
using UnityEngine;
using Dalnoro.Module;
using Dalnoro.Defined;
using wxb;
using Qingame;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivitySupplyPanel))]
    class HotActivitySupplyPanel
    {
        static wxb.Hotfix __Hotfix_OnClickBuy = null;

        [ReplaceFunction]
        public static void OnClickBuy(ActivitySupplyPanel source, GameObject go)
        {
            ClassPrivateTool.SetPrivateField(source, "_lastClickTime", DateTime.MinValue);
            __Hotfix_OnClickBuy.Invoke(source, go);        
        }
    }
}
