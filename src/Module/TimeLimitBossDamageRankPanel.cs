/*
 * Damage leaderboard panel for a boss activity. Init takes the ActivityInfo and builds the list
 * from the cached rank data. It asks the server again when the cache is missing or older than 300
 * seconds, and each rank reply received while enabled rebuilds the list. The player's own row uses
 * the cache's rank and score plus the current user profile. The other rows come from a pool of
 * items created from the TimeLimitBossRankItem prefab under the grid.
 */
using Qingame.XLua.RegisterPanel;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Rank;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
	[XLuaRegisterPanel("TimeLimitBossDamageRankPanel")]
	public class TimeLimitBossDamageRankPanel : IGameHotFixPanelInterface
	{
		private GameObject emptyLabel;
		private UIScrollView sv;
		private UIGrid grid;
		/// <summary>
		/// Row pool; rows are created on demand and only hidden, never removed.
		/// </summary>
		private List<TimeLimitBossDamageRankItem> Itemlist = new List<TimeLimitBossDamageRankItem>();
		private GameObject itemPrefab;
		private PrefabMount prefabMount;

		private TimeLimitBossDamageRankItem selfItem;
		private ActivityInfo info;
		private float lastReqTime = float.MinValue;

		public override void Awake()
		{
			prefabMount = transform.GetComponent<PrefabMount>();
			itemPrefab = prefabMount.GetGameObject("TimeLimitBossRankItem");
			emptyLabel = transform.Find("SubLabel").gameObject;
			sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
			grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
			var selfItemPanel = transform.Find("SelfItem").AddComponent<HotfixItem>();
			selfItemPanel.InitWithHotfixName(typeof(TimeLimitBossDamageRankItem).Name);
			selfItem = selfItemPanel.panel as TimeLimitBossDamageRankItem;
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			info = obj as ActivityInfo;
			RefreshRankList();
		}

		private TimeLimitBossDamageRankItem GetItem(int idx)
		{
			// A pooled row is reused when idx is within the pool; otherwise the prefab is added as
			// a grid child and wrapped in a HotfixItem.
			if (Itemlist.Count > idx)
			{
				return Itemlist[idx];
			}
			else
			{
				TimeLimitBossDamageRankItem item;
				var panel = NGUITools.AddChild(grid.gameObject, itemPrefab).AddComponent<HotfixItem>();
				item = panel.panel as TimeLimitBossDamageRankItem;
				// If the new HotfixItem has no hosted row yet, it is initialized with the row type
				// name and read again.
				if (item == null)
				{
					panel.InitWithHotfixName(typeof(TimeLimitBossDamageRankItem).Name);
					item = panel.panel as TimeLimitBossDamageRankItem;
				}
				Itemlist.Add(item);
				return item;
			}
		}

		private void RefreshRankList()
		{
			var rankList = ActivityManager.GetRank(info.id);
			if(rankList==null ||(TimeManager.GetServerLocalDateTime() - rankList.CacheTime).TotalSeconds > 300)
			{
				lastReqTime = Time.time;
				HotfixActivityManager.ReqRankInfo(info.id);
			}
			// Without cached data the player's own row shows rank 0 and score 0.
			var selfInfo = new RankInfo();
			if (rankList != null)
			{
				selfInfo.rank = rankList.rank;
				selfInfo.score = rankList.score;
			}
			else
			{
				selfInfo.rank = 0;
				selfInfo.score = 0;
			}
			selfInfo.userId = UserManager.roleId;
			selfInfo.name = UserManager.nickname;
			selfInfo.headPath = UserManager.headPath;
			selfInfo.headImgId = UserManager.HeadImgId;
			selfInfo.headBorder = UserManager.HeadBorderId;
			selfInfo.passHotData["TitleId"] = HotfixUserManager.titleId.ToString();
			selfItem.Init(selfInfo);
			if (rankList != null && rankList.list.Count > 0)
			{
				int i = 0;
				for (; i < rankList.list.Count; i++)
				{
					var item = GetItem(i);
					item.Init(rankList.list[i]);
				}
				// Rows past the list length are hidden; with 10 pooled rows and 6 entries, rows 6
				// to 9 are hidden.
				for (; i < Itemlist.Count; i++)
				{
					Itemlist[i].gameObject.SetActive(false);
				}
				grid.Reposition();
				emptyLabel.SetActive(false);
			}
			else
			{
				// An empty or missing list hides every pooled row and shows the empty label.
				for (int i = 0; i < Itemlist.Count; i++)
				{
					Itemlist[i].gameObject.SetActive(false);
				}
				emptyLabel.SetActive(true);
			}
		}

		public override void OnClose(GameObject button = null)
		{}

		public override void OnDestory()
		{}

		public override void Start()
		{}

		public override void OnDisable()
		{
			HotfixActivityManager.OnGetRankInfo -= OnGetRankInfo;
		}

		public override void OnEnable()
		{
			HotfixActivityManager.OnGetRankInfo += OnGetRankInfo;
		}

		/// <summary>
		/// Any rank reply reloads from the cache, whatever activity id it carries.
		/// </summary>
		private void OnGetRankInfo(uint activityId, uint? gid1)
		{
			RefreshRankList();
		}
	}
}
