/*
 * Replaces the login-day item's button refresh. It reads three private UI fields by name, sets the
 * description text, and then shows one of two states. The collected marker appears once
 * ActivityManager reports the award finished; otherwise the get button appears only when the
 * activity step has reached the item's configured day.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.Mount;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityLoginDayItem))]
    class HotActivityLoginDayItem
    {
        private static wxb.Hotfix __Hotfix_SetButtonState;

        [wxb.ReplaceFunction]
        static void SetButtonState(ActivityLoginDayItem source)
        {
            // These fields are fetched by their string names, so a renamed field in
            // ActivityLoginDayItem comes back null here.
            var _desLabel = source.GetPrivateField("_desLabel") as UILabel;
            var _getButton = source.GetPrivateField("_getButton") as UISprite;
            var _getedButton = source.GetPrivateField("_getedButton") as GameObject;

            _desLabel.text = source.Info.activityDef.des;

            if (ActivityManager.IsGetAwardOver(source.Info.activityInfo, source.Info.activityDef))
            {
                _getButton.gameObject.SetActive(false);
                _getedButton.gameObject.SetActive(true);
            }
            else
            {
                _getedButton.gameObject.SetActive(false);
                // For example, step 2 with day 3 hides the get button, and step 3 or more shows
                // it. Until the day is reached, neither button is visible.
                if (source.Info.activityInfo.step < source.Info.activityDef.day)
                {
                    _getButton.gameObject.SetActive(false);
                }
                else
                {
                    _getButton.gameObject.SetActive(true);
                }
            }
        }
    }
}
