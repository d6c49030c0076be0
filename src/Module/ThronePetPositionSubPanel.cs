/*
 * Drives a row of pet slots on a formation screen. Awake wraps each PitContainer child as a
 * PetNewPositionItem. Init stores the formation setting and fills the slots from its data, and
 * SetPet and InsertPet keep the slot display and the FightSettingInfo pet lists in step. Dragging
 * a filled slot moves its model with the pointer and highlights the slot under it; dropping onto
 * another slot swaps their pet info and raises OnDragReplacing, while clicking a filled slot
 * raises OnDragModelOut. Drag state lives in static fields, so every instance of this panel shares
 * it.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.Hotfix;
using static Dalnoro.Module.PetPositionCtrl;

namespace Dalnoro.Module
{
    public class ThronePetPositionSubPanel : IGameHotFixItemInterface
    {
        /// <summary>
        /// Slots in child order; a slot's list position is the index used by SetPet and
        /// GetItemByIndex, and LoadFightData pairs slot i with dataSource[i].
        /// </summary>
        public List<PetNewPositionItem> pits = new List<PetNewPositionItem>();
        /// <summary>
        /// Raised on a swap with the drop-target slot first and the dragged slot second; the
        /// returned int is ignored.
        /// </summary>
        public Func<object, object, int> OnDragReplacing;
        /// <summary>
        /// Raised with the slot when a filled slot is clicked.
        /// </summary>
        public Action<PetNewPositionItem> OnDragModelOut;

        private FormationsSettingOpenParm _setting;
        /// <summary>
        /// Slot whose model is being dragged; null when no drag is active or the drag began on an
        /// empty slot. Static, so all instances share it.
        /// </summary>
        private static PetNewPositionItem _currentDragItem;
        /// <summary>
        /// Slot currently highlighted as the drop target; cleared on drag out and in ClearDrag.
        /// </summary>
        private static PetNewPositionItem _currentOverItem;
        private GameObject _pitContainer;
        public int page;

        public override void Awake()
        {
            _pitContainer = gameObject.transform.Find("PitContainer").gameObject;
            int childCount = _pitContainer.transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                // Children are looked up by the names Item0, Item1 and so on up to the child
                // count, so every child must follow that naming. Each one gets a HotfixItem
                // hosting a PetNewPositionItem.
                var hotfixItem = _pitContainer.transform.Find("Item" + i).AddComponent<HotfixItem>().InitAwake();
                hotfixItem.InitWithHotfixName(typeof(PetNewPositionItem).Name);
                PetNewPositionItem item = hotfixItem.panel as PetNewPositionItem;
                // Every slot gets the same index value, 21, which is also the cell index InsertPet
                // writes.
                item.index = 21;
                pits.Add(item);
            }
        }

        /// <summary>
        /// Must run after Awake, because LoadFightData walks pits and reads the dataSource of the
        /// setting stored here.
        /// </summary>
        public void Init(FormationsSettingOpenParm setting)
        {
            _setting = setting;
            this.LoadFightData();
        }

        public override void OnEnable()
        {
            // Handlers added here are removed with the same delegates in OnDisable, so repeated
            // enable and disable cycles do not stack subscriptions.
            for (int i = 0; i < pits.Count; ++i)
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
            for (int i = 0; i < pits.Count; ++i)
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

        private void OnItemDragEnd(GameObject go)
        {
            ClearDrag();
        }

        private bool IsOut()
        {
            return false;
        }

        private void OnItemDragOver(GameObject go)
        {
            // Hovering is ignored when no valid drag is active and when the pointer is over the
            // dragged slot itself.
            if (_currentDragItem != null && _currentDragItem.gameObject != go)
            {
                HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
                if (hotfixItem != null)
                {
                    _currentOverItem = hotfixItem.panel as PetNewPositionItem;
                    _currentOverItem.IsSelect = true;
                }
            }
        }

        private void OnItemDragOut(GameObject go)
        {
            if (_currentOverItem != null)
            {
                _currentOverItem.IsSelect = false;
                _currentOverItem = null;
            }
        }

        /// <summary>
        /// A drag that starts on an empty slot records nothing, so the drag and hover handlers skip
        /// it.
        /// </summary>
        private void OnItemDragStart(GameObject go)
        {
           var hotfixItem = go.GetComponent<HotfixItem>();
            _currentDragItem = hotfixItem.panel as PetNewPositionItem;
            if (!_currentDragItem.HasUnit())
            {
                _currentDragItem = null;
                return;
            }
        }

        private void OnItemDrop(GameObject go, GameObject obj)
        {
            // In NGUI's onDrop, go is the slot receiving the drop and obj is the dragged object.
            PetNewPositionItem pet = null;
            PetNewPositionItem dragPet = null;

            var hotfixItem = go.GetComponent<HotfixItem>();
            if (hotfixItem != null)
            {
                pet = hotfixItem.panel as PetNewPositionItem;
            }

            var dragHotfixItem = obj.GetComponent<HotfixItem>();
            if (dragHotfixItem != null)
            {
                dragPet = dragHotfixItem.panel as PetNewPositionItem;
            }

            // Only a pet dropped between two slots swaps; dropping onto anything without a HotfixItem
            // leaves both unchanged.
            if (dragPet != null && pet != null && dragPet.HasUnit())
            {
                // Listeners are told before the swap, while each slot still holds its original
                // pet.
                DispatchDragReplacing(pet, dragPet);
                // 交换数据
                var hold = dragPet.petInfo;
                // Each slot is re-initialised with the other's info, so the order of pits stays
                // fixed and only the contents move.
                dragPet.Init(pet.petInfo);
                pet.Init(hold);

                // Both models are snapped back to the slot centre, which undoes the offset
                // OnItemDrag built up.
                dragPet.GetModel().transform.localPosition = Vector3.zero;
                pet.GetModel().transform.localPosition = Vector3.zero;
            }

            // Runs even when no swap happened, so the dragged model and the highlight are reset
            // either way.
            ClearDrag();
        }

        private void OnItemDrag(GameObject go, Vector2 delta)
        {
            if (_currentDragItem != null && _currentDragItem.HasUnit())
            {
                // Offsets accumulate over drag events, so the model follows the pointer relative
                // to where the drag began.
                _currentDragItem.GetModel().transform.localPosition += (Vector3)delta;
            }
        }

        /// <summary>
        /// Called both on drag end and after a drop. A second call finds both fields null and does
        /// nothing, because each field is nulled after it is reset.
        /// </summary>
        private void ClearDrag()
        {
            if (_currentDragItem != null)
            {
                _currentDragItem.GetModel().transform.localPosition = Vector3.zero;
                if (IsOut())
                {
                    this.DispatchDragModelOut(_currentDragItem);
                }

                _currentDragItem = null;
            }
            if (_currentOverItem != null)
            {
                _currentOverItem.IsSelect = false;
                _currentOverItem.GetModel().transform.localPosition = Vector3.zero;
                _currentOverItem = null;
            }
        }

        protected void DispatchDragReplacing(PetNewPositionItem source, PetNewPositionItem target)
        {
            if (this.OnDragReplacing != null)
            {
                this.OnDragReplacing(source, target);
            }
        }

        private void OnItemClick(GameObject go)
        {
            var hotfixItem = go.GetComponent<HotfixItem>();
            PetNewPositionItem item = hotfixItem.panel as PetNewPositionItem;
            // Clicks on empty slots are ignored.
            if (item != null && item.HasUnit())
            {
                this.DispatchDragModelOut(item);
            }
        }

        public void LoadFightData()
        {
            // Slot i takes the first pet of dataSource[i]. A slot past the end of dataSource, or
            // with an empty pet list, uid 0 or a lookup that gives null, is shown empty.
            // needInsertToData is false, so loading never rewrites dataSource.
            List<FightSettingInfo> dataSource = _setting.dataSource;
            int count = pits.Count;

            for (int i = 0; i < count; i++)
            {
                PetNewPositionItem item = pits[i];
                PetNewInfo info = null;
                if (i < dataSource.Count)
                {
                    var fpies = dataSource[i].petList;
                    if (fpies.Count > 0)
                    {
                        uint uid = fpies[0].uid;
                        if (uid != 0)
                        {
                            info = PetNewManager.GetPetInfoByUid(uid);
                        }
                    }
                }

                if (info != null)
                {
                    this.SetPet(info, i, true, false, false);
                }
                else
                {
                    this.SetPet(null, i, false, false, false);
                }
            }
        }

        /// <summary>
        /// isAdd chooses between placing info in slot index and emptying that slot;
        /// needInsertToData decides whether the matching dataSource entry is updated as well.
        /// </summary>
        public void SetPet(PetNewInfo info, int index, bool isAdd, bool needInsertToData, bool needShowTips = true)
        {
            if (isAdd)
            {
                InsertPet(index, info, needInsertToData, needShowTips);
            }
            else
            {
                // Clearing touches dataSource only when asked and when index lies inside it; the
                // slot display is cleared either way.
                if (needInsertToData)
                {
                    List<FightSettingInfo> dataSource = _setting.dataSource;
                    if (index < dataSource.Count)
                    {
                        var fpies = dataSource[index].petList;
                        if (fpies.Count > 0)
                        {
                            fpies.Clear();
                        }
                    }
                }
                
                PetNewPositionItem positionFood = GetItemByIndex(index);
                positionFood.Clear();
            }
        }

        private void InsertPet(int index, PetNewInfo info, bool needInsertToData, bool needShowTips = true)
        {
            // info must be non-null; its cell index is set to 21 whether or not dataSource is
            // updated.
            info.cellIndex = 21;

            if (needInsertToData)
            {
                List<FightSettingInfo> dataSource = _setting.dataSource;
                if (index < dataSource.Count)
                {
                    // The slot's pet list is replaced by a single entry, so in the data a slot
                    // holds at most one pet.
                    var fpies = dataSource[index].petList;
                    fpies.Clear();
                    FightPositionInfo fpi = new FightPositionInfo();
                    fpi.uid = info.uid;
                    fpi.unitId = info.petId;
                    fpi.cellIndex = 21;
                    fpies.Add(fpi);
                }
            }
            PetNewPositionItem item = GetItemByIndex(index);
            item.Init(info);
        }

        /// <summary>
        /// Returns pits[index] when 0 &lt;= index &lt; Count and null otherwise, for example for
        /// index -1, or for 5 when there are five slots.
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

        public int GetIndexByItem(PetNewPositionItem item)
        {
            // Gives -1 when item is not one of the slots.
            return pits.IndexOf(item);
        }

        protected void DispatchDragModelOut(PetNewPositionItem item)
        {
            if (this.OnDragModelOut != null)
            {
                this.OnDragModelOut(item);
            }
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }
    }
}
