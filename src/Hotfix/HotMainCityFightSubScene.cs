/*
 * Replaces the background-scroll coroutine of the main-city fight scene. For the first stopTime
 * seconds the background holds still. For the next walkTime seconds the scene's shared offset
 * grows by SENCEMOVESPEED per second. Every frame, that offset is written as the horizontal
 * _MainTex texture offset on each renderer in the private _bgTemp array.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.Defined;
using Qingame.Utils;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Scene;
using Dalnoro.App.User;
using Qingame.Sproto;
using Dalnoro.App.UI;
using Dalnoro.App.Fight;
using Dalnoro.App.Guide;
using Dalnoro.Enums;
using System.Collections;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.App.Scene.MainCityFightSubScene))]
    public static class HotMainCityFightSubScene
    {
        private static wxb.Hotfix __Hotfix_RollBg;

        [ReplaceFunction]
        public static IEnumerator RollBg(MainCityFightSubScene source, float stopTime, float walkTime)
        {
            float totalTime = stopTime + walkTime;
            float time = 0;
            while (time < totalTime)
            {
                time += Time.deltaTime;
                // Movement starts on the first frame whose accumulated time passes stopTime, and
                // that frame moves by its whole deltaTime, not just the part after stopTime.
                if (time > stopTime)
                {
                    source.offset += MainCityFightSubScene.SENCEMOVESPEED * Time.deltaTime;
                }
                // The array is fetched again each frame and null entries are skipped, so renderers
                // that are replaced or destroyed while the coroutine runs do not break the loop.
                if (ClassPrivateTool.GetPrivateField(source, "_bgTemp") is SpriteRenderer[] srArray && srArray.Length > 0)
                {
                    for (int i = 0; i < srArray.Length; i++)
                    {
                        if (srArray[i] != null)
                        {
                            srArray[i].material.SetTextureOffset("_MainTex", new Vector2(source.offset, 0));
                        }
                    }
                }
                yield return null;
            }
            // After the loop the offset is applied once more, so the final value also reaches the
            // renderers even when the loop body never ran because totalTime was zero or less.
            if (ClassPrivateTool.GetPrivateField(source, "_bgTemp") is SpriteRenderer[] srArray2 && srArray2.Length > 0)
            {
                for (int i = 0; i < srArray2.Length; i++)
                {
                    if (srArray2[i] != null)
                    {
                        srArray2[i].material.SetTextureOffset("_MainTex", new Vector2(source.offset, 0));
                    }
                }
            }
        }
    }
}
