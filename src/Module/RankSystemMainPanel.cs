/*
 * Builds the rank screen: a tab list on the left and, on the right, whichever view fits the
 * selected tab. Init turns RankSystemManager.ranksDataList into tab items; selecting a tab calls
 * RefreshRight. RefreshRight fills sv1 with normal rows for tab types 1 and 4, sv2 with camp rows
 * for type 2, or shows the guild war sub panel for type 3. The guild war view reads the
 * GuildWarIndivia list from RankManager, either straight away or when RankManager reports it back.
 * A "no ranking" label is created once in Init and shown when that list is empty.
 */
using SLua;
using Dalnoro.App.AncientWars;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System.Collections.Generic;

using UnityEngine;

namespace Dalnoro.Module
{
	using Dalnoro.App.Arena;

	[CustomLua]
	internal class RankSystemMainPanel : IGameHotFixPanelInterface
	{
		HotfixCurrencyLoopScrollView tabSV;
		HotfixCurrencyLoopScrollView sv1;
		HotfixCurrencyLoopScrollView sv2;
		GuildWarRankSubPanel _guildWarSubPanel;
		GameObject helpBtn;

		UILabel _noLabel;

		/// <summary>
		/// Each scroll view gets its template from PrefabMount, with hotfixName set so its loop
		/// items run the named class. A grid maxPerLine of 0 is passed as 1 so every line holds at
		/// least one item.
		/// </summary>
		public override void Awake()
		{
			PrefabMount mount = transform.GetComponent<PrefabMount>();
			GameObject tabItem = mount.GetGameObject("TabItem");
			tabItem.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(RankSystemMainTabItem).Name;
			tabSV = transform.Find("Left/TabsSV").AddComponent<HotfixCurrencyLoopScrollView>();
			UIGrid tabGrid = tabSV.transform.Find("Grid").GetComponent<UIGrid>();
			tabSV.GetComponent<UIPanel>().addOrder = 3;
			tabSV.ConfigScrollView(tabItem, ArrangeDirection.Vertical, tabGrid.cellWidth, tabGrid.cellHeight, 0, tabGrid.maxPerLine == 0 ? 1 : tabGrid.maxPerLine);

			GameObject rankNormalItem = mount.GetGameObject("RankTypeItem");
			rankNormalItem.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(RankSystemMainNormalItem).Name;
			sv1 = transform.Find("Right/ScrollView1").AddComponent<HotfixCurrencyLoopScrollView>();
			UIGrid rankGrid = sv1.transform.Find("Grid").GetComponent<UIGrid>();
			sv1.GetComponent<UIPanel>().addOrder = 3;
			sv1.ConfigScrollView(rankNormalItem, ArrangeDirection.Vertical, rankGrid.cellWidth, rankGrid.cellHeight, 0, rankGrid.maxPerLine == 0 ? 1 : rankGrid.maxPerLine);

			GameObject campNormalItem = mount.GetGameObject("RankCampTypeItem");
			campNormalItem.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(RankSystemMainCampItem).Name;
			sv2 = transform.Find("Right/ScrollView2").AddComponent<HotfixCurrencyLoopScrollView>();
			UIGrid campGrid = sv2.transform.Find("Grid").GetComponent<UIGrid>();
			sv2.GetComponent<UIPanel>().addOrder = 3;
			sv2.ConfigScrollView(campNormalItem, ArrangeDirection.Vertical, campGrid.cellWidth, campGrid.cellHeight, 0, campGrid.maxPerLine == 0 ? 1 : campGrid.maxPerLine);

			// The guild war sub panel is created through HotfixItem, and its own row template is
			// handed over here.
			_guildWarSubPanel = transform.Find("Right/GuildWarSubPanel").AddComponent<HotfixItem>().InitWithHotfixName(typeof(GuildWarRankSubPanel).Name).panel as GuildWarRankSubPanel;
			GameObject itemObject = mount.GetGameObject("GuildWarNewRankItem");
			itemObject.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(GuildWarNewRankItem).Name;
			_guildWarSubPanel.SetItemObject(itemObject);

			helpBtn = transform.Find("HelpButton").gameObject;

			maskClickClose = false;
		}

		/// <summary>
		/// Clears the request cache first so rows request fresh lists again. Tab items carry only
		/// an "Info" key. Ancient wars tabs (type 4) appear only when IsShowRankMain allows. With a
		/// null or empty list the tab view is not filled and no label is made.
		/// </summary>
		public override void Init(object obj = null, bool isResume = false)
		{
			RankSystemManager.ClearRankReqCache();
			List<RSRanksData> ranksDataList = RankSystemManager.ranksDataList;
			if((ranksDataList != null) && (ranksDataList.Count > 0))
			{
				List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
				for (int i = 0; i < ranksDataList.Count; i++)
				{
					if (ranksDataList[i].type == 4)
					{
						if (AncientWarsManager.IsShowRankMain())
						{
							var info = new HotfixCurrencyLoopBaseInfo();
							info.hotfixExtendedDict = new Dictionary<string, object>();
							info.hotfixExtendedDict.Add("Info", ranksDataList[i]);
							infos.Add(info);
						}
					}
					else
					{
						var info = new HotfixCurrencyLoopBaseInfo();
						info.hotfixExtendedDict = new Dictionary<string, object>();
						info.hotfixExtendedDict.Add("Info", ranksDataList[i]);
						infos.Add(info);
					}
				}

				tabSV.Init(infos);

				// The label is cloned from a label under the tab view, so it shares that label's
				// font. It is made once, resized, placed 90 units right, and hidden until
				// RefreshRankInfo finds an empty list.
				var label = tabSV.GetComponentInChildren<UILabel>();
				if (label != null)
				{
					if (_noLabel == null)
					{
						GameObject noLabelGo = NGUITools.AddChild(this.gameObject, label.gameObject);
						this._noLabel = noLabelGo.GetComponent<UILabel>();
						this._noLabel.text = LangDefined.GetText("暂无排行榜");
						this._noLabel.width = 500;
						this._noLabel.height = 30;
						this._noLabel.fontSize = 30;
						this._noLabel.depth = 200;
						this._noLabel.transform.localPosition = new Vector3(90f, 0f, 0f);

						this._noLabel.gameObject.SetActive(false);
					}
				}
			}
		}

		public override void OnClose(UnityEngine.GameObject button = null)
		{

		}

		public override void OnDestory()
		{

		}

		public override void OnDisable()
		{
			UIEventListener.Get(helpBtn).onClick -= OnHelpClick;
			tabSV.OnItemSelectEvent -= TabSV_OnItemSelectEvent;
			RankManager.OnRankListBack -= RankManager_OnRankListBack;
		}

		public override void OnEnable()
		{
			UIEventListener.Get(helpBtn).onClick += OnHelpClick;
			tabSV.OnItemSelectEvent += TabSV_OnItemSelectEvent;
			RankManager.OnRankListBack += RankManager_OnRankListBack;
		}

		/// <summary>
		/// Only the guild war reply matters here; each row handles its own rank type.
		/// </summary>
		void RankManager_OnRankListBack(RankType type)
		{
			if ((uint)type == (uint)RankType.GuildWarIndivia)
			{
				RefreshRankInfo();
			}
		}

		/// <summary>
		/// Fills the right side first, then for an ancient wars tab sends one batched request. The
		/// batch covers every rank type that has no cached data and a known type info. Rows refresh
		/// when AncientWarsRankManager reports back.
		/// </summary>
		void TabSV_OnItemSelectEvent(GameObject go, bool flag)
		{
			RSRanksData data = tabSV.selectInfo.hotfixExtendedDict["Info"] as RSRanksData;
			if (data != null)
			{
				RefreshRight(data);
				if (data.type == 4 && data.rankTypes != null)
				{
					List<AncientWarsRankType> requestTypes = new List<AncientWarsRankType>();
					for (int j = 0; j < data.rankTypes.Length; j++)
					{
						uint rankType = data.rankTypes[j];
						if (!AncientWarsRankManager.HasRankListData(rankType))
						{
							AncientWarsRankType rtype = AncientWarsRankManager.GetTypeInfo(rankType);
							if (rtype != null)
							{
								requestTypes.Add(rtype);
							}
						}
					}
					if (requestTypes.Count > 0)
					{
						AncientWarsRankManager.RequestRankList(requestTypes, true, true, true);
					}
				}
			}
		}

		void OnHelpClick(GameObject go)
		{
			UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("RankSystemDes"));
		}

		public override void Start()
		{

		}

		/// <summary>
		/// 刷新右侧的活动列表，动态加载等
		/// </summary>
		/// <param name="data"></param>
		void RefreshRight(RSRanksData data)
		{
			if (this._noLabel != null)
			{
				this._noLabel.gameObject.SetActive(false);
			}

			// Each rank type becomes one row carrying the "RankType" and "Info" keys that
			// RankSystemMainNormalItem.Init reads. For example, rankTypes {5, 9} give two rows
			// sharing the same tab data.
			if (data != null && data.rankTypes != null)
			{
				List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
				for (int i = 0; i < data.rankTypes.Length; i++)
				{
					var info = new HotfixCurrencyLoopBaseInfo();
					info.hotfixExtendedDict = new Dictionary<string, object>();
					info.hotfixExtendedDict.Add("RankType", data.rankTypes[i]);
					info.hotfixExtendedDict.Add("Info", data);

					infos.Add(info);
				}

				// A type outside 1 to 4 leaves the current visibility as it was.
				if (data.type == 1)        //个人
				{
					sv2.gameObject.SetActive(false);
					sv1.gameObject.SetActive(true);
					_guildWarSubPanel.gameObject.SetActive(false);
					sv1.Init(infos);
				}
				else if (data.type == 2)    //阵营
				{
					sv1.gameObject.SetActive(false);
					sv2.gameObject.SetActive(true);
					_guildWarSubPanel.gameObject.SetActive(false);
					sv2.Init(infos);
				}
				else if (data.type == 3)    //公会战
				{
					sv1.gameObject.SetActive(false);
					sv2.gameObject.SetActive(false);
					_guildWarSubPanel.gameObject.SetActive(true);
					TryRefresh();
				}
				else if (data.type == 4)    //古神战
				{
					sv2.gameObject.SetActive(false);
					sv1.gameObject.SetActive(true);
					_guildWarSubPanel.gameObject.SetActive(false);
					sv1.Init(infos);
				}
			}
		}

		/// <summary>
		/// A cached list is shown at once. Otherwise the reply arrives later through
		/// RankManager_OnRankListBack, which calls RefreshRankInfo.
		/// </summary>
		void TryRefresh()
		{
			if (RankManager.HasRankListData(RankType.GuildWarIndivia))
			{
				RefreshRankInfo();
			}
			else
			{
				RankManager.RequestRankList(RankType.GuildWarIndivia);
			}
		}

		/// <summary>
		/// Marks the panel open for this type. A non-empty list fills the sub panel; an empty one
		/// hides the sub panel and shows the no-ranking label, if it was created.
		/// </summary>
		void RefreshRankInfo()
		{
			uint type = (uint)RankType.GuildWarIndivia;
			RankInfoList<RankInfo> result = RankManager.GetRankList<RankInfo>((RankType)type);
			RankSystemManager.SetPanelOpen(type);
			if (this._noLabel != null)
			{
				this._noLabel.gameObject.SetActive(false);
			}

			if (result.list != null && result.list.Count != 0)
			{
				_guildWarSubPanel.gameObject.SetActive(true);
				_guildWarSubPanel.Init(result);
			}
			else
			{
				_guildWarSubPanel.gameObject.SetActive(false);
				if (this._noLabel != null)
				{
					this._noLabel.gameObject.SetActive(true);
				}
			}
		}
	}
}
