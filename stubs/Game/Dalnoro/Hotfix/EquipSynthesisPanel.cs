// Stand-in for the client's EquipSynthesisPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnEnable, OnDisable (Unity messages), OnSynthesisClick (click handler), RefreshNum (drawing).
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    public class EquipSynthesisPanel : BasePanel
    {
        private EquipDefinition _selectDef;
        private CommonIcon _resultIcon;
        private Dalnoro.App.UI.CommonIcon _costEquipIcon;
        private UIInput _cntLabel;
        private int _haveNum;
        private UILabel _costEquipNumLabel;
        private UILabel _costItemLabel;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        // How many of the selected equipment's fusion cost the player holds.
        private void RefreshUI()
        {
            _haveNum = _selectDef != null ? Dalnoro.App.Property.EquipManager.GetEquipCount(_selectDef.fusionNeedId) : 0;
        }

        private void OnSynthesisClick(GameObject go)
        {
        }

        private void RefreshNum(int num)
        {
        }
    }
}
