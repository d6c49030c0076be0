/*
 * Replaces the set-up of one wish-pool prize item. After the stored handler runs, the item plays a
 * short glow sweep when it is active, and it shows, switches or hides an activity boost label. The
 * label depends on whether an activity boost definition exists for the item's pool type and grid.
 */
using System.Collections;
using System.Collections.Generic;

using wxb;

using Dalnoro.App.Loader;
using Dalnoro.App.Net;

using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Activity;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame;
using Dalnoro.App.TreviFountain;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 许愿品
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(TreviTurntableLotteryItem))]
    internal class HotTreviTurntableLotteryItem 
    {
        private static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        public static void Init(TreviTurntableLotteryItem source, TreviGroupDefinition info, TreviTableInfo tableInfo)
        {
            __Hotfix_Init.Invoke(source, info, tableInfo);


            // The glow runs only when the "SaoGuang" child exists and the item is active in the
            // hierarchy, since a coroutine cannot start on an inactive object.
            Transform child = source.transform.Find("SaoGuang");

            // Time.time is used while playing and realtimeSinceStartup otherwise. Passing it as
            // _TimeOffset lets the shader start the sweep at this moment instead of partway
            // through.
            float dt = (Application.isPlaying ? Time.time : Time.realtimeSinceStartup);
            if ((child != null) && (source.gameObject.activeInHierarchy))
            {
                child.gameObject.SetActive(true);
                child = source.transform.Find("SaoGuang/FX_Glow_06113_1 (4)");

                var temp = child.GetComponent<SpriteRenderer>();
                temp.material.SetFloat("_Speed", 2);
                temp.material.SetFloat("_TimeOffset", dt);
                // The glow is hidden again after 0.6 seconds by RefreshEffect.
                source.StartCoroutine(RefreshEffect(source));
            }

            Transform upIcon = source.transform.Find("UpLabel");

            if (upIcon is object)
            {
                ActivityTreviFountainUpDefinition upInfo = HotfixActivityManager.activityTreviFountainUpHandler.GetDefinition((source.GetPrivateField("_tableInfo") as TreviTableInfo).definition.type, info.grid);
                if (upInfo is object)
                {
                    // A trigger of 1 shows the "02" variant and any other value shows "01". With
                    // no boost definition the whole label is hidden.
                    if (upInfo.trigger == 1)
                    {
                        upIcon.Find("01").gameObject.SetActive(false);
                        upIcon.Find("02").gameObject.SetActive(true);
                    }
                    else
                    {
                        upIcon.Find("01").gameObject.SetActive(true);
                        upIcon.Find("02").gameObject.SetActive(false);
                    }

                    upIcon.gameObject.SetActive(true);
                }
                else
                {
                    upIcon.gameObject.SetActive(false);
                }
            }


        }

        public static IEnumerator RefreshEffect(TreviTurntableLotteryItem source)
        {
            yield return new WaitForSeconds(0.6f); 
            Transform  child = source.transform.Find("SaoGuang");
            // Checks again after the wait, since the item may have been deactivated or the child
            // removed by then.
            if ((child != null) && (source.gameObject.activeInHierarchy))
            {
                child.gameObject.SetActive(false);
            }
        }
    }
}
