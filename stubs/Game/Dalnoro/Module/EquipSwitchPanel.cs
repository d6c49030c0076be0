// Stand-in for the client's EquipSwitchPanel: a UI panel; its parts are filled on Awake, Init keeps the hero and equipment it is opened with,
// and its patched methods have plain bodies.
// Left empty: OnDisable, OnEnable (Unity messages), OnWearClick (click handler), RefreshPutGroup, ShowWearingEquip (drawing; their patches set what shows).
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class EquipSwitchPanel : BasePanel
    {
        private UIGrid _buttonGrid;
        private GameObject _putButton;
        private Dalnoro.App.Property.HeroInfo _heroInfo;
        private Dalnoro.App.Property.EquipInfo _otherEquipInfo;
        private Dalnoro.Module.EquipSwitchInfoGroup _wearEquipInfoGroup;
        private UIGrid _grid;
        private Dalnoro.App.Property.EquipInfo _equipInfo;
        private Dalnoro.Module.EquipSwitchInfoGroup _otherEquipInfoGroup;
        private GameObject _upButton;
        private GameObject _wearBtn;
        private UILabel _wearLabel;
        // The module to close together with this panel; none unless the opener names one.
        private string _uiName;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        // Opened with { the equipment compared (or null), the hero, the panel's own equipment }: shows the worn piece and what can be put on.
        public override void Init(object obj = null, bool isResume = false)
        {
            object[] args = obj as object[];
            if (args != null && args.Length > 2)
            {
                _otherEquipInfo = args[0] as EquipInfo;
                _heroInfo = args[1] as HeroInfo;
                _equipInfo = args[2] as EquipInfo;
            }
            ShowWearingEquip();
            RefreshPutGroup();
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnWearClick(GameObject go)
        {
        }

        public void RefreshPutGroup()
        {
        }

        public void ShowWearingEquip()
        {
        }
    }
}
