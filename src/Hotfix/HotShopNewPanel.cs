/*
 * Replaces several ShopNewPanel methods so that this code builds and shows the activity shop
 * group, while other groups go back to the replaced methods through their __Hotfix_ handles. Awake
 * attaches a HotfixItem whose panel is a HotfixShopNewPanelGroup, and Init later fetches that same
 * component to pass its arguments on, so Awake must run first. OnSelectChanged lays out the
 * activity sub-shop buttons and calls SelectItem. SelectItem swaps the activity panel for the sub
 * panel, adds the resource bar through AddBar, and records the choice in the private _selectItem
 * field, which OnTextClick reads. All private state is read and written by name through
 * ClassPrivateTool.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using wxb;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Qingame.Utils;
using Dalnoro.App.Misc;
using Dalnoro.App.Invitation;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Utils;
namespace Dalnoro.Hotfix {
	[AutoInitAndRelease]
	[ReplaceType(typeof(Dalnoro.Module.ShopNewPanel))]
	internal class HotShopNewPanel {
		/// <summary>
		/// Holds the group created by the latest Awake, and each call overwrites it. Init does not
		/// read this field; it looks the group up on its own panel instead.
		/// </summary>
		private static HotfixShopNewPanelGroup _NewGroup;
		private static wxb.Hotfix __Hotfix_Awake;
		private static wxb.Hotfix __Hotfix_Init;
		private static wxb.Hotfix __Hotfix_OnEnable;
		private static wxb.Hotfix __Hotfix_OnOnDisable;
		private static wxb.Hotfix __Hotfix_AddBar;
		private static wxb.Hotfix __Hotfix_OnSelectChanged;
		private static wxb.Hotfix __Hotfix_SelectItem;
		private static wxb.Hotfix __Hotfix_OnTextClick;
		[ReplaceFunction]
		private static void Awake(Dalnoro.Module.ShopNewPanel source) {
			// Awake itself is replaced, so the BaseAdaptiveMaskPanel awake step is called by its
			// private name to keep that base setup running before the hotfix component is added.
			ClassPrivateTool.CallPrivateMethod(source, typeof(BaseAdaptiveMaskPanel), "BaseAwake", new object[] { });
			HotfixItem hotfixItem = source.gameObject.AddComponent<HotfixItem>();
			hotfixItem.InitWithHotfixName(typeof(HotfixShopNewPanelGroup).Name);
			_NewGroup = hotfixItem.panel as HotfixShopNewPanelGroup;
		}
		[ReplaceFunction]
		private static void Init(Dalnoro.Module.ShopNewPanel source,object obj, bool isResume) {
			// Precondition: Awake has already added the HotfixItem. The group it holds receives
			// the data object and the resume flag unchanged.
			HotfixItem groupObj = source.gameObject.GetComponent<HotfixItem>();
			HotfixShopNewPanelGroup hotfixGroup = groupObj.panel as HotfixShopNewPanelGroup;
			hotfixGroup.Init(obj, isResume);
		}
		[ReplaceFunction]
		private static void OnEnable(Dalnoro.Module.ShopNewPanel source) { }
		[ReplaceFunction]
		private static void OnDisable(Dalnoro.Module.ShopNewPanel source) { }
		[ReplaceFunction]
		private static void AddBar(Dalnoro.Module.ShopNewPanel panel,params uint[]              ids){
			// The toolbar widget is parented under the panel's private _resBar object, and
			// ComponentUtil.CreateResourceBar turns the ids into the entry info list.
			GameObject parent = ClassPrivateTool.GetPrivateField(panel, "_resBar", null) as GameObject;
			List<ResourcesBarItemInfo> infoList = ComponentUtil.CreateResourceBar(ids);
			ResourcesToolBarInfo resTinfo = new ResourcesToolBarInfo();
			resTinfo.parent = parent;
			resTinfo.infoList = infoList;
			UIManager.ShowWidget("ResourcesToolBar", "ShopNewPanelResourcesToolBar", resTinfo, "tl", 0, 0);
		}
		[ReplaceFunction]
		private static void OnSelectChanged(Dalnoro.Module.ShopNewPanel panel, int index){
			// Clears the current selection before anything else, so SelectItem below finds no
			// previous item to deselect. The field is also cleared before the replaced method
			// handles other indices.
			ClassPrivateTool.SetPrivateField(panel, "_selectItem", null, null);
			ShopNewTypeItem curSelectItem = null;
			//如果选中的是活动商店，特殊处理一下
			if(index == (int)ShopGroupType.Activity){
				ShopGroupType type = ShopGroupType.Activity;
				List<ShopTypeDefinition> defs = ShopDefined.GetInstance().GetShopTypeDefList(type);
				List<ShopNewTypeItem> itemList = ClassPrivateTool.GetPrivateField(panel, "_itemList", null) as List<ShopNewTypeItem>;
				UIGrid grid = ClassPrivateTool.GetPrivateField(panel, "_subGrid", null) as UIGrid;
				// The private _subType field is unboxed as a byte, so it must hold a byte for this
				// cast to work.
				byte selectedType = (byte)ClassPrivateTool.GetPrivateField(panel, "_subType", null);
				GameObject go = ClassPrivateTool.GetPrivateField(panel, "ShopNewTypeItem", null) as GameObject;
				UIEventListener.VoidDelegate onItemClick = ClassPrivateTool.GetDelegate(typeof(UIEventListener.VoidDelegate),"OnItemClick",panel.GetType(),panel) as UIEventListener.VoidDelegate;
				
				
				// Reuses existing items by index. It creates a new item from the ShopNewTypeItem
				// template only when the list is too short, and hooks the panel's own OnItemClick
				// handler to each new item.
				for (int i = 0; i < defs.Count; i++)
				{
					ShopNewTypeItem item = null;
					if (i >= itemList.Count)
					{
						// 生成商店子项
						GameObject _item = NGUITools.AddChild(grid.gameObject, go);
						item = _item.GetComponent<ShopNewTypeItem>() as ShopNewTypeItem;
						UIEventListener.Get(item.gameObject).onClick += onItemClick;
						itemList.Add(item);
					}
					else
					{
						item = itemList[i];
						item.gameObject.SetActive(true);
					}
					// The first item is picked by default, then replaced by any item whose type
					// matches _subType. Example: with def types 5, 7, 9 and _subType 7, item 0 is
					// picked first and item 1 replaces it; item 2 does not match, so item 1 stays.
					// When there is no match, item 0 stays selected.
					if ((byte)defs[i].type == selectedType || curSelectItem == null)
					{
						curSelectItem = item;
					}
					item.Init(type, (byte)defs[i].type, defs[i].name);
				}
				// Hides leftover items from an earlier, longer list, so only defs.Count buttons
				// stay active.
				for (int i = defs.Count; i < itemList.Count; i++)
				{
					itemList[i].gameObject.SetActive(false);
				}
				grid.Reposition();
				if (curSelectItem != null)
				{
					SelectItem(panel,curSelectItem);
				}
			}else{
				// Every index other than the activity group goes to the replaced method through
				// its handle.
				__Hotfix_OnSelectChanged.Invoke(panel,index);
			}
		}

		[ReplaceFunction]
		private static void SelectItem(Dalnoro.Module.ShopNewPanel panel,ShopNewTypeItem item){
			// The ItemLabel child is hidden on every selection and shown again only when an
			// activity item is chosen.
			Transform tipsTrans = panel.transform.Find("ItemLabel");
			if(tipsTrans != null){
				tipsTrans.gameObject.SetActive(false);
			}
			if(item.groupType == ShopGroupType.Activity){
				ShopNewTypeItem curSelectItem = ClassPrivateTool.GetPrivateField(panel, "_selectItem", null) as ShopNewTypeItem;
				if(curSelectItem != null){
					curSelectItem.Select(false);
				}
				curSelectItem = item;
				curSelectItem.Select(true);
				ShopNewActivityPanel activityPanel = ClassPrivateTool.GetPrivateField(panel, "_shopNewActivityPanel", null) as ShopNewActivityPanel;
				ShopNewSubPanel subPanel = ClassPrivateTool.GetPrivateField(panel, "_shopNewSubPanel", null) as ShopNewSubPanel;
				activityPanel.gameObject.SetActive(false);
				subPanel.gameObject.SetActive(true);
				subPanel.Init((ShopType)item.type);
				ShopTypeDefinition def = ShopDefined.GetInstance().GetShopTypeDefinition((ShopType)item.type);
				if (def != null){
					AddBar(panel, def.iconId);
				}
				// Stored after the bar is added, so OnTextClick and the next SelectItem see this
				// item as the current one.
				ClassPrivateTool.SetPrivateField(panel, "_selectItem", curSelectItem, null);
				if(tipsTrans != null){
					tipsTrans.gameObject.SetActive(true);
					UILabel titlesLabel = tipsTrans.GetComponent<UILabel>() as UILabel;
					DateTime now = TimeManager.GetServerLocalDateTime();
					TimeSpan span = now - new DateTime(InvitationManager.refreshTime.Year,InvitationManager.refreshTime.Month,InvitationManager.refreshTime.Day);
					DateTime time = new DateTime(now.Year, now.Month, now.Day);
					//反推上次刷新时间的总天数求出30天周期
					int date = 30 - ((int)span.TotalDays % 30);
					//获取下次刷新时间
					time = time.AddDays(date);
					// The label shows a fixed localized notice that points reset at 0:00 on
					// January 1 each year.
					titlesLabel.text = LangDefined.GetText("积分在每年1月1日0时清零");
				}
			}else{
				__Hotfix_SelectItem.Invoke(panel,item);
			}
		}
		[ReplaceFunction]
		private static void OnTextClick(Dalnoro.Module.ShopNewPanel panel,UnityEngine.GameObject go)
		{
			ShopNewTypeItem curSelectItem = ClassPrivateTool.GetPrivateField(panel, "_selectItem", null) as ShopNewTypeItem;
			if (curSelectItem != null && curSelectItem.groupType == ShopGroupType.Activity)
			{
				ShopTypeDefinition def = ShopDefined.GetInstance().GetShopTypeDefinition((ShopType)curSelectItem.type);
				if (def != null)
				{
					// Opens DesPanel with the definition's name and description as its two
					// strings. If the definition is missing, nothing is shown.
					UIManager.ShowModule("DesPanel", new string[] { def.name, def.des });
				}
			}else{
				__Hotfix_OnTextClick.Invoke(panel,go);
			}
		}
		[ReplaceFunction]
		private static void RefreshActivityList(Dalnoro.Module.ShopNewPanel panel){
			// Rebuilds the private _activityShopDict from ActivityManager.GetShopList and groups
			// activities by their definition's shopType in list order. When the list is null or
			// empty, the activity tab is hidden and the dictionary stays empty. No handle to a
			// replaced method is used here.
			Dictionary<ShopType, List<ActivityInfo>> _activityShopDict = ClassPrivateTool.GetPrivateField(panel, "_activityShopDict", null) as Dictionary<ShopType, List<ActivityInfo>>;
			TabBar _typeBar = ClassPrivateTool.GetPrivateField(panel, "_typeBar", null) as TabBar;
			UIGrid _typeGrid = ClassPrivateTool.GetPrivateField(panel, "_typeGrid", null) as UIGrid;
			_activityShopDict.Clear();
			List<ActivityInfo> shopActivities = (ActivityManager.GetShopList());
			GameObject tab = _typeBar.GetTabTarget(ShopNewFlag.Activity);
			if (shopActivities == null || shopActivities.Count <= 0)
			{
				tab.SetActive(false);
			}
			else
			{
				tab.SetActive(true);
				for (int i = 0; i < shopActivities.Count; i++)
				{
					ActivityInfo info = shopActivities[i];
					List<ActivityInfo> dict = null;
					//取出商店类型
					if (!_activityShopDict.TryGetValue(info.definition.shopType, out dict))
					{
						dict = new List<ActivityInfo>();
						_activityShopDict[info.definition.shopType] = dict;
					}
					dict.Add(info);
				}
			}
			_typeGrid.Reposition();
		}
	}
}
