 /*
  * Shows a pay store activity as tabs. The selected index plus one is a payType, and the shop
  * children of that type are listed in a horizontal looping scroll view beside a count of the item
  * they cost. Awake builds the tab bar, scroll view and cost icon, and Init stores the activity,
  * selects tab 0 and refreshes the count. OnEnable subscribes to tab and item count changes;
  * OnDisable unsubscribes and sets SelectIndex to -1, so the next Init moves it from -1 to 0.
  */
 using System.Collections.Generic;using System;using UnityEngine;
 using System.Linq;using Qingame;using Qingame.Utils;using JetBrains.Annotations;using Dalnoro.Utils;
 using Dalnoro.App.Activity;using Dalnoro.Enums;using Dalnoro.Defined;using Dalnoro.App.Utils;using Dalnoro.App.Pet;
 using Dalnoro.App.UI;using Dalnoro.Mount;using Dalnoro.App.User;using UnityEngine.Rendering;
 using Dalnoro.App.Chat;using Dalnoro.App.Arena;using hot;
 using Dalnoro.App;
 using Dalnoro.App.Cache;using Dalnoro.App.Property;

 using Dalnoro.Hotfix;
 using Dalnoro.App.Loader;

 namespace Dalnoro.Module
 {
	 internal class ActivityPayStorePanel:IGameHotFixActivityPanelInterface { 

 
 		/// <summary>
 		/// Pay types start at 1, one above the tab index that shows them.
 		/// </summary>
 		public static byte PayTypeHero = 1;
 
 		public static byte PayTypePet = 2;
 
 		public static byte PayTypeArm = 3;
 
 		public static byte PayTypeSkin = 4;
 
 		public static byte tabIndexHero = 0;
 
 		public static byte tabIndexArm = 1;
 
 		private PrefabMount _prefabMount;
 
 		private TabBar _tabBar;
 
 		private UIGrid _tabGrid;
 
		private HotfixCurrencyLoopScrollView _sv;
 
 		private UILabel _featherLabel;
 
 		/// <summary>
 		/// Starts as 1 and is replaced by the first cost id of a listed item that differs from it;
 		/// RefreshFeatherCount reads it.
 		/// </summary>
 		private uint feaatherId = 1U;
 
 		private CommonIcon _freatherIcon;
 
 		private ActivityInfo _activityInfo;
 
 		/// <summary>
 		/// Maps a pay type to a localized label; any other value, 0 included, falls through to the
 		/// last label.
 		/// </summary>
 		public static string GetName(byte type) { 

 
			bool flag = type == PayTypeHero;
 
			if (flag) { 

				return LangDefined.GetText("英 雄");
 
			} 

 
			bool flag2 = type == PayTypePet;
 
			if (flag2) { 

				return LangDefined.GetText("灵 宠");
 
			} 

 
			bool flag3 = type == PayTypeArm;
 
			if (flag3) { 

				return LangDefined.GetText("神 器");
 
			} 

 
			bool flag4 = type == PayTypeSkin;
 
			if (flag4) { 

				return LangDefined.GetText("装 束");
 
			} 

			return LangDefined.GetText("商 店");
		}
 
 		public override void ActivityListInfoToReset() { 
 
 		}
 
 		public override void Awake() { 

 
			this._prefabMount = base.transform.GetComponent<PrefabMount>();
 

 
			this._tabGrid = base.transform.Find("Buttons/Grid").GetComponent<UIGrid>();
 
			this._tabBar = this._tabGrid.transform.AddComponent<TabBar>();
 
			this._tabBar.Initialize(0);
 
			this._tabBar.AddEvent();
 
			this._sv = base.transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
 
			this._sv.GetComponent<UIPanel>().addOrder = 4;
 
			GameObject tmpMallCommodityItem = this._prefabMount.GetGameObject(typeof(ActivityPayStoreItem).Name);
 
			// The template carries the hotfix name, so cloned cells are bound to
			// ActivityPayStoreItem.
			tmpMallCommodityItem.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(ActivityPayStoreItem).Name;
 
			this._sv.ConfigScrollView(tmpMallCommodityItem, ArrangeDirection.Horizontal, 160f, 188f, 0f, 4, false);
 
			this._sv.immediatelyNum = 12;
 
			this._sv.isImmediately = true;
 
			this._featherLabel = base.transform.Find("FeatherResInfoGroup/NumLabel").GetComponent<UILabel>();
 
			this._freatherIcon = AssetManager.AddUIComponent<CommonIcon>(base.transform.Find("FeatherResInfoGroup/Icon"));
 
			this._freatherIcon.SetSize(35, 35, false);
 

 
		}
 
 		public override void Init(ActivityInfo info) { 
 
			this._activityInfo = info;
 
			this._tabBar.SelectIndex = 0;
 
			this.RefreshFeatherCount(0U, 0L);
 
		}
 
 		public override void CompleteBg(GameObject go) { 
 		}
 
 		public override void CompleteTitle(GameObject go) { 
 
		}
 
		public override void OnDestory() { 
 
		}
 
 		public override void OnEnable() { 
 
			this._tabBar.OnSelectChanged += this.OnSelectBtnClick;
 
			this._tabBar.OnSelectChanging += this.OnSelectChanging;
 
			ItemManager.OnCountChange += this.RefreshFeatherCount;
 
		}
 
 		public override void OnDisable() { 
 
			this._tabBar.OnSelectChanged -= this.OnSelectBtnClick;
 
			this._tabBar.OnSelectChanging -= this.OnSelectChanging;
 
			this._tabBar.SelectIndex = -1;
 
			ItemManager.OnCountChange -= this.RefreshFeatherCount;
 
		}
 
		public override void Start() { 
 		}
 
		/// <summary>
		/// The parameters fit ItemManager.OnCountChange and are ignored; any count change re-reads
		/// the tracked item's count.
		/// </summary>
		private void RefreshFeatherCount(uint arg1 = 0, long arg2 = 0L) { 
			this._featherLabel.text = ItemManager.GetItemCount(feaatherId).ToString();
 		}
 

 

 
 		/// <summary>
 		/// Returns false only for the tab whose payType is PayTypeArm (index 2) while the
 		/// requipment function is not open.
 		/// </summary>
 		private bool OnSelectChanging(int index) { 

			bool flag = index + 1 == ActivityPayStorePanel.PayTypeArm && !LevelOpenVerify.IsOpen(FuncFixedId.requipment, true);
 
			return !flag;
 
		}

 		private void OnSelectBtnClick(int index) { 

 
			// E.g. tab index 1 lists children with payType 2.
			byte type = (byte)(index + 1);
 
			ActivityInfo info = this._activityInfo;
 
			bool flag = info != null;
 
			if (flag) { 

				ActivityOpenState activityOpenState = ActivityManager.GetActivityOpenState(info);
 
				bool flag2 = activityOpenState == ActivityOpenState.Open;
 
				if (flag2) { 

					List<HotfixCurrencyLoopBaseInfo> list = new List<HotfixCurrencyLoopBaseInfo>();
 
					for (int i = 0; i < info.definition.childList.Count; i++) { 

						// There is no null check after the as cast, so every child has to be an
						// ActivityShopDefinition with a non-empty costList.
						ActivityShopDefinition shopDefinition = info.definition.childList[i] as ActivityShopDefinition;
 
						bool flag3 = shopDefinition.payType == type;
 
						if (flag3) { 

							ActivityShopItemInfo shopItem = new ActivityShopItemInfo();
 
							shopItem.activityInfo = info;
 
							shopItem.activityDef = shopDefinition;
 
							AwardInfoDefinition def = shopDefinition.costList.list[0];
 
							// Only the first cost of each listed item is checked; when it differs,
							// icon and count switch to it, so the last differing cost in the loop
							// is what stays shown.
							bool flag4 = this.feaatherId != def.id;
 
							if (flag4) { 

								UIUtil.UpdateIconShow(this._freatherIcon, def.id, def.type, 0L, false, null, Dalnoro.Enums.TipsTriggerType.Click, 2);
 
								this._freatherIcon.isShowBorder = false;
 
								this.feaatherId = def.id;
 
								this.RefreshFeatherCount(0U, 0L);
 
							} 

							HotfixCurrencyLoopBaseInfo item = new HotfixCurrencyLoopBaseInfo();
 
							item.hotfixExtendedDict = new Dictionary<string, object>();
 
							item.hotfixExtendedDict["info"] = shopItem;
 
							list.Add(item);
 
						} 

					} 

 
					bool flag5 = list.Count > 0;
 
					// Init below runs even for an empty list, and the view is only switched on
					// here, never off.
					if (flag5) { 

						this._sv.gameObject.SetActive(true);
 
					} 

					this._sv.Init(list, -1, false, false);
 
				} else { 
 
					// A non-open activity hides the list; a null activity leaves it as it was.
					this._sv.gameObject.SetActive(false);
 
				} 

 
				return;
 
			} 

 		}
	}
}
