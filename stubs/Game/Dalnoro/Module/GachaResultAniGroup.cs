// Stand-in for the client's GachaResultAniGroup: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Its skip button (_skipBtn, src's name) reaches OnClickSkip, wired on Awake.
// Left empty: Init (drawing of the results); AniStart, EggAniFinish, OnClickSkip (effects: the results' animation).
using System.Collections.Generic;
using System;
using Dalnoro.App.Gacha;
using Dalnoro.App.Loader;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GachaResultAniGroup : MonoBehaviour
    {
        private UIDynamicLoader _eggLoader;
        private GameObject _skipBtn;

        public void AniStart()
        {
        }

        public void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_skipBtn).onClick += OnClickSkip;
        }

        public void EggAniFinish()
        {
        }

        public void Init(List<GachaResultItemInfo> resultList)
        {
        }

        public void OnClickSkip(GameObject go)
        {
        }

        public static float _eggAnimTime = 1f;
        public static Action JumpCards;
    }
}
