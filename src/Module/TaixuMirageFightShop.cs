/*
 * Lists a TaixuMirage fight event's shop entries as TaixuMirageFightShopItem children under a
 * grid, and offers a buy-all button. Init creates missing items from the assigned prefab, reuses
 * existing ones by index and hides extras. On each purchase event from TaixuMirageManager, every
 * item refreshes and the buy-all button greys out once nothing is left to get. Buy-all totals the
 * costs of every unbought entry, checks owned counts against those totals, and after confirmation
 * sends a single batch request. Subscriptions are added in OnEnable and removed in OnDisable.
 */
using Qingame.Utils;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Utils;
using UnityEngine;
using System.Collections.Generic;

namespace Dalnoro.Module
{
    public class TaixuMirageFightShop : IGameHotFixItemInterface
    {
        /// <summary>
        /// Prefab field with the same name as the item class. Where an expression is expected, as
        /// in AddChild, the name resolves to this field. In type positions, such as the list type,
        /// typeof and the as cast, it resolves to the class.
        /// </summary>
        public GameObject TaixuMirageFightShopItem;

        UIScrollView _sv;
        UIGrid _grid;
        GameObject _buyAllBtn;

        TaixuMirageFightInfo _info;

        /// <summary>
        /// Items by slot, matching shopList indices. This class only ever adds to the list.
        /// </summary>
        List<TaixuMirageFightShopItem> _itemList = new List<TaixuMirageFightShopItem>();

        public override void Awake()
        {
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _buyAllBtn = transform.Find("buyAllBtn").gameObject;
        }

        public void Init(TaixuMirageFightInfo info)
        {
            _info = info;
            for (int i = 0; i < info.shopList.Count; i++)
            {
                TaixuMirageFightShopItem item = null;
                if (i < _itemList.Count)
                {
                    item = _itemList[i];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    // Creates a child from the prefab. If its HotfixItem has no panel yet, it is
                    // initialised by class name, and the panel is then cast to the item type.
                    var t = NGUITools.AddChild(_grid.gameObject, TaixuMirageFightShopItem).GetComponent<HotfixItem>();
                    if (t.panel == null)
                    {
                        t.InitWithHotfixName(typeof(TaixuMirageFightShopItem).Name);
                    }
                    item = t.panel as TaixuMirageFightShopItem;
                    _itemList.Add(item);
                }
                // Each item, reused or new, is rebound to the entry at the same index.
                item.Init(info.shopList[i]);
            }
            for (int i = info.shopList.Count; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }
            // Lays out the visible items, resets the scroll, and then updates the buy-all button
            // from the new _info.
            _grid.Reposition();
            _sv.ResetPosition();
            RefreshBuyAllShow();
        }

        /// <summary>
        /// Greys the button when every entry has isGet set; an empty shopList also counts as fully
        /// bought. Nothing changes if the button has no UIWidget.
        /// </summary>
        private void RefreshBuyAllShow()
        {
            UIWidget buyAllWid = _buyAllBtn.GetComponent<UIWidget>();
            bool isBuyAll = true;
            if (buyAllWid != null)
            {
                for (int i = 0; i < _info.shopList.Count; i++)
                {
                    if (_info.shopList[i].isGet == false)
                    {
                        isBuyAll = false;
                        break;
                    }
                }
                buyAllWid.SetGray(isBuyAll);
            }
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnEnable()
        {
            TaixuMirageManager.OnFightShopBuy += OnFightShopBuy;
            UIEventListener.Get(_buyAllBtn).onClick += OnClickBuyAll;
        }

        public override void OnDisable()
        {
            TaixuMirageManager.OnFightShopBuy -= OnFightShopBuy;
            UIEventListener.Get(_buyAllBtn).onClick -= OnClickBuyAll;
        }

        /// <summary>
        /// After a purchase, each item redraws itself and the buy-all state is recomputed.
        /// </summary>
        private void OnFightShopBuy()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].RefreshUI();
            }
            RefreshBuyAllShow();
        }

        /// <summary>
        /// Sums the costs per item id over the unbought entries. For example, two entries that each
        /// cost 100 of item A plus one that costs 5 of item B give {A: 200, B: 5}. A missing award
        /// definition logs an error and aborts the whole batch. If every entry is already bought,
        /// the method returns silently.
        /// </summary>
        private void OnClickBuyAll(GameObject btn)
        {
            bool isBuyAll = true;
            Dictionary<uint, long> costs = new Dictionary<uint, long>();
            List<TaixuMirageFightShopInfo> buyList = new List<TaixuMirageFightShopInfo>();
            //获取所有消耗
            for (int i = 0; i < _info.shopList.Count; i++)
            {
                if (_info.shopList[i].isGet == false)
                {
                    isBuyAll = false;
                    var awardDef = AwardDefined.GetInstance().GetAwardDefinition(_info.shopList[i].awardId);
                    if (awardDef != null)
                    {
                        for (int j = 0; j < awardDef.cost.Count; j++)
                        {
                            if (costs.ContainsKey(awardDef.cost[j].id))
                            {
                                costs[awardDef.cost[j].id] = costs[awardDef.cost[j].id] + awardDef.cost[j].count;
                            }
                            else
                            {
                                costs[awardDef.cost[j].id] = awardDef.cost[j].count;
                            }
                        }
                        buyList.Add(_info.shopList[i]);
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("没有找到awardDef+" + _info.shopList[i].awardId);
                        return;
                    }
                }
            }
            if(isBuyAll)
            {
                return;
            }

            //判断消耗够不够
            string description = "";
            // Each total is checked against the owned count, and the first shortfall shows a tip
            // and stops. The description gains the amount and name of each id as the loop goes, so
            // it is only complete when every check passes.
            foreach(var kv in costs)
            {
                description += " " + kv.Value + ItemDefined.GetInstance().GetItemName(kv.Key);
                if(ItemManager.GetItemCount(kv.Key) < kv.Value)
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当前{0}数量不足!"), ItemDefined.GetInstance().GetItemName(kv.Key)));
                    return;
                }
            }

            // On confirm, PropertyManager.OpenGet runs before the batch request is sent with the
            // entries gathered above.
            UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("本次批量购入将消耗{0}"), description), o => {
                PropertyManager.OpenGet();
                TaixuMirageManager.ReqFightShopsBuy(buyList);
            });
        }
    }
}
