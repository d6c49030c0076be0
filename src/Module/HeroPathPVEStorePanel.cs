/*
 * Store panel for one HeroPathPVE node. It creates or reuses one HeroPathPVEShopItem per shop
 * entry of the node. While the player toggles entries, it checks the combined cost of the
 * selection against owned items. On confirm it asks for confirmation and sends the selected
 * 1-based positions through ReqEnterNode. The panel closes itself when OnNodeAction reports this
 * node's group and idx.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.Loader;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using hot;

namespace Dalnoro.Module
{
    public class HeroPathPVEStorePanel : IGameHotFixPanelInterface
    {

		/// <summary>
		/// Grows on demand and never shrinks; entries beyond the node's shop list are hidden rather
		/// than destroyed.
		/// </summary>
		private List<HeroPathPVEShopItem> items = new List<HeroPathPVEShopItem>();

		private HeroPathPVENode _node;

		private GameObject confirmSp;
		private UILabel _confirmLabel;
		private PrefabMount _perfabMount;
		private GameObject _heroPathPVEShopItem;
		private UIScrollView _ShopItemScrollViewSv;
		private UIGrid _ShopItemScrollViewGrid;
		private GameObject _confirmBtn;
		private UILabel _desLabel;
		private void GenAwake ()
		{
			_perfabMount = GetComponent<PrefabMount>();
			_heroPathPVEShopItem = _perfabMount.GetGameObject("HeroPathPVEShopItem");
			#region
			_ShopItemScrollViewSv = transform.Find("_ShopItemScrollView").GetComponent<UIScrollView>();
			_ShopItemScrollViewGrid = transform.Find("_ShopItemScrollView/Grid").GetComponent<UIGrid>();
			#endregion
			#region
			_confirmBtn = transform.Find("_confirmBtn").gameObject;
			#endregion
			#region
			_desLabel = transform.Find("_desLabel").GetComponent<UILabel>();
			#endregion
		}
        public override void Awake()
        {
            GenAwake();
			_confirmLabel = transform.Find("_confirmBtn/_confirmLabel").GetComponent<UILabel>();
			confirmSp = transform.Find("_confirmBtn/sprite2").gameObject;
        }

        /// <summary>
        /// Reused entries may still be toggled from the previous node, so selection is cleared and
        /// the button is reset to the leave state.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            _node = obj as HeroPathPVENode;
			RefreshList();
			foreach (var item in items)
			{
				item.Selected = false;
			}
			RefreshBtnState(0);
        }

		/// <summary>
		/// Returns an existing entry, or instantiates the prefab under the grid, wraps it in a
		/// HotfixItem and wires its click. A new entry is appended, so callers must ask for indexes
		/// in order. Example: with 3 entries, GetItem(3) creates the fourth.
		/// </summary>
		public HeroPathPVEShopItem GetItem(int idx)
		{
			if (items.Count > idx)
				return items[idx];
			var go = NGUITools.AddChild(_ShopItemScrollViewGrid.transform, this._heroPathPVEShopItem);
			var item = go.GetOrAddHComponent<HotfixItem>();;
            item.InitWithHotfixName(typeof(HeroPathPVEShopItem).Name);
            var script = item.panel as HeroPathPVEShopItem;
			items.Add(script);
			script.OnClickItem = OnClickItem;
			return script;
		}

		public void RefreshList()
		{
			var list = _node.shopItems;
			for(var i = 0; i < list.Count; i++)
			{
				var item = GetItem(i);
				item.gameObject.SetActive(true);
				// Passes the 1-based position as idx, the same numbering OnClickConfirmBtn sends.
				item.Init(_node.shopItems[i], _node, i + 1);
			}
            for (var i = list.Count; i < items.Count; i++)
            {
                items[i].gameObject.SetActive(false);
            }
            // The scroll view is reset and the grid repositioned after the entries change, so
            // hidden entries leave no gaps.
            _ShopItemScrollViewSv.ResetPosition();
            _ShopItemScrollViewGrid.Reposition();
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        #region 事件监听
        public override void OnEnable()
        {
			UIEventListener.Get(_confirmBtn).onClick += OnClickConfirmBtn;
			HeroPathPVEManager.OnNodeAction += OnEnterNodeBack;
		}

        public override void OnDisable()
        {
            UIEventListener.Get(_confirmBtn).onClick -= OnClickConfirmBtn;
			HeroPathPVEManager.OnNodeAction -= OnEnterNodeBack;
		}
		#endregion

		private void OnClickItem(HeroPathPVEShopItem item)
		{
			// Selecting: the entry is marked first so the sum below includes it. Costs of all
			// selected entries are totalled per item id. If any total exceeds the owned amount, a
			// tip is shown and the new selection is undone. Example: two entries each costing 50
			// of one item with 80 owned gives 100 > 80, so the second click is refused.
			if(!item.Selected)
			{
				var collect = new Dictionary<uint, long>();
				uint count = 0;
				item.Selected = true;//先选中，后计算
				for (var i = 0; i < items.Count; i++)
				{
					var t = items[i];
					if (t.Selected)
					{
						var def = AwardDefined.GetInstance().GetAwardDefinition(t.AwardId);
						for (var j = 0; j < def.cost.Count; j++)
						{
							var cost = def.cost[j];
							if (collect.ContainsKey(cost.id))
								collect[cost.id] += cost.count;
							else
								collect[cost.id] = cost.count;

							// count grows once per cost line, not per entry; RefreshBtnState only
							// checks whether it is above zero.
							count++;
						}
					}
				}
				foreach(var kv in collect)
                {
					if (ItemManager.GetItemCount(kv.Key) < kv.Value)
					{
						UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当前{0}数量不足!"), ItemDefined.GetInstance().GetItemName(kv.Key)));
						item.Selected = false;
						count--;
						return;
					}
				}
				RefreshBtnState(count);
			}
			else
			{
				// Deselecting needs no cost check; count here is the number of entries still
				// selected.
				item.Selected = false;
				uint count = 0;
				for (var i = 0; i < items.Count; i++)
				{
					var t = items[i];
					if (t.Selected)
					{
						count++;
					}
				}
				RefreshBtnState(count);
			}
		}

		/// <summary>
		/// With any selection, the button reads as buy-and-leave and sprite2 is shown. With none,
		/// it reads as leave only.
		/// </summary>
		private void RefreshBtnState(uint count)
		{
			if(count >0)
			{
				_confirmLabel.text = LangDefined.GetText("购买并离开");
				confirmSp.gameObject.SetActive(true);
			}
			else
			{
				_confirmLabel.text = LangDefined.GetText("离开");
				confirmSp.gameObject.SetActive(false);
			}
	
		}

		//点击离开
		private void OnClickConfirmBtn(GameObject go)
		{
			// Recomputes the totals and builds two texts: the reward[0] of each selected entry,
			// and the cost per item id. Affordability is checked again here before the confirm
			// alert.
			var collect = new Dictionary<uint, long>();
			uint count = 0;
			string itemStrName = "";
			for (var i = 0; i < items.Count; i++)
			{
				var t = items[i];
				if(t.Selected)
				{
					var def = AwardDefined.GetInstance().GetAwardDefinition(t.AwardId);
					itemStrName+=string.Format("{0}x{1} ",ItemDefined.GetInstance().GetItemName(def.reward[0].id),def.reward[0].count);
					for (var j = 0; j < def.cost.Count; j++)
					{
						var cost = def.cost[j];
						if (collect.ContainsKey(cost.id))
							collect[cost.id] += cost.count;
						else
							collect[cost.id] = cost.count;

						count++;
					}
				}
			}
			var costeName = "";
			foreach (var kv in collect)
			{
				costeName+= string.Format("{0}x{1} ",ItemDefined.GetInstance().GetItemName(kv.Key),kv.Value);
				if (ItemManager.GetItemCount(kv.Key) < kv.Value)
				{
					UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当前{0}数量不足!"), ItemDefined.GetInstance().GetItemName(kv.Key)));
					return;
				}
			}
			// Positions are 1-based and follow the order of items, which matches node.shopItems.
			var selectIds = new List<uint>();
			for (var i = 0; i < items.Count; i++)
			{
				var entry = items[i];
				if (entry.Selected)
				{
					selectIds.Add((uint)(i + 1));
				}
			}
			if(selectIds.Count>0)
			{
				UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否消费{0}，购买{1}，是否购买并离开？"), costeName,itemStrName), (object o) =>
				{
					PropertyManager.OpenGet();
					// Sends the selected positions; the leave branch below sends null to enter the
					// node without buying.
					HeroPathPVEManager.ReqEnterNode(_node.group,_node.idx, 0, selectIds);
				}, null, null, null, null, null, null);
			}else
			{
				UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("离开后将无法购买，是否离开？"), (object o) =>
				{
					PropertyManager.OpenGet();
					HeroPathPVEManager.ReqEnterNode(_node.group, _node.idx, 0, null);
				}, null, null, null, null, null, null);
			}
		}

		/// <summary>
		/// 进入节点(当前界面拿去亮)协议返回
		/// </summary>
		/// <param name="group">组</param>
		/// <param name="idx">packindex</param>
		private void OnEnterNodeBack(uint group, uint idx)
		{
			// Ignores replies for other nodes. For this node it shows the gained items and hides
			// the panel.
			if (_node.group == group && _node.idx == idx)
			{
				PropertyManager.ShowItemList("", 1);
				UIManager.HideModule(HotfixUIModuleName.HeroPathPVEStorePanel, true);
			}
		}

  
    }
}
