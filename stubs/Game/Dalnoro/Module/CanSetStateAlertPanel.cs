// Stand-in for the client's CanSetStateAlertPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Its confirm and cancel buttons are BaseAlertPanel's; its cancel goes through OnCancelClick.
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

        protected override void OnCancelButton(GameObject go)
        {
            OnCancelClick(go);
        }

        // The alert's cancel, which src patches: BaseAlertPanel's.
        public void OnCancelClick(GameObject go)
        {
            Answer(go, false);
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
