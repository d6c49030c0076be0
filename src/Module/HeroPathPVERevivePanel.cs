/*
 * Lists the heroes whose health is below full or who are dead, in a vertical looping scroll, along
 * with the revive item's name, icon and owned count. Confirming checks that heroes are listed and
 * that the item is owned, then shows an alert whose callback sends a revive request to
 * HeroPathPVEManager. When ItemManager reports a use of the revive item, the panel tells the
 * manager to revive every hero and hides itself. Init fills showItem, which OnClickConfirm reads,
 * so Init must run before the button can be used.
 */
using System.Collections.Generic;
using UnityEngine;
using JetBrains.Annotations;
using Dalnoro;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.UI;
using Dalnoro.App;
using Dalnoro.App.HeroPathPVE;

namespace Dalnoro.Module
{
	internal class HeroPathPVERevivePanel : IGameHotFixPanelInterface
	{
		private HotfixCurrencyLoopScrollView _sv;

		public List<HeroPathHeroInfo> _datas;
		/// <summary>
		/// Filled in Init with the heroes that need reviving, and used by OnClickConfirm to refuse
		/// when nothing is listed.
		/// </summary>
		private List<HeroPathHeroInfo> showItem;


		private PrefabMount _perfabMount;

        private GameObject _heroReviveItem;
        private UILabel _NoHeroLabel;
        private UIScrollView _HeroScrollViewSv;
        private UIGrid _HeroScrollViewGrid;
        private GameObject _confirmBtn;
        private UILabel _desLabel;
        private ItemIconLoad _costIcon;
        private UILabel _costLabel;
        public override void Awake()
		{
            _perfabMount = transform.GetComponent<PrefabMount>();
            _heroReviveItem = _perfabMount.GetGameObject("HeroReviveItem");
            _NoHeroLabel = transform.Find("_NoHeroLabel").GetComponent<UILabel>();
			_HeroScrollViewSv = transform.Find("_HeroScrollView").GetComponent<UIScrollView>();
			_HeroScrollViewGrid = transform.Find("_HeroScrollView/Grid").GetComponent<UIGrid>();
			_confirmBtn = transform.Find("_confirmBtn").gameObject;
			_desLabel = transform.Find("_desLabel").GetComponent<UILabel>();
			_costLabel = transform.Find("_costLabel").GetComponent<UILabel>();
			_costIcon = transform.Find("_costIcon").AddComponent<ItemIconLoad>();



            _sv = _HeroScrollViewSv.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            
            // Vertical layout with cell size and per-line count taken from the prefab's grid.
            _sv.ConfigScrollView(_heroReviveItem, ArrangeDirection.Vertical, _HeroScrollViewGrid.cellWidth, _HeroScrollViewGrid.cellHeight, 0,
            _HeroScrollViewGrid.maxPerLine);
        }

		public override void Init([CanBeNull] object obj = null, bool isResume = false)
		{
            _desLabel.text = string.Format(LangDefined.GetText("消耗  {0}*1 可复活所有已阵亡的英雄，并将所有英雄的血量回复至100%"),
                ItemDefined.GetInstance().GetItemName(HeroPathPVEManager.ReviveItemId));
			_costIcon.Init(HeroPathPVEManager.ReviveItemId);
			// Shows how many revive items the player owns, not the cost. The cost of one is
			// written in _desLabel.
			_costLabel.text = string.Format("x{0}", ItemManager.GetItemCount(HeroPathPVEManager.ReviveItemId));
			showItem = new List<HeroPathHeroInfo>();
			foreach(var hero in HeroPathPVEManager.heros)
            {
				// Includes a hero that is damaged or flagged dead, unlike the main panel's check,
				// which looks only at hpRatio.
				if (hero.hpRatio < 1 || hero.isDie)
				{
					showItem.Add(hero);
				}
			}
			RefreshList(showItem);
			//作用:刷新ScrollViewShow
		}
		/// <summary>
		/// Wraps each hero under the "info" key of hotfixExtendedDict so the item prefab can read
		/// it. An empty list shows the no-hero label and hides the scroll view instead of calling
		/// Init.
		/// </summary>
		public void RefreshList(List<HeroPathHeroInfo> data)
		{
			if (data.Count > 0)
			{
				List<HotfixCurrencyLoopBaseInfo> baseInfos = new List<HotfixCurrencyLoopBaseInfo>();
				for (int i = 0; i < data.Count; i++)
				{
                    var info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>(1);
                    info.hotfixExtendedDict["info"] = data[i];
                    baseInfos.Add(info);
				}
				_NoHeroLabel.gameObject.SetActive(false);
				_sv.gameObject.SetActive(true);
                _sv.Init(baseInfos, -1, false);
			}
			else
			{
				_NoHeroLabel.gameObject.SetActive(true);
                _sv.gameObject.SetActive(false);
			}

		}

		public override void OnClose(GameObject button = null)
		{
		}

		public override void OnEnable()
		{
			UIEventListener.Get(_confirmBtn).onClick += OnClickConfirm;
			ItemManager.OnUseItemEvent += OnUseItemCallback;
        }

        public override void OnDisable()
		{
			UIEventListener.Get(_confirmBtn).onClick -= OnClickConfirm;
			ItemManager.OnUseItemEvent -= OnUseItemCallback;
		}

		/// <summary>
		/// Responds to any use of the revive item, whatever the count. The manager applies the
		/// revive locally, then the panel closes.
		/// </summary>
		private void OnUseItemCallback(uint itemId, long count, uint arg3)
		{
			if (itemId == HeroPathPVEManager.ReviveItemId)
			{
				HeroPathPVEManager.RevieAllHero();
				UIManager.HideModule(HotfixUIModuleName.HeroPathPVERevivePanel);
			}
		}

		public override void Start()
		{
		}

		public override void OnDestory()
		{
		}


		/// <summary>
		/// The alert callback only sends the request and does not close the panel. Closing happens
		/// in OnUseItemCallback once the item-use event arrives.
		/// </summary>
		public void OnClickConfirm(GameObject btn)
		{
			if (showItem.Count == 0)
			{
				UIManager.ShowFloatTips(LangDefined.GetText("没有可复活的英雄"));
				return;
			}
			if (ItemManager.GetItemCount(HeroPathPVEManager.ReviveItemId) > 0)
			{
				UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否消耗{0}*{1}，将所有阵亡的英雄复活并将所有英雄的血量回复至{2}?"),
					ItemDefined.GetInstance().GetItemName(HotProjectDefined.heroPathPVEReviveItemId), 1, "100%"), q =>
				{
					HeroPathPVEManager.ReqRevive();
				}, null);
			}
			else
				UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足"), ItemDefined.GetInstance().GetItemName(HeroPathPVEManager.ReviveItemId)));
		}

	}
}
