/*
 * Plays the opening animation for a newly started legend period, then starts its first dialog.
 * Init stores the HeroLegendData, records the start time, registers a per-second check and
 * preloads DialogPanel. The panel closes through the per-second check once the animation length
 * plus one second has passed. It also closes on a container click after 5 seconds, and past the
 * animation length if there is an animator. ShowDialog then starts the opening story only for a
 * player with no progress. OnDisable records the period's TimeId as seen, which
 * HeroLegendMainPanel checks before preloading this panel.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroLegendOpenPanel : IGameHotFixPanelInterface
    {
        private GameObject _container;
        private Animator _animator;
        private float _time;
        private HeroLegendData _selectData;
        public override void Awake()
        {
            // A fully opaque mask that does not close the panel when clicked.
            maskAlpha = 1;
            maskClickClose = false;
            _container = transform.Find("Container").gameObject;
            // The animator is optional. Without it, the per-second check never closes the panel,
            // and only a click does.
            if(transform.Find("donghua")!=null)
            {
                _animator = transform.Find("donghua").GetComponent<Animator>();
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _selectData = obj as HeroLegendData;
            _time = Time.time;
            // Removing before adding keeps a repeated Init from registering the check twice.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
            PreloadManager.AddUIModule("DialogPanel");
        }

        private void SecondsInvoke()
        {
            if(_animator != null)
            {
                // Uses the current state of layer 0. For example, with a 3 second animation the
                // panel closes on the first tick after more than 4 seconds.
                if(Time.time-_time> _animator.GetCurrentAnimatorStateInfo(0).length+1)
                {
                    UIManager.HideModule(HotfixUIModuleName.HeroLegendOpenPanel,true);
                    ShowDialog();
                }
            }
        }

        public override void OnClose(GameObject button = null)
        {
            
        }

        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(_container).onClick -= OnContainerClick;
            if(_selectData!=null)
            {
                // The period is marked seen whenever the panel is disabled with data, whether or
                // not the dialog ran.
                HotfixPlayerPrefsUtil.SetHeroLegendDialog(_selectData.TimeId);
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_container).onClick += OnContainerClick;
        } 

        private void OnContainerClick(GameObject go)
        {
            float offest = Time.time - _time;
            // Clicks in the first 5 seconds are ignored. For example, a click at 3 seconds does
            // nothing.
            if (offest > 5)
            {
                if (_animator != null)
                {
                    AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                    if (offest > stateInfo.length)
                    {
                       UIManager.HideModule(HotfixUIModuleName.HeroLegendOpenPanel,true);
                        ShowDialog();
                    }
                }
                else
                {
                    UIManager.HideModule(HotfixUIModuleName.HeroLegendOpenPanel,true);
                    ShowDialog();
                }
            }
        }

        private void ShowDialog()
        {
            if(_selectData!=null)
            {
                if(_selectData.curDiffcut==1&&_selectData.LevelDatas.Count==0)//新手引导，没有任何进度，也没有进入过的进度
                {
                    // The seen flag is set before the dialog starts. Only the first story entry's
                    // dialog is played.
                    HotfixPlayerPrefsUtil.SetHeroLegendDialog(_selectData.TimeId);
                    HotDialogManager.StartDialogCantSkip(_selectData.storyDef.storys[0].diaLogId);
                }
            }
        }

        public override void Start()
        {
        }
    }
}
