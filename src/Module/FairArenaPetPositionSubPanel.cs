/*
 * Manages a row of formation pits, each a PetNewPositionItem hosted by a HotfixItem, where pets
 * are swapped by dragging and removed by tapping. LoadFightData fills the pits from
 * FairArenaManager.tempFormationList, using the first pet of each entry. SetPet and InsertPet
 * write changes back to that list when asked. Drag state lives in two static fields, the dragged
 * pit and the hovered pit, so every instance shares it. Owners hear about swaps through
 * OnDragReplacing and about removals through OnDragModelOut.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.FairArena;
using Dalnoro.App.Fight;

namespace Dalnoro.Module
{
	public class FairArenaPetPositionSubPanel : IGameHotFixItemInterface
	{
		public List<PetNewPositionItem> pits = new List<PetNewPositionItem>();
		public Func<object,object,int> OnDragReplacing;
		public Action<PetNewPositionItem> OnDragModelOut;

		private GameObject _pitContainer;
		private static PetNewPositionItem _currentDragItem = null;
		private static PetNewPositionItem _currentOverItem = null;

		public int page;

		public override void Awake()
		{
			_pitContainer = gameObject.transform.Find("PitContainer").gameObject;

			// Children must be named Item0, Item1 and so on up to childCount-1. The order of pits
			// follows these numbers, not the sibling order.
			for (int i = 0; i < _pitContainer.transform.childCount; ++i)
			{
				var trs = _pitContainer.transform.Find("Item" + i);
				var hotfixItem = trs.AddComponent<HotfixItem>().InitAwake();
				hotfixItem.InitWithHotfixName(typeof(PetNewPositionItem).Name);
				var ret = hotfixItem.panel as PetNewPositionItem;

				ret.index = 21;
				pits.Add(ret);
			}
		}

		public void Init()
		{
            LoadFightData();
		}

		public override void OnEnable()
		{
			// Seven UI events are wired per pit. OnDisable removes the same seven, so re-enabling
			// does not add duplicate handlers.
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
			// A pit is highlighted only during a drag of an occupied pit, and only when the
			// pointer is over a different pit.
			if (_currentDragItem != null)
			{
				if (_currentDragItem.gameObject != go)
				{
					var item = go.GetComponent<HotfixItem>();
					if (item != null)
					{
						_currentOverItem = item.panel as PetNewPositionItem;
						_currentOverItem.IsSelect = true;
					}
				}
			}
			return;
		}
		private void OnItemDragOut(GameObject go)
		{
			if(_currentOverItem != null)
			{
				_currentOverItem.IsSelect = false;
				_currentOverItem = null;
			}
			return;
		}

		private void OnItemDragStart(GameObject go)
		{
			// A drag starts only from a pit that holds a pet. For an empty pit the field is reset,
			// so OnItemDrag and ClearDrag do nothing.
			_currentDragItem = go.GetComponent<HotfixItem>().panel as PetNewPositionItem;
			// 没有宝可梦
			if (!_currentDragItem.HasUnit())
			{
				_currentDragItem = null;
				return;
			}
		}

		private void OnItemDrop(GameObject go, GameObject obj)
		{
			// s is the pit that received the drop (go) and t is the dragged pit (obj). A swap
			// needs the dragged pit to hold a pet; the receiving pit may or may not hold one.
			PetNewPositionItem s = null, t = null;
			var od = go.GetComponent<HotfixItem>();
			if (od != null)
			{
				s = od.panel as PetNewPositionItem;
			}

			var tg = obj.GetComponent<HotfixItem>();
			if (tg != null)
			{
				t = tg.panel as PetNewPositionItem;
			}

			if (t != null && s != null && t.HasUnit())
			{
				// OnDragReplacing is raised before the exchange, so handlers see the old
				// positions. Only the pits are swapped here, not tempFormationList. For example,
				// dropping pit 2 onto pit 0 gives pit 0 that pet and gives pit 2 whatever pit 0
				// held.
				DispatchDragReplacing(s, t);

				var pet = t.petInfo;
				t.Init(s.petInfo);
				s.Init(pet);
				// 重新归位
				t.GetModel().transform.localPosition = Vector3.zero;
				s.GetModel().transform.localPosition = Vector3.zero;
			}
			// ClearDrag runs on every drop, even when no swap took place.
			ClearDrag();
		}

		private void OnItemDrag(GameObject go, Vector2 delta)
		{
			if (_currentDragItem != null)
			{
				if (_currentDragItem.HasUnit())
				{
					// The model follows the pointer by adding each drag delta to its local
					// position, and ClearDrag snaps it back to zero.
					_currentDragItem.GetModel().transform.localPosition += (Vector3) delta;
				}
			}
		}

		/// <summary>
		/// 清除拖动
		/// </summary>
		private void ClearDrag()
		{
			// Both the dragged pit and the hovered pit return to their rest position, so an
			// aborted drop leaves nothing offset. The static fields are then cleared for the next
			// drag.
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
		}
		
		protected void DispatchDragReplacing(PetNewPositionItem source, PetNewPositionItem target)
		{
		    if (this.OnDragReplacing != null)
		    {
		        this.OnDragReplacing(source, target);
		    }
		}

		/// <summary>
		/// 点击，删除
		/// </summary>
		/// <param name="go"></param>
		private void OnItemClick(GameObject go)
		{
			var s = go.GetComponent<HotfixItem>().panel as PetNewPositionItem;
			// A tap on an occupied pit only raises OnDragModelOut; clearing the pit is left to the
			// handler.
			if (s != null && s.HasUnit())
			{
                this.DispatchDragModelOut(s);
			}
		}		

		public void LoadFightData()
		{
            // Pit i maps to formation entry i. A pit past the list's length, an entry with no
            // pets, a uid of 0 or an unknown uid all leave the pit cleared. needInsertToData is
            // false here, so loading never rewrites the list it reads.
            var formationList = FairArenaManager.tempFormationList;
			for (int i = 0; i < pits.Count; ++i)
			{
                PetNewInfo info = null;
                if (i < formationList.Count)
                {
                    var battlePets = formationList[i].petList;
                    if (battlePets.Count > 0)
                    {
						var uid = battlePets[0].uid;
						if (uid != 0)
						{
							info = FairArenaManager.GetPetInfoByUid(uid);
						}
					}
                }
				if (info != null)
				{
					SetPet(info, i, true, false, false);
				}
				else
				{
					SetPet(null, i, false, false, false);
				}
			}
		}

		/// <summary>
		/// 放置宝可梦，或删除
		/// </summary>
		/// <param name="info"></param>
		/// <param name="index"></param>
		/// <param name="isAdd"></param>
		public void SetPet(PetNewInfo info, int index, bool isAdd, bool needInsertToData = true, bool needShowTips = true)
		{
			// With isAdd false, info is ignored and the pit is emptied. With needInsertToData set,
			// that formation entry's pet list is also cleared when the index is in range.
			if (isAdd)
			{
				InsertPet(index, info, needInsertToData, needShowTips);
			}
			else
			{
				if (needInsertToData)
				{
					var fm = FairArenaManager.tempFormationList;
					if (index < fm.Count)
					{
						var petList = fm[index].petList;
						if (petList.Count > 0)
						{
							petList.Clear();
						}
					}
				}
				GetItemByIndex(index).Clear();
			}
		}
		
		private void InsertPet(int index, PetNewInfo info, bool needInsertToData,bool needShowTips = true)
		{
			info.cellIndex = 21;
			if (needInsertToData)
			{
				// The entry's pets are replaced, not appended to: the list ends holding exactly
				// this pet, keyed by uid and petId. An index past the list's end updates only the
				// pit.
				var fm = FairArenaManager.tempFormationList;
				if (index < fm.Count)
				{
					var petList = fm[index].petList;
					petList.Clear();
					var fightPetInfo = new FightPositionInfo();
					fightPetInfo.uid = info.uid;
					fightPetInfo.unitId = info.petId;
					petList.Add(fightPetInfo);
				}
			}
			GetItemByIndex(index).Init(info);
		}

		public PetNewPositionItem GetItemByIndex(int index)
		{
			// Returns null for any index outside 0..pits.Count-1.
			for (int i = 0; i < pits.Count; ++i)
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
			// Returns -1 when item is not one of the pits.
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
