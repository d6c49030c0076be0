/*
 * Controls how a lab hero slot shows its state. A filled slot hides both the vacancy and the
 * missing markers. A slot emptied by Set shows only the vacancy marker, and a cleared slot shows
 * both markers and replays the missing marker's fade. Set passes filled slots to the slot's own
 * Set but handles a null hero itself.
 */
using UnityEngine;
using QMap = System.Collections.Generic.Dictionary<int, object>;
using System.Collections.Generic;
using System.Reflection;
using Qingame.Sproto;
using wxb;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App.Utils;
using Dalnoro.App.Cache;
using Dalnoro.Module;
using Dalnoro.App.Property;
using Dalnoro.App.Rank;
using Dalnoro.App.User;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.LabHeroShowItem))]
    public class HotLabHeroShowItem
    {
        private static wxb.Hotfix __Hotfix_Set;
        private static wxb.Hotfix __Hotfix_Clear;

        [ReplaceFunction]
        public static void Set(LabHeroShowItem source, HeroInfo info)
        {
            // Both markers are read by private field name and are used without a null check in Set
            // and Clear.
            GameObject _vacancyObj = (GameObject)(ClassPrivateTool.GetPrivateField(source, "_vacancyObj"));
            GameObject _missObj = (GameObject)(ClassPrivateTool.GetPrivateField(source, "_missObj"));
            if(info != null)
            {
                __Hotfix_Set.Invoke(source, info);
                _vacancyObj.SetActive(false);
                _missObj.SetActive(false);
            }
            else
            {
                // uid 0 marks the slot as empty; HotLabTaskInfoPanel treats a click on a slot with
                // uid 0 as a request to toggle the hero chooser, not to remove a hero.
                ClassPrivateTool.SetPrivateProperty(source, "uid", (uint)0);
                CommonIcon _icon = ClassPrivateTool.GetPrivateField(source, "_icon") as CommonIcon;
                if (_icon != null)
                {
                    // The icon goes back to the object pool and the field is set to null, so a
                    // later empty Set finds no icon to release again.
                    GameObjectPoolManager.ManualDropToCache(_icon, true);
                    _icon = null;
                    ClassPrivateTool.SetPrivateField(source, "_icon", _icon);
                }
                _vacancyObj.SetActive(true);
                _missObj.SetActive(false);
            }
        }

        [ReplaceFunction]
        public static void Clear(LabHeroShowItem source)
        {
            __Hotfix_Clear.Invoke(source);
            GameObject _vacancyObj = (GameObject)(ClassPrivateTool.GetPrivateField(source, "_vacancyObj"));
            GameObject _missObj = (GameObject)(ClassPrivateTool.GetPrivateField(source, "_missObj"));
            _missObj.SetActive(true);
            _vacancyObj.SetActive(true);
            // The fade restarts from its start value on each Clear, so the missing marker animates
            // again even if it played before.
            TweenAlpha _alpha = _missObj.GetComponent<TweenAlpha>();
            if (_alpha != null)
            {
                _alpha.ResetToStart();
                _alpha.PlayForward();
            }
        }
    }
}
