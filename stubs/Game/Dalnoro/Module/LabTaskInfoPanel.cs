// Stand-in for the client's LabTaskInfoPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnHeroEmptyBtnClick (src's patch replaces it whole); SetConditionInfo, SetStartBtnState (drawing: the task's
// conditions and its start button).
using Dalnoro.App.Lab;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class LabTaskInfoPanel : BasePanel
    {
        private LabItemInfo _info;
        private GameObject _selectedObj;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        // Opened with the task shown.
        public override void Init(object obj = null, bool isResume = false)
        {
            _info = obj as LabItemInfo;
            SetConditionInfo();
            SetStartBtnState();
        }

        public override void OnClose(GameObject button = null)
        {
            base.OnClose(button);
        }

        public void OnHeroEmptyBtnClick(GameObject go)
        {
        }

        private void SetConditionInfo()
        {
        }

        private void SetStartBtnState()
        {
        }
    }
}
