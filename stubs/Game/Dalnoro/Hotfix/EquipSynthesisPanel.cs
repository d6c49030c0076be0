// Stand-in for the client's EquipSynthesisPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnEnable, OnDisable (Unity messages), RefreshNum (drawing).
// The synthesis click sends "equip.synthesis", the stand-in's own command (src names none for it); its button is
// _synthesisBtn (the stand-in's own name, after the handler: src names none), wired on Awake.
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using Qingame.Sproto;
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
        private GameObject _synthesisBtn;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_synthesisBtn).onClick += OnSynthesisClick;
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

        // Asks the server to make the selected equipment as many times as the count field says (src's patch puts the
        // slider's count there first); the answer tells the synthesis listeners.
        private void OnSynthesisClick(GameObject go)
        {
            if (_selectDef == null)
            {
                return;
            }
            int count = _cntLabel != null ? _cntLabel.value.ToInt32() : 1;
            uint id = _selectDef.id;
            SocketConnection.SendAsync("equip.synthesis", new SpTable("Id", id, "Num", count), result => EquipManager.DispatchEquipSynthesis(id, count));
        }

        private void RefreshNum(int num)
        {
        }
    }
}
