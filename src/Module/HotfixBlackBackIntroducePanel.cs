/*
 * Plays the opening story scene on a fully opaque black panel, then hands off to the nickname
 * panel and finally to the main scene. Init loads the Dynamic/Guide prefab. When the prefab
 * arrives, the end of its Group animation clip "1" is watched by a timeout of the clip's length
 * and by a per-frame check. Either watcher, a load error or the skip button leads to Finish.
 * Finish opens UserSetNickNamePanel and switches the music. When that panel hides, Back is shown,
 * and 1.5 seconds later the guide starts and the main scene loads.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Guide;
using Dalnoro.App.Loader;
using Dalnoro.App.Misc;
using Dalnoro.App.Scene;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class HotfixBlackBackIntroducePanel : IGameHotFixPanelInterface
    {
        GameObject _jumpGtn;
        UIDynamicLoader _bgLoader;
        Animation _animation;
        Transform _back;

        public static uint bgMusic1 = 11001;
        public static uint bgMusic2 = 11002;

        public override void Awake()
        {
            // An exception from starting the music is swallowed, so the rest of Awake still runs.
            try { SoundManager.MusicPlay(bgMusic1, true);}catch { }
            maskClickClose = false;
            maskAlpha = 1;
            transform.Find("Panel").GetComponent<UIPanel>().addOrder = 15;
            _jumpGtn = transform.Find("Panel/JumpBtn").gameObject;

            _bgLoader = gameObject.AddComponent<UIDynamicLoader>();
            _bgLoader.is3DOrder = true;
            _bgLoader.lang = LangManager.systemLang;

            this._jumpGtn.SetActive(false);

        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Each handler is removed before it is added, so repeated Init calls leave one
            // subscription each.
            _bgLoader.OnError -= OnLoadError;
            _bgLoader.OnError += OnLoadError;
            _bgLoader.OnComplete -= OnComplete;
            _bgLoader.OnComplete += OnComplete;
            _bgLoader.Init("Dynamic/Guide", 1, false);

            // The skip button, hidden in Awake, appears five seconds after Init.
            Tick.AddTimeoutInvoke(ShowJumpButton, 5);
            Debug.LogWarning($"HotfixBlackBackIntroducePanel...............................");
        }

        private void ShowJumpButton()
        {
            this._jumpGtn.SetActive(true);
        }

        private void OnComplete(GameObject go, string arg2)
        {
            _animation = go.transform.Find("Group").GetComponent<Animation>();
            _back = go.transform.Find("Back");
            // Back stays hidden until the nickname panel hides; OnModuleHide then shows it.
            _back.gameObject.SetActive(false);
            if (_animation != null)
            {
                _animation.enabled = true;
                // The timeout and the per-frame check are two routes to the same Finish call.
                Tick.AddTimeoutInvoke(TimeoutInvoke, _animation["1"].length);
                Tick.AddFrameLateInvoke(FrameLateInvoke);
            }
            else
            {
                Finish();
            }
        }

        void FrameLateInvoke()
        {
            // The clip counts as done within 0.1 seconds of its length. For example, a 6.0-second
            // clip finishes once its time reaches 5.9.
            if(_animation["1"].time + 0.1f >= _animation["1"].length)
            {
                Finish();
            }
        }

        void TimeoutInvoke()
        {
            Finish();
        }

        private void OnLoadError(string obj)
        {
            Finish();
        }

        void Finish()
        {
            // Both watchers are removed first, so the other route does not call Finish again.
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            Tick.RemoveFrameLateInvoke(FrameLateInvoke);
            TalkingDataManager.OnEvent("序章剧情进度", "第一幕", "完成");
            UIManager.ShowModule("UserSetNickNamePanel", 0, 0, true, "c", 8);
            this._jumpGtn.SetActive(false);
            try { SoundManager.MusicPlay(bgMusic2, true); } catch { }
        }

        public override void OnClose(GameObject button = null)
        {
            UIManager.DispatchEvent("BlackBackIntroducePanel", "OnComplete");
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            UIManager.OnModuleHide -= OnModuleHide;
            Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            Tick.RemoveFrameLateInvoke(FrameLateInvoke);
            Tick.RemoveTimeoutInvoke(ClosePanel);
            Tick.RemoveTimeoutInvoke(ShowJumpButton);
            UIEventListener.Get(_jumpGtn).onClick -= OnJumpClick;

        }

        void OnJumpClick(GameObject go)     
        {
            // Skipping works only after the prefab has loaded with its animation. The clip time is
            // moved to its end before Finish runs.
            if(_animation != null)
            {
                _animation["1"].time = _animation["1"].length;
                Finish();
            }
        }

        public override void OnEnable()
        {
            UIManager.OnModuleHide += OnModuleHide;
            UIEventListener.Get(_jumpGtn).onClick += OnJumpClick;
        }

        private void OnModuleHide(string name, bool arg2)
        {
            if(name == "UserSetNickNamePanel")
            {
                // If no Back object was loaded, the panel hides at once and ClosePanel is never
                // scheduled.
                if (_back == null)
                {
                    UIManager.HideModule("BlackBackIntroducePanel", true);
                    return;
                }
                _back.gameObject.SetActive(true);
                Tick.AddTimeoutInvoke(ClosePanel, 1.5f);
            }
        }

        void ClosePanel()
        {
            NewUserGuideController.Start();
            SceneManager.GotoMain();
            UIManager.HideModule("BlackBackIntroducePanel", true);
        }

        public override void Start()
        {
            
        }
    }
}
