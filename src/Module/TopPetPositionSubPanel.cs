/*
 * Manages the row of formation pits. Awake builds one PetNewPositionItem for each child of
 * PitContainer. LoadFightData shows the pets from topArenaHandler.tempPetInfo, with slots offset
 * by 3 when IsSetPetDefence is set. Dragging moves a filled pit's model and hovering highlights
 * the pit underneath. Dropping onto another filled pit raises OnDragReplacing, so the owner can
 * update the data, and then swaps the two pets. Clicking a filled pit raises OnDragModelOut. The
 * current drag and hover items are static, so every instance shares them.
 */
using System;
using UnityEngine;
using _Chronograph = System.Diagnostics.Stopwatch;
using Dalnoro.Hotfix;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using System.Collections.Generic;
using Dalnoro.App.Util;
using Dalnoro.Mount;
using Dalnoro.App.Guide;

namespace Dalnoro.Module{
    public class TopPetPositionSubPanel : IGameHotFixItemInterface {
        public List<PetNewPositionItem> pits = new List<PetNewPositionItem>();

        private GameObject _pitContainer;

        public int page;

        public Func<object,object,int> OnDragReplacing;
        public Action<PetNewPositionItem> OnDragModelOut;

        /// <summary>
        /// Set by OnItemDragStart and reset by ClearDrag. It is null whenever no filled pit is
        /// being dragged.
        /// </summary>
        private static PetNewPositionItem _currentDragItem;
        private static PetNewPositionItem _currentOverItem;

        public override void Awake() {
            _pitContainer = gameObject.transform.Find("PitContainer").gameObject;

            // Children are looked up by the names Item0, Item1 and so on up to childCount minus
            // one. Every child must follow that naming, and the order in pits matches the names.
            for(int i = 0; i < _pitContainer.transform.childCount; ++i) {
                HotfixItem item =
                _pitContainer.transform.Find("Item" + i).AddComponent<HotfixItem>().InitAwake();
                item.InitWithHotfixName(typeof(PetNewPositionItem).Name);
                PetNewPositionItem itemCompoent = item.panel as PetNewPositionItem;
                itemCompoent.index = 21;
                pits.Add(itemCompoent);
            }
        }

        public void Init() {
           LoadFightData();
        }

        public override void OnEnable() {
            for(int i = 0; i < pits.Count; ++i) {
                UIEventListener.Get(pits[i].gameObject).onClick += OnItemClick;

                UIEventListener.Get(pits[i].gameObject).onDrag += OnItemDrag;
                UIEventListener.Get(pits[i].gameObject).onDrop += OnItemDrop;
                UIEventListener.Get(pits[i].gameObject).onDragStart += OnItemDragStart;
                UIEventListener.Get(pits[i].gameObject).onDragEnd += OnItemDragEnd;
                UIEventListener.Get(pits[i].gameObject).onDragOut += OnItemDragOut;
                UIEventListener.Get(pits[i].gameObject).onDragOver += OnItemDragOver;
            }
        }

        public override void OnDisable() {
            for(int i = 0; i < pits.Count; ++i) {
                UIEventListener.Get(pits[i].gameObject).onClick -= OnItemClick;

                UIEventListener.Get(pits[i].gameObject).onDrag -= OnItemDrag;
                UIEventListener.Get(pits[i].gameObject).onDrop -= OnItemDrop;
                UIEventListener.Get(pits[i].gameObject).onDragStart -= OnItemDragStart;
                UIEventListener.Get(pits[i].gameObject).onDragEnd -= OnItemDragEnd;
                UIEventListener.Get(pits[i].gameObject).onDragOut -= OnItemDragOut;
                UIEventListener.Get(pits[i].gameObject).onDragOver -= OnItemDragOver;
            }
        }

        private void OnItemDragEnd(GameObject go) {
            ClearDrag();

            Debug.Log("Clear _currentDragItem:OnDragEnd");
        }
        
        private bool IsOut(){
            return false;
        }

        private bool IsOutPlace(Collider collider){
            return false;
        }

        private void OnItemDragOver(GameObject go){
            Debug.Log("OnDragOver:" + go.name + " " +_currentDragItem);

                // The dragged pit itself is never highlighted as a drop target.
                if(_currentDragItem != null && _currentDragItem.gameObject != go) {
                    var hotFixItem = go.GetComponent<HotfixItem>();
                    if(hotFixItem != null) {
                        _currentOverItem = hotFixItem.panel as PetNewPositionItem;
                        _currentOverItem.IsSelect = true;
                    }
                }
        }
        
        /// <summary>
        /// Leaving a pit removes its highlight and drops it as the hover target.
        /// </summary>
        private void OnItemDragOut(GameObject go){
            if(_currentOverItem != null) {
                _currentOverItem.IsSelect = false;
                _currentOverItem = null;
            }
        }

        private void OnItemDragStart(GameObject go) {
            _currentDragItem = go.GetComponent<HotfixItem>().panel as PetNewPositionItem;

            // Dragging an empty pit is ignored: clearing _currentDragItem makes OnItemDrag do
            // nothing for this gesture.
            if(!_currentDragItem.HasUnit()) {
                _currentDragItem = null;
                return;
            }

            CheckAllItemStatus();
        }

        private void CheckAllItemStatus() {
        }

        private void OnItemDrop(GameObject go, GameObject obj) {
            PetNewPositionItem sourceItem = null;
            PetNewPositionItem targetItem = null;
            
            HotfixItem sourceHotfixItem = go.GetComponent<HotfixItem>();
            if(sourceHotfixItem != null) {
                sourceItem = sourceHotfixItem.panel as PetNewPositionItem;
            }
            
            HotfixItem targetHotfixItem = obj.GetComponent<HotfixItem>();
            if(targetHotfixItem != null) {
                targetItem = targetHotfixItem.panel as PetNewPositionItem;
            }
            // A swap needs both objects to be pits and the one passed as obj to hold a pet.
            // DispatchDragReplacing runs first, so the handler reads each pit's petInfo before the
            // swap. Then, with pet P on one pit and Q on the other, each Init shows the other pet,
            // and an Init with null clears that pit.
            if(targetItem != null && sourceItem != null && targetItem.HasUnit()) {
                DispatchDragReplacing(sourceItem, targetItem);
                PetNewInfo tempInfo = targetItem.petInfo;
                targetItem.Init(sourceItem.petInfo);
                sourceItem.Init(tempInfo);
                
                // Both models are recentred because dragging moves a model away from its pit.
                targetItem.GetModel().transform.localPosition = Vector3.zero;
                sourceItem.GetModel().transform.localPosition = Vector3.zero;
            }
            // ClearDrag also runs from OnItemDragEnd. Whichever call comes second finds both
            // fields null and only calls ShowDelete(false).
            ClearDrag();

            Debug.Log("Clear _currentDragItem:ClearDrag");
        }

        private void OnItemDrag(GameObject go, Vector2 delta) {
            if(_currentDragItem != null && _currentDragItem.HasUnit()) {
                // The model follows the pointer by adding each frame's delta to its local
                // position; ClearDrag puts it back at zero.
                _currentDragItem.GetModel().transform.localPosition += (Vector3)delta;
                
                if(IsOut()) {
                    ShowDelete(true);
                } else {
                    ShowDelete(false);
                }
            }
        }

        public void ShowDelete(bool isShow) {
           
        }
        
        private void ClearDrag(){
            if(_currentDragItem != null) {
                _currentDragItem.GetModel().transform.localPosition = Vector3.zero;
                // OnDragModelOut is raised here only when IsOut returns true.
                if(IsOut()) {
                    DispatchDragModelOut(_currentDragItem);
                }
                
                _currentDragItem = null;
            }
            
            if(_currentOverItem != null) {
                _currentOverItem.IsSelect = false;
                _currentOverItem.GetModel().transform.localPosition = Vector3.zero;
                _currentOverItem = null;
            }
            
            ShowDelete(false);
        }
        
        protected void DispatchDragReplacing(PetNewPositionItem source, PetNewPositionItem target) {
            if(OnDragReplacing != null) {
                OnDragReplacing(source, target);
            }
        }

        private void OnItemClick(GameObject go) {
            // While guide 504 is playing, pit clicks are ignored.
            if(GuideManager.isGuiding) {
                if(GuideManager.playingFuncGuideId == 504) {
                    return;
                }
            }
            
            PetNewPositionItem item = go.GetComponent<HotfixItem>().panel as PetNewPositionItem;
            // Clicking a filled pit raises OnDragModelOut, which the owning panel passes on to the
            // pet list.
            if(item != null && item.HasUnit()){
                DispatchDragModelOut(item);
            }
        }

        public void LoadFightData() {
            List<PetNewInfo> petList = HotfixArenaManager.topArenaHandler.tempPetInfo;
            // Loading passes needInsertToData false, so it only updates the pits and never writes
            // back to tempPetInfo. With IsSetPetDefence set, pit 1 reads slot 4, so tempPetInfo
            // must hold at least pits.Count + 3 entries.
            if (HotfixArenaManager.topArenaHandler.IsSetPetDefence) {
                for (var i = 0; i < pits.Count; i++) {
                    var pit = pits[i];
                    var petInfo = petList[i + 3];
                    if (petInfo != null) {
                        SetPet(petInfo, i, true, false, false);
                    }else {
                        SetPet(null, i, false, false, false);
                    }
                }
            } else {
                for (var i = 0; i < pits.Count; i++) {
                    var pit = pits[i];
                    var petInfo = petList[i];
                    if (petInfo != null) {
                        SetPet(petInfo, i, true, false, false);
                    }else {
                        SetPet(null, i, false, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// With isAdd, the pet is shown in the pit and, if needInsertToData is set, written to its
        /// slot. Without isAdd, the slot is set to null if needInsertToData is set, and the pit is
        /// cleared. The slot is index, or index + 3 when IsSetPetDefence is set.
        /// </summary>
        public void SetPet(PetNewInfo info, int index, bool isAdd, bool needInsertToData, bool needShowTips = true) {
            // 加入宠物
            if(isAdd) {
                InsertPet(index, info, needInsertToData, needShowTips);
                return;
            } else {
                if (needInsertToData) {
                    if (HotfixArenaManager.topArenaHandler.IsSetPetDefence) {
                        HotfixArenaManager.topArenaHandler.tempPetInfo[index + 3] = null;
                    } else {
                        HotfixArenaManager.topArenaHandler.tempPetInfo[index] = null;
                    }   
                }
                GetItemByIndex(index).Clear();
            }
        }
        
        private void InsertPet(int index, PetNewInfo info, bool needInsertToData, bool needShowTips = true) {
            info.cellIndex = 21;
            if (needInsertToData) {
                if (HotfixArenaManager.topArenaHandler.IsSetPetDefence) {
                    HotfixArenaManager.topArenaHandler.tempPetInfo[index + 3] = info;
                } else {
                    HotfixArenaManager.topArenaHandler.tempPetInfo[index] = info;
                }
            }

            GetItemByIndex(index).Init(info);
        }

        /// <summary>
        /// Returns null for an index outside the pits list. SetPet and InsertPet call through the
        /// result, so callers must pass 0 to pits.Count - 1.
        /// </summary>
        public PetNewPositionItem GetItemByIndex(int index) {
            for(int i = 0; i < pits.Count; ++i) {
                if(i == index) {
                    return pits[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns -1 for an item that is not in this row.
        /// </summary>
        public int GetIndexByItem(PetNewPositionItem item) {
            return pits.IndexOf(item);
        }

        protected void DispatchDragModelOut(PetNewPositionItem item) {
            if(OnDragModelOut != null) {
                OnDragModelOut(item);
            }
        }
        
        public override void Start() {
            
        }
		
        public override void OnDestory() {
            
        }
    }
}
