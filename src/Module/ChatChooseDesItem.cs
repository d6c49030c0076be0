/*
 * One selectable row of the chooser. Init shows the entry's description, sizes the row widget to
 * the label height plus 35 and clears the selection, while Select toggles the ToggleButton.
 * GetLength returns the label height plus 40, which the container uses as the step between rows.
 * For example, a label 40 high gives a row 75 high placed 80 apart from the next.
 */
using Dalnoro.Hotfix;
using Qingame.XLua;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module {
    public class ChatChooseDesItem : IGameHotFixItemInterface {
        
        UILabel _desLabel;
        ToggleButton _toggleButton;
        UIWidget _widget;

        public ChooseItemDesData info;

        public override void Awake() {
            _widget = base.transform.GetComponent<UIWidget>();
            _desLabel = base.transform.Find( "DesLabel" ).GetComponent<UILabel>();
            _toggleButton = base.transform.GetComponent<ToggleButton>();
        } 

        public void Init( ChooseItemDesData info ) {
            this.info = info;
            _desLabel.text = info.des;
            _widget.height = _desLabel.height + 35;
            _toggleButton.selected = false;
        }

        public void Select( bool flag ) {
            _toggleButton.selected = flag;
        }

        public int GetLength() {
            return _desLabel.height + 40;
        }

        public override void OnDestory() { }
        public override void OnDisable() { }
        public override void OnEnable() { }
        public override void Start() { }
    }
}
