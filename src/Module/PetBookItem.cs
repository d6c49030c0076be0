/*
 * One pet cell in an illustrated-book group. It shows the pet icon grayed out until the pet is
 * active, a marker when the pet has a next form, and a red point while an active pet's award can
 * still be claimed. Clicking the icon opens PetDetailPanel for a copy of the pet, and the red
 * point refreshes when an award event names this pet's id.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Utils;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.Award;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
    class PetBookItem : IGameHotFixItemInterface
    {
        private CommonIcon _icon;
        private GameObject _rightGo;
        private NewPetDefinition _def;
        private GameObject _redPoint;

        public override void Awake()
        {
            _rightGo = transform.Find("Back").gameObject;
            _redPoint = transform.Find("Red").gameObject;
        }

        public void Init(NewPetDefinition def)
        {
            if (def == null)
            {
                return;
            }

            // The icon component is created on the first Init and reused by later calls.
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon"));
                _icon.isTrigger = true;
            }
            // Removing before adding keeps a single click subscription when Init runs again on a
            // reused cell.
            UIEventListener.Get(_icon).onClick -= OnIconClick;
            UIEventListener.Get(_icon).onClick += OnIconClick;

            _def = def;
            _icon.Init((byte)5, _def.id);
            _icon.isSelect = false;
            // The Back object marks pets whose definition has a next id; zero means there is none.
            _rightGo.SetActive(_def.nextId != 0);
            _icon.numLabel = "";
            _icon.nameLabel = "";
            RefreshRedPoint();
        }

        private void RefreshRedPoint()
        {
            var isActive = PetNewManager.IsPetActive(_def.id);
            // The red point shows only when the pet is active and its award is not at its client
            // limit, so an inactive pet never shows it.
            var exChange = isActive && !AwardManager.IsToLimitClient(_def.awardId);

            _icon.SetGray(!isActive);
            _redPoint.SetActive(exChange);
        }
        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            if (_icon != null)
            {
                UIEventListener.Get(_icon).onClick -= OnIconClick;
            }
            HotfixEventUtil.RemoveEventListener("NewPetAwardEvent", NewPetAwardEvent);
        }


        public override void OnEnable()
        {
            if (_icon != null)
            {
                UIEventListener.Get(_icon).onClick += OnIconClick;
            }
            HotfixEventUtil.AddEventListener("NewPetAwardEvent", NewPetAwardEvent);
        }

        private void NewPetAwardEvent(object o)
        {
            if (_def == null)
            {
                return;
            }
            if (o == null)
            {
                return;
            }
            // The event payload is a pet id as a uint; events for other pets or with other payload
            // types are ignored.
            if (o is uint && (uint)o == _def.id)
            {
                RefreshRedPoint();
            }
        }

        private void OnIconClick(GameObject go)
        {
            if (_def == null)
            {
                return;
            }
            // The detail panel receives a PetNewInfo cloned from this pet's id rather than a
            // shared instance.
            UIManager.ShowModule(typeof(PetDetailPanel).Name, PetNewInfo.Clone(_def.id));
        }

        public override void Start()
        {
        }


    }
}
