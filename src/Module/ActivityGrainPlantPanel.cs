/*
 * Fills a scroll-view grid with one hotfix item per entry of the data's flowerSubList. Item views
 * from earlier Init calls are reused, new ones are created only when the list is longer than the
 * pool, and any surplus views are hidden. Each item gets OnBackEvent as its callback, which hides
 * this module.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{

	public class ActivityGrainPlantPanel : IGameHotFixPanelInterface
	{
		private UIScrollView _sv;
		private UIGrid _grid;
		private GameObject _itemPrefab;
		private ActivityGrainData _data;
		/// <summary>
		/// Pool of created items, kept across Init calls. While i is below the list count, pool
		/// index i shows list entry i.
		/// </summary>
		private List<ActivityGrainPlantItem> _itemList = new List<ActivityGrainPlantItem>();

		public override void Awake()
		{
			_sv = this.transform.Find("Scroll View").GetComponent<UIScrollView>();
			_grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();

			PrefabMount _mount = this.transform.GetComponent<PrefabMount>();
			_itemPrefab = _mount.GetGameObject("ActivityGrainPlantItem");
		}
		public override void OnEnable()
		{
		}
		public override void OnDisable()
		{
		}
		public override void Init(object obj = null, bool isResume = false)
		{
			// A null argument, or one of another type, leaves the existing views untouched.
			_data = obj as ActivityGrainData;
			if (_data != null)
			{
				var list = _data.flowerSubList;
				for (int i = 0; i < list.Count; i++)
				{
					ActivityGrainPlantItem item = null;
					if (i < _itemList.Count)
					{
						item = _itemList[i];
						item.gameObject.SetActive(true);
					}
					else
					{
						// A new row gets a HotfixItem (added if the prefab lacks one), is named
						// and initialised, and its panel is stored in the pool for reuse.
						GameObject go = NGUITools.AddChild(_grid.gameObject, _itemPrefab);
						HotfixItem _item = go.GetComponent<HotfixItem>();
						if (_item == null)
						{
							_item = go.AddComponent<HotfixItem>();
						}
						_item.hotfixName = "ActivityGrainPlantItem";
						_item.InitAwake();
						item = _item.panel as ActivityGrainPlantItem;
						_itemList.Add(item);
					}
					item.Init(list[i], OnBackEvent);
				}
				// Example: with 5 pooled items and 3 entries, items 3 and 4 are hidden.
				for (int i = list.Count; i < _itemList.Count; i++)
				{
					_itemList[i].gameObject.SetActive(false);
				}

				// Both run after the activation changes, so the layout and the scroll position
				// match the visible rows.
				_grid.repositionNow = true;
				_sv.ResetPosition();
			}
		}
		public void OnBackEvent()
		{		
			UIManager.HideModule(HotfixUIModuleName.ActivityGrainPlantPanel, true);
		}
		public override void OnClose(GameObject button = null) { }
		public override void OnDestory()
		{

		}
		public override void Start() { }
	}
}
