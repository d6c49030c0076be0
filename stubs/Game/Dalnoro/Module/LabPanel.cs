// Stand-in for the client's LabPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Opened, it shows the lab's tasks in its list; its ticket buttons use the common and high tickets.
// The ticket buttons' names (_commonTicketUseBtn, _highTicketUseBtnBtn) are the stand-in's own; src names none.
// Left empty: OnCommonTicketUseBtnClick, OnHighTicketUseBtnBtnClick, OnRefreshEvent, SetLabListInfo (src's patch replaces them whole).
using Dalnoro.App.Lab;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class LabPanel : BasePanel
    {
        private UILabel _refreshPriceLabel;
        private LabPanelList _labPanelList;
        private GameObject _commonTicketUseBtn;
        private GameObject _highTicketUseBtnBtn;

        public void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_commonTicketUseBtn).onClick += OnCommonTicketUseBtnClick;
            UIEventListener.Get(_highTicketUseBtnBtn).onClick += OnHighTicketUseBtnBtnClick;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _labPanelList.Init(LabManager.labListInfo);
        }

        // A task that changes, and the tasks refreshed, show in the list.
        private void OnEnable()
        {
            LabManager.OnSpeedEvent += SetLabListInfo;
            LabManager.OnRefreshEvent += OnRefreshEvent;
        }

        private void OnDisable()
        {
            LabManager.OnSpeedEvent -= SetLabListInfo;
            LabManager.OnRefreshEvent -= OnRefreshEvent;
        }

        public void OnCommonTicketUseBtnClick(GameObject go)
        {
        }

        public void OnHighTicketUseBtnBtnClick(GameObject go)
        {
        }

        public void OnRefreshEvent()
        {
        }

        public void SetLabListInfo(uint uid, LabItemInfo obj)
        {
        }
    }
}
