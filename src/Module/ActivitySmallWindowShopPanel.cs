/*
 * A popup window for a "shop" type activity. Awake sets up the scroll view from the
 * ActivityShop02Item prefab and the grid's cell sizes and column count. Init takes an
 * ActivityInfo, sets the title, and either fills the list and the resource bar or hides the panel
 * when the type is not "shop". The close button hides the module.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.Enums;
using Dalnoro.App.Utils;

namespace Dalnoro.Module
{
	class ActivitySmallWindowShopPanel : IGameHotFixPanelInterface
	{
        private ActivityShopScrollView _scrollView;
		private GameObject _activityShop02Item;
		private ActivityInfo _activityInfo;
		private GameObject _closeBtn;
		private UILabel _title;
		private GameObject _resourcesToolBar;

		public override void Awake()
		{
			maskClickClose = false;
            _scrollView = transform.Find("Scroll View").AddComponent<ActivityShopScrollView>();
            _scrollView.immediatelyNum = 4;
            _scrollView.isImmediately = true;
			_activityShop02Item = transform.GetComponent<PrefabMount>().GetGameObject("ActivityShop02Item");
			UIGrid grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
			_scrollView.ConfigScrollView(_activityShop02Item, ArrangeDirection.TOP_DOWN, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine);
			_closeBtn = transform.Find("CloseBtn").gameObject;
			_title = transform.Find("Title/Label").GetComponent<UILabel>();
			_resourcesToolBar = transform.Find("ResourcesToolBar").gameObject;
        }

        public override void Init(object obj = null,bool isResume = false)
		{
			// Any argument that is not an ActivityInfo leaves the panel's contents unchanged.
			if (obj is ActivityInfo )
			{
				_activityInfo = obj as ActivityInfo;
				_title.text = _activityInfo.definition.name;
				if (_activityInfo.definition.type == "shop")
				{	
					InitInfo(_activityInfo);
					AddBar(_activityInfo.definition.titleItemId);
				}
				else
				{
					UIManager.HideModule(HotfixUIModuleName.ActivitySmallWindowShopPanel);
				}
			}
		}
		
		

		/// <summary>
		/// A non-empty id list shows the toolbar widget anchored top-right, named after this panel.
		/// Null or empty hides it. Init passes a single titleItemId, so from there the bar is
		/// always shown.
		/// </summary>
		private void AddBar(params uint[] ids)
		{
			if (ids != null && ids.Length != 0)
			{
				_resourcesToolBar.gameObject.SetActive(true);
				List<ResourcesBarItemInfo> infoList = ComponentUtil.CreateResourceBar(ids);
				ResourcesToolBarInfo bar = new ResourcesToolBarInfo();
				bar.parent = _resourcesToolBar;
				bar.infoList = infoList;

				UIManager.ShowWidget("ResourcesToolBar", gameObject.name + "ResourcesToolBar", bar, "tr", 0, 0);
			}
			else
			{
				_resourcesToolBar.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Children marked flagShow that have no heroNums and exactly one reward and one cost go
		/// into the returned list and are left out of the scroll view. Every other child becomes an
		/// ActivityShopItemInfo sorted by whether its purchase limit is reached.
		/// </summary>
		private List<ActivityShopDefinition> InitInfo(ActivityInfo info)
		{
			List<ActivityShopItemInfo> infoList = new List<ActivityShopItemInfo>();
            List<ActivityShopDefinition> otherInfo = new List<ActivityShopDefinition>();
            for (int i = 0; i < info.definition.childList.Count; i++)
			{
				var shopDef = info.definition.childList[i] as ActivityShopDefinition;
				if (shopDef.flagShow && shopDef.heroNums == null && shopDef.getList.list.Count == 1&&shopDef.costList.list.Count==1)
				{
					otherInfo.Add(shopDef);
				}
				else
				{
					var itemInfo = new ActivityShopItemInfo();
					itemInfo.activityInfo = info;
					itemInfo.activityDef = shopDef;
                    // Sets the flag on the shared ActivityInfo once for each listed offer.
                    info.passHotData["SmallWindowShop"] = "1";
					itemInfo.sortFlag = ActivityManager.IsGetAwardOver(info, itemInfo.activityDef);
					infoList.Add(itemInfo);
				}


               
			}

            _scrollView.Init(infoList,-1);

            return otherInfo;
		}

		public override void OnClose(GameObject button = null)
		{
			
		}

		public override void OnDestory()
		{
			
		}

		public override void Start()
		{
			
		}

		public override void OnEnable()
		{
			UIEventListener.Get(_closeBtn).onClick += OnClickClose;
		}

		public override void OnDisable()
		{
			UIEventListener.Get(_closeBtn).onClick -= OnClickClose;
		}

		private void OnClickClose(GameObject btn)
		{
			UIManager.HideModule(HotfixUIModuleName.ActivitySmallWindowShopPanel);
		}
	}
}
