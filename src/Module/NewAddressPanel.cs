/*
 * Form for adding or editing an address. Init with null clears the three inputs for a new entry,
 * and Init with an AddressInfo fills them for an edit. OK checks recipient, phone and address in
 * that order and shows a tip for the first empty one, then calls AddressManager.ReqSaveAddress.
 * The form hides itself when AddressManager raises OnAddressSaveBack rather than on the click, so
 * it stays open until the save is reported. Close hides it without saving, and all handlers are
 * attached only while the form is active.
 */
using UnityEngine;

using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.App.Address;


namespace Dalnoro.Module
{
    public class NewAddressPanel : IGameHotFixItemInterface
    {
        private UIInput _addressInput;
        private UIInput _nameInput;
        private UIInput _numberInput;
        private GameObject _okButton;
        private GameObject _closeButton;
        /// <summary>
        /// Address being edited; null means the form is creating a new address.
        /// </summary>
        private AddressInfo _info;
        
        public override void Awake()
        {            
            _addressInput = transform.Find("AddressInput").GetComponent<UIInput>();
            _nameInput = transform.Find("NameInput").GetComponent<UIInput>();
            _numberInput = transform.Find("NumberInput").GetComponent<UIInput>();

            _okButton = transform.Find("OkButton").gameObject;
            _closeButton = transform.Find("CloseButton").gameObject;
        }

        public void Init(AddressInfo addressInfo)
        {
             _info = addressInfo;
            if(_info!=null)
            {
                _addressInput.value = _info.address;
                _nameInput.value = _info.name;
                _numberInput.value = _info.number;
            }
            else
            {
                _addressInput.value = string.Empty;
                _nameInput.value = string.Empty;
                _numberInput.value = string.Empty;
            }
        }
        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_okButton).onClick -= OnOkClick;
            UIEventListener.Get(_closeButton).onClick -= OnCloseClick;
            AddressManager.OnAddressSaveBack -= OnAddressSaveBack;
        }

        /// <summary>
        /// Any save event hides the form, whatever id it reports; the owning AddressPanel handles
        /// the same event to refresh its rows.
        /// </summary>
        private void OnAddressSaveBack(uint obj)
        {
            gameObject.SetActive(false);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_okButton).onClick += OnOkClick;
            UIEventListener.Get(_closeButton).onClick += OnCloseClick;
            AddressManager.OnAddressSaveBack += OnAddressSaveBack;
        }

        private void OnCloseClick(GameObject go)
        {
            gameObject.SetActive(false);
        }
        private void OnOkClick(GameObject go)
        {                    
            // Only the first empty field is reported on each click.
            if (string.IsNullOrEmpty(_nameInput.value))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("收件人不能为空"));
                return;
            }
            else if(string.IsNullOrEmpty(_numberInput.value))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("联系电话不能为空"));
                return;
            }
            else if (string.IsNullOrEmpty(_addressInput.value))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("收件地址不能为空"));
                return;
            }
            if (_info == null)
            {
                // A new address is sent with id 0, while an edit passes its existing id.
                AddressManager.ReqSaveAddress(0, _nameInput.value, _numberInput.value, _addressInput.value);
            }
            else
            {
                // An edit with all three values unchanged sends no request and shows a tip
                // instead.
                if (_info.name == _nameInput.value && _info.number == _numberInput.value && _info.address == _addressInput.value)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("您未修改任何信息"));
                    return;
                }
                AddressManager.ReqSaveAddress(_info.id, _nameInput.value, _numberInput.value, _addressInput.value);
            }
        }

        public override void Start()
        {
        }
    }
}
