// Stand-in for the client's GuidePanel: the guide screen GuideManager shows for a guide step; its parts are filled on Awake, Init keeps the step's parameters, and its patched methods have plain bodies.
// Left empty: OnJumpBtnClick (src's patch replaces it whole); OnDisable (Unity messages); OnTimeTick (drawing of the guide's pointer).
using Dalnoro.App.Guide;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuidePanel : BasePanel
    {
        private GuideUIParamObj _paramObj;
        private GameObject _jumpBtn;
        private Vector2 _pointPos;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _paramObj = obj as GuideUIParamObj;
        }

        public void OnDisable()
        {
        }

        public void OnJumpBtnClick(GameObject go)
        {
        }

        public void OnTimeTick()
        {
        }
    }
}
