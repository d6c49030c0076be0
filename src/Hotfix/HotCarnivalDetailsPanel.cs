/*
 * Lifts the click-interval limit on the carnival buy card button by resetting the panel's private
 * _lastClickTime before each call to the original OnClickBuyCard.
 */
using wxb;
using Dalnoro.Module;
using Dalnoro.App.Net;
using System;
using Dalnoro.App.Award;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App;
using Dalnoro.App.Shop;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.Guide;
using UnityEngine;
using Dalnoro.App.Utils;
using Qingame.Utils;
using Qingame.Sproto;
using Dalnoro.App.Statistics;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(Dalnoro.Module.CarnivalDetailsPanel))]
    class HotCarnivalDetailsPanel
    {
        static wxb.Hotfix __Hotfix_OnClickBuyCard;

        //去掉点击购买时产生的按钮时间限制
        [ReplaceFunction]
        public static void OnClickBuyCard(CarnivalDetailsPanel source, GameObject go)
        {
            // The reset comes before the original runs, so the original always sees
            // DateTime.MinValue as the last click time.
            ClassPrivateTool.SetPrivateField(source,"_lastClickTime",DateTime.MinValue);
            __Hotfix_OnClickBuyCard.Invoke(source,go);
        }
    }
}
