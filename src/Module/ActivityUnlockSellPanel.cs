/*
 * Shows an activity's shop entries split into numbered groups, with one tab per group, where a
 * group opens once any entry of the group before it has been claimed. Awake finds the scene nodes
 * and sets up the recycled scroll view. Init builds the tabs from the activity's child
 * definitions, sets their lock flags, then selects the first tab. Selecting a tab stores its group
 * in _curGroup, and the time, extra-reward and shop-list refreshes all filter on that value. Award
 * and join events from ActivityManager, subscribed in OnEnable and removed in OnDisable, recompute
 * the tab locks.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
	internal class ActivityUnlockSellPanel : IGameHotFixActivityPanelInterface
	{
		/// <summary>
		/// Recycled list holding the shop entries of the selected group; RefreshShopItem rebuilds
		/// its contents.
		/// </summary>
		private HotfixCurrencyLoopScrollView _sv;

		private PrefabMount _prefabMount;

		private UILabel _timeLabel;

		private UILabel _desLabel;

		private GameObject _tabItemPrefab;

		/// <summary>
		/// Group number of the selected tab. It stays 0 until a tab is clicked, and GetDefGroup
		/// never returns 0, so no entry matches before then.
		/// </summary>
		private int _curGroup;

		private Transform _nodeParent;

		private UILabel _exRewardDes;

		private GameObject _helpBtn;

		/// <summary>
		/// One item per child of nodeContainer, created once by InitTab; list order is child order,
		/// which is also tab order.
		/// </summary>
		private List<ActivityUnlockNodeItem> _nodeTabList = new List<ActivityUnlockNodeItem>();

		/// <summary>
		/// Children that are not shop definitions get -1, so group comparisons skip them.
		/// </summary>
		private static int GetBaseDefGroup(BaseChildActivityDefinition baseDef)
		{
			ActivityShopDefinition activityShopDefinition = baseDef as ActivityShopDefinition;
			int result;
			if (activityShopDefinition == null)
			{
				result = -1;
			}
			else
			{
				result = ActivityUnlockSellPanel.GetDefGroup(activityShopDefinition);
			}
			return result;
		}

		/// <summary>
		/// Reads "group" from passHotData: "3" gives 3, while a missing key, text that is not a
		/// number, or "0" all give -1.
		/// </summary>
		private static int GetDefGroup(ActivityShopDefinition def)
		{
			string s;
			uint num = 0u;
			bool flag = def.passHotData.TryGetValue("group", out s) && uint.TryParse(s, out num) && num > 0u;
			int result;
			if (flag)
			{
				result = (int)num;
			}
			else
			{
				result = -1;
			}
			return result;
		}

		public static bool VerifyGroupLockSub(ActivityInfo activityInfo, ActivityShopDefinition def)
		{
			int defGroup = ActivityUnlockSellPanel.GetDefGroup(def);
			return ActivityUnlockSellPanel.VerifyGroupLock(activityInfo, defGroup);
		}

		/// <summary>
		/// Returns true when the group is open, and RefreshTabState inverts it into isLock. Group 1
		/// is always open; group N is open once any shop child of group N-1 has a positive count in
		/// getAwardDict under its subId. For example, group 3 is open if some group-2 entry has a
		/// count of 1.
		/// </summary>
		public static bool VerifyGroupLock(ActivityInfo activityInfo, int curGroup)
		{
			bool flag = curGroup == 1;
			bool result;
			if (flag)
			{
				result = true;
			}
			else
			{
				for (int i = 0; i < activityInfo.definition.childList.Count; i++)
				{
					ActivityShopDefinition activityShopDefinition = activityInfo.definition.childList[i] as ActivityShopDefinition;
					bool flag2 = activityShopDefinition != null && ActivityUnlockSellPanel.GetDefGroup(activityShopDefinition) == curGroup - 1;
					if (flag2)
					{
						int num;
						bool flag3 = activityInfo.getAwardDict.TryGetValue(activityShopDefinition.subId, out num) && num > 0;
						if (flag3)
						{
							return true;
						}
					}
				}
				result = false;
			}
			return result;
		}

		/// <summary>
		/// The item prefab is registered as an ActivityUnlockSellItem hotfix before the scroll view
		/// is configured, and the cell size comes from the scene's Grid.
		/// </summary>
		public override void Awake()
		{
			this._prefabMount = base.transform.GetComponent<PrefabMount>();
			GameObject itemPrefab = this._prefabMount.GetGameObject("ActivityUnlockSellItem");
			itemPrefab.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(ActivityUnlockSellItem).Name;
			this._sv = base.transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
			UIGrid grid = base.transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
			this._sv.ConfigScrollView(itemPrefab, ArrangeDirection.Down, grid.cellWidth, grid.cellHeight, 0f, 3, false);
			this._sv.GetComponent<UIPanel>().addOrder = 2;
			this._nodeParent = base.transform.Find("nodeContainer");
			this._timeLabel = base.transform.Find("TimeLabel").GetComponent<UILabel>();
			this._desLabel = base.transform.Find("DesLabel").GetComponent<UILabel>();
			this._exRewardDes = base.transform.Find("exRewardDes").GetComponent<UILabel>();
			this._helpBtn = base.transform.Find("helpBtn").gameObject;
		}

		public override void Init(ActivityInfo info)
		{
			// Only the first child is checked. If it is a shop definition without a valid group,
			// the panel returns and builds no tabs or items. An empty list, or a first child of
			// another type, still goes on.
			if (info.definition.childList != null && info.definition.childList.Count > 0 && info.definition.childList[0] is ActivityShopDefinition)
			{
				ActivityShopDefinition def = info.definition.childList[0] as ActivityShopDefinition;
				int defGroup = ActivityUnlockSellPanel.GetDefGroup(def);
				if (defGroup == -1)
				{
					return;
				}
			}
			// Order matters: tabs must have their Group from InitTab before RefreshTabState reads
			// it, and selection comes last.
			this.ResInit();
			this.InitTab();
			this.RefreshTabState();
			this.ResetTabSelet();
		}

		private void RefreshActivityTime()
		{
			// The label stays hidden if there is no activity data. The tick handler is removed
			// before it is added, so repeated tab clicks keep a single per-second callback.
			this._timeLabel.gameObject.SetActive(false);
			if (base.activityInfo != null && base.activityInfo.definition != null)
			{
				this._desLabel.text = base.activityInfo.definition.des;
				this.SecondsInvoke();
				this._timeLabel.gameObject.SetActive(true);
				Tick.RemoveSecondsInvoke(new Action(this.SecondsInvoke));
				Tick.AddSecondsInvoke(new Action(this.SecondsInvoke));
			}
		}

		/// <summary>
		/// A claim can open the next group, so the tabs are rebuilt and their locks recomputed.
		/// </summary>
		private void OnGetActivityAwardEvent(uint id, uint subId, string type)
		{
			this.InitTab();
			this.RefreshTabState();
		}

		private void InitTab()
		{
			// Tab items are created only on the first call; later calls reuse them.
			if (this._nodeTabList.Count == 0)
			{
				for (int i = 0; i < this._nodeParent.childCount; i++)
				{
					GameObject go = this._nodeParent.GetChild(i).gameObject;
					HotfixItem hotfixItem = go.AddComponent<HotfixItem>();
					hotfixItem.InitWithHotfixName(typeof(ActivityUnlockNodeItem).Name);
					ActivityUnlockNodeItem item = hotfixItem.panel as ActivityUnlockNodeItem;
					this._nodeTabList.Add(item);
				}
			}
			// A new tab starts whenever a child's group differs from the previous valid child's
			// group, so children must be listed grouped together. Groups 1,1,2,2,3 give tabs
			// 1,2,3, while 1,2,1 gives three tabs with group 1 twice. Groups beyond the number of
			// nodes are counted but get no tab.
			int tabCount = 0;
			int lastGroup = -1;
			for (int j = 0; j < base.activityInfo.definition.childList.Count; j++)
			{
				int baseDefGroup = ActivityUnlockSellPanel.GetBaseDefGroup(base.activityInfo.definition.childList[j]);
				if (baseDefGroup != -1 && baseDefGroup != lastGroup)
				{
					if (tabCount < this._nodeTabList.Count)
					{
						ActivityUnlockNodeItem activityUnlockNodeItem = this._nodeTabList[tabCount];
						activityUnlockNodeItem.gameObject.SetActive(true);
						activityUnlockNodeItem.Init((uint)baseDefGroup);
					}
					lastGroup = baseDefGroup;
					tabCount++;
				}
			}
			// Nodes not used by a group are hidden.
			for (int k = tabCount; k < this._nodeTabList.Count; k++)
			{
				this._nodeTabList[k].gameObject.SetActive(false);
			}
			// The handler is removed and then added, because InitTab runs again after every award
			// event and would otherwise stack click handlers.
			foreach (ActivityUnlockNodeItem nodeTab in this._nodeTabList)
			{
				UIEventListener.Get(nodeTab.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnClickTab);
				UIEventListener.Get(nodeTab.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClickTab);
			}
		}

		private void RefreshTabState()
		{
			// Hidden tabs are updated too, using whatever Group they last held.
			foreach (ActivityUnlockNodeItem current in this._nodeTabList)
			{
				current.isLock = !ActivityUnlockSellPanel.VerifyGroupLock(base.activityInfo, (int)current.Group);
			}
		}

		/// <summary>
		/// Uses the first shop child of the selected group that has all three exGet keys, then
		/// stops. If none has them, the label keeps the previous tab's text. The cast below cannot
		/// fail, because only shop children get a group other than -1.
		/// </summary>
		public void RefreshExRewardAwardDes()
		{
			for (int i = 0; i < base.activityInfo.definition.childList.Count; i++)
			{
				if (ActivityUnlockSellPanel.GetBaseDefGroup(base.activityInfo.definition.childList[i]) == this._curGroup)
				{
					ActivityShopDefinition activityShopDefinition = base.activityInfo.definition.childList[i] as ActivityShopDefinition;
					string exGetType;
					string exGetId = null;
					string exGetNum = null;
					if (activityShopDefinition.passHotData.TryGetValue("exGetType", out exGetType) && activityShopDefinition.passHotData.TryGetValue("exGetId", out exGetId) && activityShopDefinition.passHotData.TryGetValue("exGetNum", out exGetNum))
					{
						ActivityItemList awardListWithRatio = new ActivityItemList(exGetType, exGetId, exGetNum);
						string exRewardText = "";
						for (int j = 0; j < awardListWithRatio.list.Count; j++)
						{
							// Only entries of type 5 are listed; each adds "namexcount " with a
							// trailing space, such as a name "Gem" with count 10 giving "Gemx10 ".
							if (awardListWithRatio.list[j].type == 5)
							{
								exRewardText = exRewardText + ItemDefined.GetInstance().GetItemName(awardListWithRatio.list[j].id) + "x" + awardListWithRatio.list[j].count.ToString() + " ";
							}
						}
						this._exRewardDes.text = exRewardText;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Adds one entry for each shop child in the selected group, in childList order, and passes
		/// it to the item under the "info" key.
		/// </summary>
		public void RefreshShopItem()
		{
			if (base.activityInfo != null)
			{
				List<HotfixCurrencyLoopBaseInfo> list = new List<HotfixCurrencyLoopBaseInfo>();
				for (int i = 0; i < base.activityInfo.definition.childList.Count; i++)
				{
					ActivityShopDefinition baseDef = base.activityInfo.definition.childList[i] as ActivityShopDefinition;
					if (baseDef != null && ActivityUnlockSellPanel.GetDefGroup(baseDef) == this._curGroup)
					{
						ActivityShopItemInfo activityShopItemInfo = new ActivityShopItemInfo();
						activityShopItemInfo.activityInfo = base.activityInfo;
						activityShopItemInfo.activityDef = baseDef;
						HotfixCurrencyLoopBaseInfo item = new HotfixCurrencyLoopBaseInfo
						{
							hotfixExtendedDict = new Dictionary<string, object>
							{

								{
									"info",
									activityShopItemInfo
								}
							}
						};
						list.Add(item);
					}
				}
				this._sv.Init(list, -1, false);
			}
		}

		private void ResetTabSelet()
		{
			// Selects the first tab by simulating a click, so the same refresh path runs as for a
			// user click.
			if (this._nodeTabList.Count > 0)
			{
				this.OnClickTab(this._nodeTabList[0].gameObject);
			}
		}

		public override void CompleteTitle(GameObject go)
		{
		}

		public override void CompleteBg(GameObject go)
		{
		}

		public override void OnDestory()
		{
		}

		public override void Start()
		{
		}

		public override void ActivityListInfoToReset()
		{
		}

		/// <summary>
		/// Mirrors OnEnable. A new delegate for the same method and target compares equal, so each
		/// -= removes the earlier subscription.
		/// </summary>
		public override void OnDisable()
		{
			Tick.RemoveSecondsInvoke(new Action(this.SecondsInvoke));
			UIEventListener.Get(this._helpBtn).onClick -= new UIEventListener.VoidDelegate(this.OnClickHelp);
			foreach (ActivityUnlockNodeItem nodeTab in this._nodeTabList)
			{
				UIEventListener.Get(nodeTab.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnClickTab);
			}
			ActivityManager.OnGetActivityAwardEvent -= new Action<uint, uint, string>(this.OnGetActivityAwardEvent);
			ActivityManager.OnJoinActivityEvent -= new Action<uint, uint, string, int?>(this.OnJoinActivity);
		}

		public override void OnEnable()
		{
			UIEventListener.Get(this._helpBtn).onClick += new UIEventListener.VoidDelegate(this.OnClickHelp);
			foreach (ActivityUnlockNodeItem nodeTab in this._nodeTabList)
			{
				UIEventListener.Get(nodeTab.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClickTab);
			}
			ActivityManager.OnGetActivityAwardEvent += new Action<uint, uint, string>(this.OnGetActivityAwardEvent);
			ActivityManager.OnJoinActivityEvent += new Action<uint, uint, string, int?>(this.OnJoinActivity);
		}

		/// <summary>
		/// Opens the description module with a localized title and the activity's description text.
		/// </summary>
		private void OnClickHelp(GameObject btn)
		{
			if (base.activityInfo != null && base.activityInfo.definition != null)
			{
				UIManager.ShowModule("DesPanel", new string[]
				{
					LangDefined.GetText("活动说明"),
					base.activityInfo.definition.des
				});
			}
		}

		/// <summary>
		/// Joining can change the state that the lock check reads, so only the lock flags are
		/// recomputed; the tabs are not rebuilt.
		/// </summary>
		private void OnJoinActivity(uint arg1, uint arg2, string arg3, int? arg4)
		{
			this.RefreshTabState();
		}

		/// <summary>
		/// Called once a second while the tick is registered, to refresh the remaining-time text.
		/// </summary>
		private void SecondsInvoke()
		{
			string timeDes = string.Empty;
			ActivityManager.GetActivityTimeDes(out timeDes, base.activityInfo, true);
			this._timeLabel.text = timeDes;
		}

		private void OnClickTab(GameObject go)
		{
			// Only the tab whose object matches is marked selected. A click on an unknown object
			// deselects every tab and leaves _curGroup unchanged.
			for (int i = 0; i < this._nodeTabList.Count; i++)
			{
				if (go == this._nodeTabList[i].gameObject)
				{
					this._nodeTabList[i].isSelect = true;
					this._curGroup = (int)this._nodeTabList[i].Group;
				}
				else
				{
					this._nodeTabList[i].isSelect = false;
				}
			}
			this.RefreshActivityTime();
			this.RefreshExRewardAwardDes();
			this.RefreshShopItem();
		}

		/// <summary>
		/// The resource toolbar is shown only when the activity lists title items, and is hidden
		/// otherwise.
		/// </summary>
		private void ResInit()
		{
			Transform toolBar = base.transform.Find("ResourcesToolBar");
			if (toolBar != null)
			{
				if (base.activityInfo != null && base.activityInfo.definition.titleItemId != null && base.activityInfo.definition.titleItemId.Length > 0)
				{
					toolBar.gameObject.SetActive(true);
					toolBar.transform.localPosition = new Vector3(500f, 316f);
					List<ResourcesBarItemInfo> list = ComponentUtil.CreateResourceBar(base.activityInfo.definition.titleItemId);
					ResourcesToolBarInfo info = new ResourcesToolBarInfo
					{
						parent = toolBar.gameObject,
						infoList = list
					};
					uint[] relationIds = base.activityInfo.definition.relationIds;
					if (relationIds != null)
					{
						// Related activities are paired by index with the resource entries, up to
						// the shorter length; with 3 resources and 2 ids, only the first two
						// entries are checked.
						int pairCount = Math.Min(list.Count, relationIds.Length);
						for (int i = 0; i < pairCount; i++)
						{
							uint id = relationIds[i];
							ActivityInfo acinfo = ActivityManager.GetActivityInfo(id);
							// Only a related activity of type "shop" with child definitions gets
							// an add-button callback, which opens its exchange panel.
							if (acinfo != null && acinfo.definition.type == "shop" && acinfo.definition.childList != null && acinfo.definition.childList.Count > 0)
							{
								// acinfo is declared inside the loop, so each closure captures its
								// own activity. The id passed to the button is ignored.
								list[i].addButtonBack = delegate(uint id2)
								{
									UIManager.ShowModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel, acinfo);
								};
							}
						}
					}
					// The widget key includes the host panel's name, so each panel keeps its own
					// toolbar instance.
					UIManager.ShowWidget("ResourcesToolBar", base.panel.gameObject.name + "ResourcesToolBar", info, "c", 0f, 0f);
				}
				else
				{
					toolBar.gameObject.SetActive(false);
				}
			}
		}
	}
}
