/*
 * Wraps GachaResultAniGroup so the result animation carries panel audio: the Gacha clip starts
 * with AniStart, stops on skip, and is swapped for the GachaResult clip when the egg animation
 * finishes. Init sets the skip button from GachaManager.isSkipClick and the number of results.
 */
using Spine;
using System.Collections.Generic;
using Dalnoro.App.Gacha;
using Dalnoro.App.Loader;
using Dalnoro.App.Notify;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Module.GachaResultAniGroup))]
    class HotGachaResultAniGroup
    {
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_AniStart;
        static wxb.Hotfix __Hotfix_OnClickSkip;
        static wxb.Hotfix __Hotfix_EggAniFinish;

        [wxb.ReplaceFunction]
        static void Awake(GachaResultAniGroup source)
        {
            // The wrapped Awake runs first, then the egg loader's order offset is set to 2, as
            // GachaNewPanel's Awake also does.
            __Hotfix_Awake.Invoke(source);
            ((UIDynamicLoader)ClassPrivateTool.GetPrivateField(source, "_eggLoader")).offsetOrder = 2;
        }

        [wxb.ReplaceFunction]
        public static void Init(GachaResultAniGroup source, List<GachaResultItemInfo> resultList)
        {
            __Hotfix_Init.Invoke(source, resultList);
            GameObject _skipBtn = (GameObject)ClassPrivateTool.GetPrivateField(source, "_skipBtn");
            if (GachaManager.isSkipClick)
            {
                _skipBtn.SetActive(false);
            }
            else
            {
                // With a single result and isSkipClick false, the skip button keeps whatever state
                // the wrapped Init left.
                if(resultList.Count>1)
                    _skipBtn.SetActive(true);
            }
        }

        [wxb.ReplaceFunction]
        static void AniStart(GachaResultAniGroup source)
        {
            SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("Gacha"), false, 0.3f);
            __Hotfix_AniStart.Invoke(source);
        }

        [wxb.ReplaceFunction]
        static void OnClickSkip(GachaResultAniGroup source, GameObject go)
        {
            // Audio is stopped before the skip, so the Gacha clip does not continue into the
            // results.
            SoundManager.StopPanelAudio();
            __Hotfix_OnClickSkip.Invoke(source, go);
        }

        [wxb.ReplaceFunction]
        static void EggAniFinish(GachaResultAniGroup source)
        {
            // The Gacha clip is stopped before the wrapped finish, and GachaResult starts after
            // it, so the two clips never overlap.
            SoundManager.StopPanelAudio();
            __Hotfix_EggAniFinish.Invoke(source);
            SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("GachaResult"), false, 0.3f);
        }
    }
}
