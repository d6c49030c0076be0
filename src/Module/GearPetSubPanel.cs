/*
 * Shows the formation slots ("pits") of the gear pet screen and turns clicks and drags on them
 * into changes. Awake builds one PetNewPositionItem per child of PitContainer, and LoadFightData
 * copies GearManager.tempPetInfo into them by index. Dropping between two slots, when the second
 * holds a unit, raises OnDragReplacing so the owner can update the stored list, then swaps the two
 * slots' pets. Clicking a filled slot raises OnDragModelOut. The dragged and hovered slots are
 * kept in static fields, so every instance of this class shares them.
 */
using System.Collections.Generic;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using UnityEngine;
using System;
using Dalnoro.App;
using Dalnoro.App.Chat;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.Enums;
using Dalnoro.App.Gear;

namespace Dalnoro.Module
{
    public class GearPetSubPanel : IGameHotFixItemInterface
    {
        /// <summary>
        /// Raised with (source, target) slot items before their pets are swapped;
        /// DispatchDragReplacing ignores the returned int.
        /// </summary>
        public Func<object, object, int> OnDragReplacing;
        public Action<PetNewPositionItem> OnDragModelOut;

        private GameObject _pitContainer;
        public List<PetNewPositionItem> pits = new List<PetNewPositionItem>();
        /// <summary>
        /// Static: drag state is shared across all GearPetSubPanel instances and reset by
        /// ClearDrag.
        /// </summary>
        private static PetNewPositionItem _currentDragItem;
        private static PetNewPositionItem _currentOverItem;
        public int page;

        public override void Awake() {
            _pitContainer = gameObject.transform.Find("PitContainer").gameObject;
            // Children are looked up by the name Item plus the loop index. Every index from 0 to
            // childCount-1 needs such a child, and the order in pits follows those names rather
            // than sibling order.
            for (int i = 0; i < _pitContainer.transform.childCount; i++)
            {
                var item = _pitContainer.transform.Find("Item" + i).AddComponent<HotfixItem>().InitAwake();
                item.InitWithHotfixName(nameof(PetNewPositionItem));
                var p = item.panel as PetNewPositionItem;
                p.index = 21;
                pits.Add(p);
            }
        }

        public void Init()
        {
            LoadFightData();
        }

        public override void OnEnable() {
            for (int i = 0; i < pits.Count; i++)
            {
                UIEventListener.Get(pits[i].gameObject).onClick += OnItemClick;
                UIEventListener.Get(pits[i].gameObject).onDrag += OnItemDrag;
                UIEventListener.Get(pits[i].gameObject).onDrop += OnItemDrop;
                UIEventListener.Get(pits[i].gameObject).onDragStart += OnItemDragStart;
                UIEventListener.Get(pits[i].gameObject).onDragEnd += OnItemDragEnd;
                UIEventListener.Get(pits[i].gameObject).onDragOut += OnItemDragOut;
                UIEventListener.Get(pits[i].gameObject).onDragOver += OnItemDragOver;
            }
        }

        public override void OnDisable()
        {
            for (int i = 0; i < pits.Count; i++)
            {
                UIEventListener.Get(pits[i].gameObject).onClick -= OnItemClick;
                UIEventListener.Get(pits[i].gameObject).onDrag -= OnItemDrag;
                UIEventListener.Get(pits[i].gameObject).onDrop -= OnItemDrop;
                UIEventListener.Get(pits[i].gameObject).onDragStart -= OnItemDragStart;
                UIEventListener.Get(pits[i].gameObject).onDragEnd -= OnItemDragEnd;
                UIEventListener.Get(pits[i].gameObject).onDragOut -= OnItemDragOut;
                UIEventListener.Get(pits[i].gameObject).onDragOver -= OnItemDragOver;
            }

        }
        void OnItemDragEnd(GameObject go)
        {
            ClearDrag();
        }

        bool IsOut()
        {
            return false;
        }

        bool IsOutPlace(Collider collider)
        {
            return false;
        }

        /// <summary>
        /// Highlights the hovered slot only while a drag is in progress and the hovered object is
        /// not the dragged slot itself.
        /// </summary>
        void OnItemDragOver(GameObject go)
        {
            Debug.Log("OnDragOver:" + go.name + " " + _currentDragItem?.ToString());
            if (_currentDragItem != null && _currentDragItem.gameObject != go)
            {
                var item = go.GetComponent<HotfixItem>();
                if (item != null)
                {
                    _currentOverItem = item.panel as PetNewPositionItem;
                    _currentOverItem.IsSelect = true;
                }
            }
        }

        void OnItemDragOut(GameObject go)
        {
            if (_currentOverItem != null)
            {
                _currentOverItem.IsSelect = false;
                _currentOverItem = null;
            }
        }

        void OnItemDragStart(GameObject go)
        {
            // A drag that starts on an empty slot is discarded at once, so OnItemDrag and
            // ClearDrag see no dragged item.
            _currentDragItem = go.GetComponent<HotfixItem>().panel as PetNewPositionItem;
            if (!_currentDragItem.HasUnit())
            {
                _currentDragItem = null;
                return;
            }
            CheckAllItemStatus();
        }

        void CheckAllItemStatus()
        {
        }

        void OnItemDrop(GameObject go, GameObject obj)
        {
            PetNewPositionItem itemSource = null;
            PetNewPositionItem itemTarget = null;
            var si = go.GetComponent<HotfixItem>();
            if (si != null)
            {
                itemSource = si.panel as PetNewPositionItem;
            }
            var oi = obj.GetComponent<HotfixItem>();
            if (oi != null)
            {
                itemTarget = oi.panel as PetNewPositionItem;
            }

            // A swap needs both objects to resolve to slots and the second one (obj) to hold a
            // unit; otherwise only the drag state is reset. The owner is notified first, while
            // each slot still holds its original pet, and then both models are snapped back to
            // their slot origin.
            if (itemTarget != null && itemSource != null && itemTarget.HasUnit())
            {
                DispatchDragReplacing(itemSource, itemTarget);
                PetNewInfo targetPet = itemTarget.petInfo;
                itemTarget.Init(itemSource.petInfo);
                itemSource.Init(targetPet);
                itemTarget.GetModel().transform.localPosition = Vector3.zero;
                itemSource.GetModel().transform.localPosition = Vector3.zero;
            }
            ClearDrag();
        }

        void OnItemDrag(GameObject go, Vector2 delta)
        {
            if(_currentDragItem != null && _currentDragItem.HasUnit())
            {
                // Moves the dragged model with the pointer by this event's drag delta.
                _currentDragItem.GetModel().transform.localPosition += (Vector3)delta;
                if (IsOut())
                {
                    ShowDelete(true);
                    return;
                }
                else
                {
                    ShowDelete(false);
                }
            }
        }

        public void ShowDelete(bool isShow)
        {
        }

        /// <summary>
        /// Resets everything a drag touched: it returns the dragged and hovered models to their
        /// slot origin, unhighlights the hovered slot and nulls both static references. It runs on
        /// drag end and after every drop, so either reference may already be null.
        /// </summary>
        private void ClearDrag()
        {
            if (_currentDragItem != null)
            {
                _currentDragItem.GetModel().transform.localPosition = Vector3.zero;
                if (IsOut())
                {
                    DispatchDragModelOut(_currentDragItem);
                }
                _currentDragItem = null;
            }
            if (_currentOverItem != null)
            {
                _currentOverItem.IsSelect = false;
                _currentOverItem.GetModel().transform.localPosition = Vector3.zero;
                _currentOverItem = null;
            }
            ShowDelete(false);
        }
        protected void DispatchDragReplacing(PetNewPositionItem source, PetNewPositionItem target)
        {
            if (OnDragReplacing != null)
            {
                OnDragReplacing(source, target);
            }
        }

        private void OnItemClick(GameObject go)
        {
            var p = go.GetComponent<HotfixItem>().panel as PetNewPositionItem;
            if (p != null && p.HasUnit())
            {
                DispatchDragModelOut(p);
            }
        }

        /// <summary>
        /// Indexes tempPetInfo with each slot index, so the list must have at least pits.Count
        /// entries. Filled entries are shown and empty ones cleared, with needInsertToData false so
        /// loading never writes back into tempPetInfo.
        /// </summary>
        public void LoadFightData()
        {
            List<PetNewInfo> petInfoList = GearManager.tempPetInfo;
            for (int i = 0; i < pits.Count; i++)
            {
                PetNewPositionItem item = pits[i];
                var pInfo = petInfoList[i];
                if (pInfo != null)
                {
                    SetPet(pInfo, i, true, needInsertToData: false, needShowTips: false);
                }
                else
                {
                    SetPet(null, i, false, needInsertToData: false, needShowTips: false);
                }
            }
        }

        /// <summary>
        /// isAdd chooses between placing info in the slot and clearing it. needInsertToData also
        /// writes the same change (the pet, or null) into GearManager.tempPetInfo[index]. List
        /// selections use that write to update the stored formation, while LoadFightData only
        /// redraws.
        /// </summary>
        public void SetPet(PetNewInfo info, int index, bool isAdd, bool needInsertToData, bool needShowTips = true)
        {
            if (isAdd)
            {
                InsertPet(index, info, needInsertToData, needShowTips);
            }
            else
            {
                if (needInsertToData)
                    GearManager.tempPetInfo[index] = null;
                GetItemByIndex(index).Clear();
            }
        }

        void InsertPet(int index, PetNewInfo info, bool needInsertToData, bool needShowTips = true)
        {
            info.cellIndex = 21;
            if (needInsertToData)
            {
                GearManager.tempPetInfo[index] = info;
            }
            GetItemByIndex(index).Init(info);
        }

        /// <summary>
        /// Returns pits[index] for 0 &lt;= index &lt; pits.Count and null for any other index; with
        /// 5 slots, index 3 gives pits[3] and index 5 gives null.
        /// </summary>
        public PetNewPositionItem GetItemByIndex(int index)
        {
            for (int i = 0; i < pits.Count; i++)
            {
                if (i == index)
                {
                    return pits[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Position of the item in pits, or -1 when it is not one of this panel's slots.
        /// </summary>
        public int GetIndexByItem(PetNewPositionItem item)
        {
            return pits.IndexOf(item);
        }

        protected void DispatchDragModelOut(PetNewPositionItem item)
        {
            if (OnDragModelOut != null)
            {
                OnDragModelOut(item);
            }
        }
        public override void Start() {
        }

        public override void OnDestory() {
        }
    }
}
