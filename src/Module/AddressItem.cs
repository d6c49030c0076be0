/*
 * One row of an address list: it shows an AddressInfo's address, recipient name and number, shows
 * a selection state, and on a click of its modify button asks for confirmation before calling back
 * with the address id. The owning list supplies onModifyBack and calls Init and Select, while the
 * modify click handler is attached only while the row is enabled.
 */
using System;
using UnityEngine;

using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.App.Address;


namespace Dalnoro.Module
{
    public class AddressItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Must be assigned before a confirmed modify click, because the confirm callback invokes
        /// it directly with the row's id.
        /// </summary>
        public Action<uint> onModifyBack;
        private UILabel _addressLabel;
        private ToggleButton _selectButton;
        private UILabel _numberLabel;
        private UILabel _nameLabel;
        private GameObject _modifyButton;
        /// <summary>
        /// Null marks a row that the list has hidden and may reuse; a modify click on such a row
        /// does nothing.
        /// </summary>
        public AddressInfo addressInfo;
        
        public override void Awake()
        {            
            // Child names must match the prefab: Find returns null for a missing child and the
            // GetComponent call then throws.
            _addressLabel = transform.Find("AddressLabel").GetComponent<UILabel>();
            _selectButton = transform.Find("SelectButton").GetComponent<ToggleButton>();
            _numberLabel = transform.Find("NumberLabel").GetComponent<UILabel>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _modifyButton = transform.Find("ModifyButton").gameObject;
        }

        public void Init(AddressInfo info)
        {
            addressInfo = info;
            _addressLabel.text = addressInfo.address;
            _nameLabel.text = addressInfo.name;
            _numberLabel.text = addressInfo.number;
        }

        public void Select(bool flag)
        {
            // Only sets the toggle's visual state; the owning list decides which row counts as
            // selected.
            _selectButton.selected = flag;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_modifyButton).onClick -= OnModifyClick;
        }

        public override void OnEnable()
        {
            // Paired with the removal in OnDisable so that repeated enable and disable cycles keep
            // one handler.
            UIEventListener.Get(_modifyButton).onClick += OnModifyClick;
        }

        private void OnModifyClick(GameObject go)
        {
            if (addressInfo != null)
            {
                // The id is read when the user confirms, not at click time, so it reflects
                // whatever info the row holds then.
                UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("当您修改该地址后,之前记录在该地址且尚未发货的物品也会同步修改,是否修改?"), p => onModifyBack(addressInfo.id));
            }
        }

        public override void Start()
        {
        }
    }



}
