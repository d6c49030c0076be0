/*
 * Replaces MonthCardGroup.OnClickBuy so that the private _lastTime field is set to
 * DateTime.MinValue before the stored hook runs with the same arguments.
 */
using System;
using UnityEngine;
using wxb;
using Dalnoro.Defined;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 4/22新增，月卡专用
    /// </summary>
    [ReplaceType(typeof(MonthCardGroup))]
    [AutoInitAndRelease]
    class HotMonthCardGroup
    {
        private static wxb.Hotfix __Hotfix_OnClickBuy;
        #region override
        [ReplaceFunction]
        public static void OnClickBuy(MonthCardGroup source, GameObject go)
        {
            // The reset happens before the hook, so on every click the hook sees _lastTime at its
            // minimum value.
            ClassPrivateTool.SetPrivateField(source, "_lastTime", DateTime.MinValue);
            __Hotfix_OnClickBuy.Invoke(source, go);
        }
        #endregion


    }
}
