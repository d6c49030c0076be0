/*
 * Full-screen intro panel that loads the "Dynamic/Guide" prefab, plays its "1" clip and then opens
 * "UserSetNickNamePanel". Finish runs when the clip ends, detected by a timeout or a late-frame
 * check, when loading fails, or when the jump button is clicked; that button appears after 5
 * seconds. When the nickname panel is hidden, this panel shows the loaded "Back" object. After 1.5
 * seconds it starts the new-user guide, goes to the main scene and hides itself. If nothing was
 * loaded, it hides at once.
 */
using Dalnoro.Hotfix;
using UnityEngine;
using Qingame.XLua;
using Qingame.Utils;
using Dalnoro.App.UI;
using Dalnoro.App.Misc;
using Dalnoro.App.Util;
using Dalnoro.App.Loader;
using Dalnoro.App.Sound;
using Dalnoro.App.Guide;
using Dalnoro.App.Scene;

namespace Dalnoro.Module {
    public class BlackBackIntroducePanel : IGameHotFixPanelInterface {

        /// <summary>
        /// Music id that Finish plays.
        /// </summary>
        public static uint bgMusic = 10002;

        GameObject _jumpGtn;
        UIDynamicLoader _bgLoader;
        Animation _animation;
        Transform _back;

        public override void Awake() {
            // The mask does not close the panel on click and is fully opaque.
            maskClickClose = false;
            maskAlpha = 1f;
            base.transform.Find( "Panel" ).GetComponent<UIPanel>().addOrder = 15;
            _jumpGtn = base.transform.Find( "Panel/JumpBtn" ).gameObject;
            _bgLoader = gameObject.AddComponent<UIDynamicLoader>();
            _bgLoader.is3DOrder = true;
            _bgLoader.lang = LangManager.systemLang;
            _jumpGtn.SetActive( false );
        }

        public override void Init( object obj = null , bool isResume = false ) {
            // Removing each handler before adding it keeps one handler per event when Init runs
            // again on the same loader.
            _bgLoader.OnError -= OnLoadError;
            _bgLoader.OnError += OnLoadError;
            _bgLoader.OnComplete -= OnComplete;
            _bgLoader.OnComplete += OnComplete;
            _bgLoader.Init( "Dynamic/Guide" , 1 , false );
            Tick.AddTimeoutInvoke( ShowJumpButton , 5 );
            Debug.LogWarning( "BlackBackIntroducePanel..............................." );
        }

        void ShowJumpButton() {
            _jumpGtn.SetActive( true );
        }

        void OnComplete( GameObject go , string arg2 ) {
            _animation = go.transform.Find( "Group" ).GetComponent<Animation>();
            _back = go.transform.Find( "Back" );
            _back.gameObject.SetActive( false );
            if( null != _animation ) {
                _animation.enabled = true;
                // The clip's end is caught two ways: a timeout of the clip's full length and the
                // late-frame check. Finish removes both, so whichever fires first cancels the
                // other. When "Group" has no Animation, Finish runs at once.
                Tick.AddTimeoutInvoke( TimeoutInvoke , _animation["1"].length );
                Tick.AddFrameLateInvoke( FrameLateInvoke );
            } else {
                Finish();
            }
        }

        void FrameLateInvoke() {
            // Treats the clip as done within 0.1 seconds of its end; for example, with length 3.0,
            // a time of 2.95 passes the check.
            if( _animation[ "1" ].time + 0.1f >= _animation[ "1" ].length ) {
                Finish();
            }
        }

        void TimeoutInvoke() {
            Finish();
        }

        void OnLoadError( string obj ) {
            Finish();
        }

        void Finish() {
            SoundManager.MusicPlay( bgMusic , true );
            Tick.RemoveTimeoutInvoke( TimeoutInvoke );
            Tick.RemoveFrameLateInvoke( FrameLateInvoke );

            TalkingDataManager.OnEvent( "序章剧情进度" , "第一幕" , "完成" );

            UIManager.ShowModule( "UserSetNickNamePanel" , 0f , 0f , true , "c" ,8 );
            
        }

        public override void OnClose( GameObject button = null ) {
            UIManager.DispatchEvent( "BlackBackIntroducePanel" , "OnComplete" , null );
        }

        public override void OnDestory() {}

        /// <summary>
        /// Cancels every timer and callback this panel may have scheduled, so none of them fire
        /// after the panel is hidden.
        /// </summary>
        public override void OnDisable() {
            UIManager.OnModuleHide -= OnModuleHide;
            Tick.RemoveTimeoutInvoke( TimeoutInvoke );
            Tick.RemoveFrameLateInvoke( FrameLateInvoke );
            Tick.RemoveTimeoutInvoke( ClosePanel );
            Tick.RemoveTimeoutInvoke( ShowJumpButton );
            UIEventListener.Get( _jumpGtn ).onClick -= OnJumpClick;
        }

        void OnJumpClick( GameObject go ) {
            if( null != _animation ) {
                // Moves the clip to its end before finishing. Does nothing before the prefab has
                // loaded.
                _animation[ "1" ].time = _animation[ "1" ].length;
                Finish();
            }
        }

        public override void OnEnable() {
            UIManager.OnModuleHide += OnModuleHide;
            UIEventListener.Get( _jumpGtn ).onClick += OnJumpClick;
        }

        void OnModuleHide( string name , bool arg2 ) {
            if( name == "UserSetNickNamePanel" ) {
                if( null == _back ) {
                    UIManager.HideModule( "BlackBackIntroducePanel" , true );
                } else {
                    _back.gameObject.SetActive( true );
                    Tick.AddTimeoutInvoke( ClosePanel , 1.5f );
                }
            }
        }

        void ClosePanel() {
            NewUserGuideController.Start();
            SceneManager.GotoMain();
            UIManager.HideModule( "BlackBackIntroducePanel" , true );
        }

        public override void Start() { }
    }
}
