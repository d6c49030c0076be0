/*
 * Extends the panel shown when a hero is obtained, covering its setup and its skip button. Init
 * first invokes the stored __Hotfix_Init with the same arguments. It then reads the private
 * _heroInfo field and uses its definition to set the profession sprite, the battlefield-location
 * labels, the slogan label and the camp sprite. OnSkipGachaClik sets a skip flag, fires the
 * JumpCards callback and then calls the panel's private OnClose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Enums;
using wxb;
using Component = UnityEngine.Component;
using Object = UnityEngine.Object;
using GameObject = UnityEngine.GameObject;
using System.Security.Cryptography;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(HeroGetPanel))]
    class HotHeroGetPanel
    {
        /// <summary>
        /// Invoked at the start of Init, so the panel's own setup has run before the extra fields
        /// are filled.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Init;

        private static wxb.Hotfix __Hotfix_OnSkipGachaClik;

        [ReplaceFunction]
        static void Init(HeroGetPanel source, System.Object obj = null, bool isResume = false)
        {
            __Hotfix_Init.Invoke(source, obj, isResume);
            // Read only after the first call returns, so _heroInfo must be set by then.
            HeroInfo info = ClassPrivateTool.GetPrivateField(source, "_heroInfo") as HeroInfo;

            var pro = source.transform.Find("Grid/ProSprite").GetComponent<UISprite>();

            var locationGird = source.transform.Find("Grid");
            var labUi = new List<UILabel>();

            // Collects only those direct children of Grid that carry a UILabel, in child order, so
            // labUi index i is the i-th label, not the i-th child.
            for (var i = 0; i < locationGird.childCount; i++)
            {
                var lab = locationGird.GetChild(i).GetComponent<UILabel>();
                if (lab != null)
                {
                    labUi.Add(lab);
                }
            }

            pro.spriteName = UIUtil.GetCommonIconProfessionNoBg(info.definition.profession);
            //设置战场定位

            if (info.definition.location != null)
            {
                // Shows one label per location entry. With 3 labels and 2 locations, labels 0 and
                // 1 are shown. With 5 locations, the loop stops after the third label and the
                // remaining entries are not shown.
                for (var i = 0; i < labUi.Count; i++)
                {
                    if (i >= info.definition.location.Length)
                    {
                        break;
                    }
                    labUi[i].gameObject.SetActive(true);
                    labUi[i].text = info.definition.location[i];
                }
            }

            // Hides every label past the location count. A null location array starts the loop at
            // 0, so all labels are hidden.
            for (var i = info.definition.location?.Length ?? 0; i < labUi.Count; i++)
            {
                labUi[i].gameObject.SetActive(false);
            }

            //设置战绩格言
            var sloganLabel = source.transform.Find("donghua/CoverContainer/SloganLabel")?.GetComponent<UILabel>();
            // The slogan node may be absent, in which case this step is skipped. A null or empty
            // sloganDes hides the label instead of showing blank text.
            if (sloganLabel != null)
            {
                var des = info.definition.sloganDes;
                if (string.IsNullOrEmpty(des))
                {
                    sloganLabel.gameObject.SetActive(false);
                }
                else
                {
                    sloganLabel.text = des;
                    sloganLabel.gameObject.SetActive(true);
                }
            }

            (ClassPrivateTool.GetPrivateField(source, "_proSprite")  as UISprite).spriteName = UIUtil.GetCommonIconCamp(info.definition.camp);
        }
       
        [ReplaceFunction]
        static void OnSkipGachaClik(HeroGetPanel source, GameObject go)
        {
            // The skip flag is set first, ahead of the JumpCards callback (skipped when null) and
            // the OnClose call, which receives the clicked object.
            App.Gacha.GachaManager.isSkipClick = true;
            GachaResultAniGroup.JumpCards?.Invoke();
            ClassPrivateTool.CallPrivateMethod(source, "OnClose", go);
        }
    }
}
