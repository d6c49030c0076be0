// Stand-in for the client's GuidePanel: the guide screen GuideManager shows for a guide step; its parts are filled on Awake, Init keeps the step's parameters, and its patched methods have plain bodies.
// Its skip button (_jumpBtn) is hidden when a step begins and reaches OnJumpBtnClick; while shown the screen ticks each second
// (OnTimeTick) and shows the skip button once FuncSpecialDefined's guideJumpTime seconds have passed since the step began.
// Left empty: OnJumpBtnClick (src's patch replaces it whole); the drawing of the guide's pointer.
using Dalnoro.App.Guide;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Qingame.Utils;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuidePanel : BasePanel
    {
        private GuideUIParamObj _paramObj;
        private GameObject _jumpBtn;
        private Vector2 _pointPos;
        private float _startTime;

        public void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_jumpBtn).onClick += OnJumpBtnClick;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _paramObj = obj as GuideUIParamObj;
            _startTime = Time.realtimeSinceStartup;
            _jumpBtn.SetActive(false);
            Tick.AddSecondsInvoke(OnTimeTick);
        }

        public void OnDisable()
        {
            Tick.RemoveSecondsInvoke(OnTimeTick);
        }

        public void OnJumpBtnClick(GameObject go)
        {
        }

        public void OnTimeTick()
        {
            if (Time.realtimeSinceStartup - _startTime >= FuncSpecialDefined.GetInstance().guideJumpTime)
            {
                _jumpBtn.SetActive(true);
            }
        }
    }
}
