// Stand-in for the client's LabPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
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

        public void Awake()
        {
            ViewParts.Fill(this);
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
