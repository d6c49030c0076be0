/*
 * Shows one cost slot for a pet-consumption requirement described by a CostPetDefintion. The slot
 * collects up to CostNum pet uids. The first uid decides the icon, and the number label shows the
 * count as "collected/required". Clicking the slot dispatches "NewPetCostItemEvent" with the
 * slot's index, so outside code can react and call AddInfo, RemoveInfo, SetSelectBox or
 * RefreshClickBtn. Init must run before AddInfo or RefreshUI, because both read _def.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.Utils;
using Dalnoro.Defined;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class CostPetNewShowItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// The requirement this slot shows. It stays null until Init receives a non-null
        /// definition.
        /// </summary>
        CostPetDefintion _def;

        CommonIcon _icon;
        GameObject _clickSprite;
        GameObject _selectSprite;
        UILabel _qualityLabel;
        UISprite _rartify;

        /// <summary>
        /// Pet uids in the order they were added. Only element 0 drives the icon.
        /// </summary>
        List<uint> _list;
        GameObject _addSprite;
        /// <summary>
        /// The slot position. It is sent with the click event and must match for RemoveInfo to act.
        /// </summary>
        int _index;
        override public void Awake()
        {
            _icon = App.Loader.AssetManager.AddUIComponent<CommonIcon>(gameObject.transform.Find("ItemIcon"));
            _clickSprite = gameObject.transform.Find("ClickSprite").gameObject;
            _selectSprite = gameObject.transform.Find("SelectSprite").gameObject;

            _qualityLabel = gameObject.transform.Find("QualityLabel").GetComponent<UILabel>();
            _qualityLabel.gameObject.SetActive(false);
            _list = new List<uint>(); 
            _rartify = gameObject.transform.Find("Rarity")?.GetComponent<UISprite>();
            _addSprite = gameObject.transform.Find("Bg/ClickSprite (1)").gameObject;
        }


        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Pairs with the subscription in OnEnable, so the handler is attached at most once
            // while the object is active.
            UIEventListener.Get(gameObject).onClick -= OnItemClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnItemClick;
        }

        void OnItemClick(GameObject go)
        {
            HotfixEventUtil.DispatchEvent("NewPetCostItemEvent", _index);
        }

        public void SetSelectBox(bool isshow)
        {
            _selectSprite.SetActive(isshow);
        }

        public override void Start()
        {
        }

        public void Init(CostPetDefintion def,int index)
        {
            // A null definition returns early and leaves the previous index, definition and list
            // untouched.
            if (def == null)
            {
                return;
            }
            _index = index;
            _def = def;
            // Clearing stops uids chosen for an earlier requirement from counting toward the new
            // one.
            _list.Clear();
            RefreshUI();
        }

        public void RefreshClickBtn(bool isShow)
        {
            _clickSprite.gameObject.SetActive(isShow);
        }

        public void AddInfo(uint id)
        {
            // The list is capped at CostNum. For example, with CostNum 2 a third AddInfo returns
            // before RefreshUI and changes nothing. Repeated ids are not filtered.
            if (_list.Count < _def.CostNum)
            {
                _list.Add(id);
            }
            else
            {
                return;
            }
            RefreshUI();
        }

        void RefreshUI()
        {
            if (_list != null && _list.Count > 0)
            {
                _icon.gameObject.SetActive(true);
                // When the uid no longer resolves to a pet, the icon stays active but keeps its
                // previous content.
                PetNewInfo info = PetNewManager.GetPetInfoByUid(_list[0]);
                if (info != null)
                    HotCommonIcon.Init(_icon, info, false);
            }
            else
            {
                _icon.Clear();
            }
            // For example, 1 collected of 3 required shows "1/3".
            _icon.numLabel = _list.Count.ToString() + "/" + _def.CostNum.ToString();
            // The add hint hides only when the count equals CostNum exactly.
            _addSprite.SetActive(_list.Count != _def.CostNum);
            HotNewPetQualityEnum.SetQualitySprite(_rartify, (byte)_def.petQuality, true);
        }

        public void RemoveInfo(uint id,int index)
        {
            // The index check ensures that a removal meant for another slot does nothing here.
            // List.Remove drops only the first matching uid.
            if (_list != null && _list.Contains(id) && index == _index)
            {
                _list.Remove(id);
                RefreshUI();
            }
        }
    }
}
