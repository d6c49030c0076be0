// Stand-in for the client's GachaResultPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init, SkipTitle (src's patches replace them whole); OnEnable, OnDisable (Unity messages); ButtonState, ShowBtnIcon (drawing); StartAni (effects).
using System.Collections.Generic;
using System;
using Dalnoro.App.Gacha;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GachaResultPanel : BasePanel
    {
        private UIGrid _btnGrid;
        private GachaDefinition _def;
        private GameObject _tenBtn;
        private GameObject _backBtn;
        private GameObject _oneBtn;
        private UIDynamicLoader _bgLoader;
        private GameObject _bg;
        private GameObject _title;
        private GameObject _resourceObj;
        private byte _gachaType;
        private bool _canDrawAgain;
        private List<GachaResultItemInfo> _ResultInfoList;
        private Action OnOneGachaEvent;
        private Action OnTenGachaEvent;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void ButtonState(bool isActive)
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public override void OnClose(GameObject button = null)
        {
            base.OnClose(button);
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void ShowBtnIcon()
        {
        }

        public void SkipTitle()
        {
        }

        // Ten draws more of the pool shown: the lottery request (GachaManager's).
        private void OnTenGacha(GameObject arg0)
        {
            GachaManager.RequestApproachHero(_gachaType, 10);
        }

        private void StartAni()
        {
        }

        public static float TitleAnimTime = 1f;
    }
}
