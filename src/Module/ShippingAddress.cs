/*
 * Holds public references to three text inputs and a submit button object for a shipping form.
 * Every lifecycle override and OnClickSubmit has an empty body, so the class itself reads, writes
 * and subscribes to nothing. None of the fields are assigned here, so any code that uses them must
 * set them first.
 */
using UnityEngine;
using Dalnoro.App.Misc;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module {
    public class ShippingAddress : IGameHotFixPanelInterface {
        public UIInput addressee;
        public UIInput contactNumber;
        public UIInput shippingAddress;
        public GameObject submitBtn;
        public override void Init(object obj = null, bool isResume = false) {
        }

        public override void OnClose(GameObject button = null) {
        }

        public override void Awake() {
        }

        public override void OnEnable() {
        }

        public override void OnDisable() {
        }

        public override void Start() {
        }

        public override void OnDestory() {
        }

        public void OnClickSubmit() {
            
        }
    }
}
