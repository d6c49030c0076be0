/*
 * Restarts a marquee when its widget is no longer visible. After Init, a per-frame tick checks
 * UIWidget.isVisible about every 0.25 s. Each failed check schedules a 1 s timeout, which calls
 * the panel's private OnTweenFinished by reflection. Disable and destroy remove both callbacks, so
 * Init must run again after re-enabling.
 */
namespace Dalnoro.Module
{
    public partial class MarqueePanelEx : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        /// -- Start
        public MarqueePanel panel;

        private UIWidget _uIWidget;

        private float _times;

        public override void Awake()
        {
            _uIWidget = transform.GetComponent<UIWidget>();
        }

        public void Init()
        {
            Qingame.Utils.Tick.RemoveFrameLateInvoke(FrameLateInvoke);
            Qingame.Utils.Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            if (_uIWidget != null)
            {
                // Starting at -1 delays the first check: with frames summing deltaTime, it comes
                // after about 1.25 s and then every 0.25 s.
                _times = -1f;
                Qingame.Utils.Tick.AddFrameLateInvoke(FrameLateInvoke);
            }
        }

        private void FrameLateInvoke()
        {
            _times += UnityEngine.Time.deltaTime;
            if (_times >= 0.25f)
            {
                _times = 0f;
                if (!_uIWidget.isVisible)
                {
                    Qingame.Utils.Tick.AddTimeoutInvoke(TimeoutInvoke, 1f);
                }
            }
        }

        private void TimeoutInvoke()
        {
            // The public panel field must be assigned from outside; otherwise the timeout does
            // nothing.
            if (panel != null)
            {
                ClassPrivateTool.CallPrivateMethod(panel, "OnTweenFinished");
            }
        }

        public override void OnDestory()
        {
            Qingame.Utils.Tick.RemoveFrameLateInvoke(FrameLateInvoke);
            Qingame.Utils.Tick.RemoveTimeoutInvoke(TimeoutInvoke);
        }

        public override void OnDisable()
        {
            Qingame.Utils.Tick.RemoveFrameLateInvoke(FrameLateInvoke);
            Qingame.Utils.Tick.RemoveTimeoutInvoke(TimeoutInvoke);
        }

        public override void OnEnable()
        {
            
        }

        public override void Start()
        {

        }
        /// -- End
    }
}
