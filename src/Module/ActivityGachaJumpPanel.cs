 /*
  * Runs an activity panel with three buttons and a time label. One button jumps to another panel
  * through the activity's panelGoToId, one opens the small-window activity shop, and one shows the
  * activity description; the time label refreshes once a second. Awake caches children by path and
  * attaches loaders. Init fills the store icon and button texture from the definition, then builds
  * the resource toolbar. OnEnable and OnDisable add and remove the click handlers and the
  * per-second timer as a pair, and toolbar entries whose related activity is a non-empty shop get
  * an add button that opens its exchange panel.
  */
 using System.Collections.Generic;using System;using UnityEngine;
 using System.Linq;using Qingame;using Qingame.Utils;using JetBrains.Annotations;using Dalnoro.Utils;
 using Dalnoro.App.Activity;using Dalnoro.Enums;using Dalnoro.Defined;using Dalnoro.App.Utils;using Dalnoro.App.Pet;
 using Dalnoro.App.UI;using Dalnoro.Mount;using Dalnoro.App.User;using UnityEngine.Rendering;
 using Dalnoro.App.Chat;using Dalnoro.App.Arena;using hot;
 using Dalnoro.App;
 using Dalnoro.App.Cache;using Dalnoro.App.Property;

 using Dalnoro.Hotfix;
 using Dalnoro.UI;using Dalnoro.App.Loader;

 namespace Dalnoro.Module
 {
	 internal class ActivityGachaJumpPanel:IGameHotFixActivityPanelInterface { 

 
 		private GameObject _jumpBtn;
 
 		private GameObject _storeBtn;
 

 
 		private GameObject _helpBtn;
 
 		
 
 
 		private UILabel _timeLabel;
 
 
 		private ItemIconLoad _iconShow;
 
 		private UIPreviewLoader _btnImg; 
 
 		/// <summary>
 		/// Children are found by fixed paths, so a renamed child makes the chained gameObject or
 		/// component call throw here; Init and RefreshTime rely on the fields set here.
 		/// </summary>
 		public override void Awake() { 

 
 			this._storeBtn = base.transform.Find("storeBtn").gameObject;
 
 			this._jumpBtn = base.transform.Find("GoToBtn").gameObject;
 

 
 			this._helpBtn = base.transform.Find("helpBtn").gameObject;
 
 			
 
 
			this._timeLabel = base.transform.Find("TimeLabel").GetComponent<UILabel>();
 
			this._iconShow = base.transform.Find("storeBtn/Icon").AddComponent<ItemIconLoad>();
 
			this._btnImg = base.transform.Find("GoToBtn/Texture").AddComponent<UIPreviewLoader>(); 
 
		}
 

		public override void CompleteBg(GameObject go) { 

 
		}
 

		public override void CompleteTitle(GameObject go) { 

 
		}
 

 		public override void ActivityListInfoToReset() { 
 
 		}
 

		public override void Init(ActivityInfo info) {
			  // Clearing first means an activity without title items shows no icon left over from
			  // a previous Init.
			  this._iconShow.Clear();
			  if (info != null && info.definition != null)
			  {
				  if (info.definition.titleItemId != null && info.definition.titleItemId.Length != 0)
				  {
					  // Only the first title item appears on the store button, while ResInit hands
					  // the whole array to the toolbar.
					  this._iconShow.Init(info.definition.titleItemId[0]);
				  }
				  uint tag;
				  // paramString must parse as an unsigned integer to be used as the preview tag;
				  // e.g. "12" loads tag 12 from Preview/Activity, while an empty or non-numeric
				  // value leaves the texture as it was.
				  if (!string.IsNullOrEmpty(info.definition.paramString) && uint.TryParse(info.definition.paramString, out tag))
				  {
					  this._btnImg.Init("Preview/Activity", tag, false, null, false);
				  }
			  }
			  // Runs even when info is null, because ResInit reads base.activityInfo and not the
			  // info argument.
			  this.ResInit();
		}
 
 		private void ResInit() { 

 
 			Transform toolBar = base.transform.Find("ResourcesToolBar");
 
 
 			// Without a ResourcesToolBar child nothing is shown or hidden.
 			if (toolBar != null) { 
 
 
 				if (base.activityInfo != null && base.activityInfo.definition != null && base.activityInfo.definition.titleItemId != null && base.activityInfo.definition.titleItemId.Length > 0) { 
 
 					toolBar.gameObject.SetActive(true);
 
 					toolBar.transform.localPosition = new Vector3(500f, 316f);
 
 					// Entries are built from the title item ids, and the relationIds below are
 					// matched to these entries by position.
 					List<ResourcesBarItemInfo> resourceItems = ComponentUtil.CreateResourceBar(base.activityInfo.definition.titleItemId);
 
 					ResourcesToolBarInfo data = new ResourcesToolBarInfo {
 
 					parent = toolBar.gameObject,
 					infoList = resourceItems
 					};
 
 					uint[] relationIds = base.activityInfo.definition.relationIds;
 
 
 					if (relationIds != null) { 
 
 						// Stops at the shorter of the two lists; e.g. 3 entries and 2 relation ids
 						// wire only entries 0 and 1.
 						int pairCount = Math.Min(resourceItems.Count, relationIds.Length);
 
 						for (int i = 0; i < pairCount; i++) { 

 
 							uint relationId = relationIds[i];
 
 							ActivityInfo acinfo = ActivityManager.GetActivityInfo(relationId);
 
 
 							if (acinfo != null && acinfo.definition.type == "shop" && acinfo.definition.childList != null && acinfo.definition.childList.Count > 0) { 

 
 
								// acinfo is declared inside the loop, so each closure captures its
								// own shop activity and not the last one found.
								resourceItems[i].addButtonBack = delegate(uint id)
								{

 
									UIManager.ShowModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel, acinfo, false, null, null, AnimationOrTween.Direction.Toggle, true, false, 0);

									
								};

 
							} 
 
						} 
 
					} 

 
					// The key combines the panel name with the widget name, so toolbars of
					// different panels are kept under different keys.
					UIManager.ShowWidget("ResourcesToolBar", base.panel.name + "ResourcesToolBar", data, "c", 0f, 0f, null, UIManager.UpdateAbovePosition);
 

 
				} else { 
 
					toolBar.gameObject.SetActive(false);
 
				} 
 
			} 
 
		}
 

 		public override void OnDestory() { 

 
		}

		public override void Start() { 

		}

		public override void OnDisable() { 
 
			// new Action(RefreshTime) compares equal to the one added in OnEnable, because
			// delegate equality compares target and method.
			Tick.RemoveSecondsInvoke(new Action(RefreshTime));
 

 
			// Delegate.Remove drops one matching handler, undoing one Combine from OnEnable;
			// keeping the calls paired stops handlers from piling up across activations.
			UIEventListener.Get(this._jumpBtn).onClick = (UIEventListener.VoidDelegate)Delegate.Remove(UIEventListener.Get(this._jumpBtn).onClick, new UIEventListener.VoidDelegate(OnClickGoToGacha));
 

 
			UIEventListener.Get(this._helpBtn).onClick = (UIEventListener.VoidDelegate)Delegate.Remove(UIEventListener.Get(this._helpBtn).onClick, new UIEventListener.VoidDelegate(OnClickHelp));
 
			UIEventListener.Get(this._storeBtn).onClick = (UIEventListener.VoidDelegate)Delegate.Remove(UIEventListener.Get(this._storeBtn).onClick, new UIEventListener.VoidDelegate(OnClickGoToStore));
 

		}

		public override void OnEnable() { 
 
			Tick.AddSecondsInvoke(new Action(RefreshTime));
 

 
			// Combine appends, so a second OnEnable without an OnDisable in between would run the
			// handler twice per click.
			UIEventListener.Get(this._jumpBtn).onClick = (UIEventListener.VoidDelegate)Delegate.Combine(UIEventListener.Get(this._jumpBtn).onClick, new UIEventListener.VoidDelegate(OnClickGoToGacha));
 

 
			UIEventListener.Get(this._helpBtn).onClick = (UIEventListener.VoidDelegate)Delegate.Combine(UIEventListener.Get(this._helpBtn).onClick, new UIEventListener.VoidDelegate(OnClickHelp));
 
			UIEventListener.Get(this._storeBtn).onClick = (UIEventListener.VoidDelegate)Delegate.Combine(UIEventListener.Get(this._storeBtn).onClick, new UIEventListener.VoidDelegate(OnClickGoToStore));
 

		}

 
 		public void OnClickGoToGacha(GameObject btn) { 

 
 
			// A missing definition or a zero panelGoToId makes the click do nothing.
			if (base.activityInfo != null && base.activityInfo.definition != null && base.activityInfo.definition.panelGoToId > 0U) { 
 
				PanelGoToUtil.GoTo(base.activityInfo.definition.panelGoToId, null);
 
			} 
 
		}

 		public void OnClickGoToStore(GameObject btn) { 

 
			// Unlike the other two handlers there is no null check; base.activityInfo is passed to
			// the shop module as it is.
			UIManager.ShowModule(HotfixUIModuleName.ActivitySmallWindowShopPanel, base.activityInfo, false, null, null, AnimationOrTween.Direction.Toggle, true, false, 0);
 
		}
 
		public void OnClickHelp(GameObject btn) { 

 
 
			if (base.activityInfo != null && base.activityInfo.definition != null) { 

				// DesPanel receives two strings: a localized heading and the activity's des text.
				UIManager.ShowModule("DesPanel", new string[]
				{
				LangDefined.GetText("活动说明"),
				base.activityInfo.definition.des
				}, false, null, null, AnimationOrTween.Direction.Toggle, true, false, 0);
 
			} 
 
		}
 

 
 		public void RefreshTime() { 

 
 
			// Called every second while enabled; until an activity is set it does nothing.
			if (base.activityInfo != null) { 

				string timeText = string.Empty;
 
				ActivityManager.GetActivityTimeDes(out timeText, base.activityInfo, true);
 
				this._timeLabel.text = timeText;
 
			} 
 
		} 
 
	} 
 
}
