// Stand-in for the client's CanSetStateAlertPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Its confirm and cancel buttons (_confirmBtn, _cancelBtn, as the default alerts') are wired on Awake.
// Left empty: GetDeathHeroList, RefreshItems, OnHeroSelect (no src job reaches them).
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class CanSetStateAlertPanel : BaseAlertPanel
    {
        private HeroPathOpponentInfo _info;
        private UIGrid _grid;
        private byte _alertType;
        private uint _alertId;
        private bool _state;
        private CommonIcon _icon;
        private HeroPathSkillTimesInfo _heroInfo;
        private GameObject _confirmBtn;
        private GameObject _cancelBtn;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_confirmBtn).onClick += OnConfirmClick;
            UIEventListener.Get(_cancelBtn).onClick += OnCancelClick;
        }

        // Opened by UIManager.ShowAlert with its AlertInfo, which the alert keeps (in BaseAlertPanel's field).
        public override void Init(object obj = null, bool isResume = false)
        {
            base.Init(obj, isResume);
            _alertInfo = obj as AlertInfo;
        }

        // The alert's cancel: its OnCancel is told (with the alert's extra data) and the alert closes.
        public void OnCancelClick(GameObject go)
        {
            AlertInfo info = _alertInfo;
            if (info != null && info.OnCancel != null)
            {
                info.OnCancel(info.extraData);
            }
            OnClose(go);
        }

        private List<HeroSelectItemInfo> GetDeathHeroList()
        {
            return default;
        }

        private void RefreshItems()
        {
        }

        private void OnHeroSelect(object arg0, List<HeroSelectItemData> arg1)
        {
        }
    }
}
