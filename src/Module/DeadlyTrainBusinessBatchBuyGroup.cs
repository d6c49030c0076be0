/*
 * Drives the batch-purchase group of the deadly train merchant panel. It reads the shared
 * selection list HotDeadlyTrainBusinessItem.chooseTemp, looks up each entry's award definition,
 * and totals the costs and rewards. RefreshUI writes the two cost labels and passes the summed
 * rewards to ShowGetItems, which fills a pooled icon grid. The buy button totals the costs again,
 * checks them against the bag, and sends the purchase only after the player confirms. The
 * purchase-complete event and the static RefreshEvent both lead back to RefreshUI, and every
 * handler is hooked in OnEnable and unhooked in OnDisable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.DeadlyTrain;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    /// <summary>
    /// 死亡列车->商人->批量购买
    /// </summary>
    public class DeadlyTrainBusinessBatchBuyGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Pooled reward icons are reused across refreshes by index. Entries past the current
        /// reward count are deactivated, not removed.
        /// </summary>
        ListCache<CommonIcon> _getItems = new ListCache<CommonIcon>();    //获得的东西

        /// <summary>
        /// Summed cost per item id over every selected entry, rebuilt from empty on each RefreshUI.
        /// It is keyed by id alone, so costs with the same id but different types add together.
        /// </summary>
        Dictionary<uint, long> _costDicTemp = new Dictionary<uint, long>();

        UIScrollView _sv;
        /// <summary>
        /// Two fixed cost icons. RefreshUI shows cost ids 1 and 2 in them, with the matching totals
        /// in _costs.
        /// </summary>
        ItemIconLoad []_icons;
        UILabel[] _costs;
        UIGrid _grid;
        UIWidget _buyBtn;
        GameObject _oneKeyBtn;

        /// <summary>
        /// Static, so callers need no reference to this instance. RefreshUI is attached only while
        /// this component is enabled.
        /// </summary>
        public static Action RefreshEvent;

        /// <summary>
        /// Caches child widgets by fixed hierarchy path; a renamed or missing child makes Find
        /// return null and the following GetComponent call throw.
        /// </summary>
        public override void Awake()
        {
            _sv = this.transform.Find("Scroll View").GetComponent<UIScrollView>();
            _grid = this.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();

            _icons = new ItemIconLoad[2];
            _icons[0] = this.transform.Find("Icon0").AddComponent<ItemIconLoad>();
            _icons[1] = this.transform.Find("Icon1").AddComponent<ItemIconLoad>();
            _costs = new UILabel[2];
            _costs[0] = this.transform.Find("Icon0/numberLabel").GetComponent<UILabel>();
            _costs[1] = this.transform.Find("Icon1/numberLabel").GetComponent<UILabel>();

            _buyBtn = this.transform.Find("BuyBtn").GetComponent<UIWidget>();
            _oneKeyBtn = this.transform.Find("OneKeyBtn").gameObject;
        }

        public void RefreshUI()
        {
            _costDicTemp.Clear();
            // Rewards are grouped by reward type, then by id, so the same id under two types
            // becomes two icons. Example: two selected entries that each reward type 3, id 100,
            // count 5 end as getTemp[3][100] = 10.
            Dictionary<byte, Dictionary<uint, long>> getTemp = new Dictionary<byte, Dictionary<uint, long>>();

            // Greys out the buy button when nothing is selected; OnClickBuy also returns early in
            // that case.
            _buyBtn.SetGray(HotDeadlyTrainBusinessItem.chooseTemp.Count == 0);

            for (int i = 0; i < HotDeadlyTrainBusinessItem.chooseTemp.Count; i++)
            {
                DeadlyTrainBusinessInfo info = HotDeadlyTrainBusinessItem.chooseTemp[i];
                AwardDefinition optionResource = AwardDefined.GetInstance().GetAwardDefinition((uint)info.awardId);

                //统计花费
                for (int j = 0; j < optionResource.cost.Count; j++)
                {
                    // Cost example: entries costing id 1 x20 and id 1 x30 leave _costDicTemp[1] =
                    // 50.
                    AwardInfoDefinition cost = optionResource.cost[j];
                    if(_costDicTemp.ContainsKey(cost.id))
                    {
                        _costDicTemp[cost.id] += cost.count;
                    }
                    else
                    {
                        _costDicTemp[cost.id] = cost.count;
                    }
                }

                //统计奖励
                for (int j = 0; j < optionResource.reward.Count; j++)
                {
                    AwardInfoDefinition award = optionResource.reward[j];
                    if (getTemp.ContainsKey(award.type) == true)
                    {
                        if (getTemp[award.type].ContainsKey(award.id) == true)
                        {
                            getTemp[award.type][award.id] += award.count;
                        }
                        else
                        {
                            getTemp[award.type][award.id] = award.count;
                        }
                    }
                    else
                    {
                        // A new type bucket starts empty, so the first count for this id is stored
                        // directly.
                        getTemp[award.type] = new Dictionary<uint, long>();
                        if (getTemp[award.type].ContainsKey(award.id) == true)
                        {
                            getTemp[award.type][award.id] += award.count;
                        }
                        else
                        {
                            getTemp[award.type][award.id] = award.count;
                        }
                    }
                }
            }

            // Only ids 1 and 2 appear in the cost labels, and an id absent from the totals shows
            // "0". Other cost ids are still summed, and OnClickBuy checks them against the bag.
            _icons[0].Init(1);
            _icons[1].Init(2);
            if (_costDicTemp.ContainsKey(1))
            {
                _costs[0].text = _costDicTemp[1].ToString();
            }
            else
            {
                _costs[0].text = "0";
            }
            if (_costDicTemp.ContainsKey(2))
            {
                _costs[1].text = _costDicTemp[2].ToString();
            }
            else
            {
                _costs[1].text = "0";
            }

            // Reward icons are filled first; then the scroll view is reset and the grid
            // repositioned for the new icon count.
            ShowGetItems(getTemp);
            _sv.ResetPosition();
            _grid.Reposition();
        }

        /// <summary>
        /// Walks getTemp type by type and id by id, giving each pair the next slot in _getItems.
        /// Existing icons are reused and resized, and extra ones come from
        /// GameObjectPoolManager.iconCache under the grid. Example: with 3 cached icons and 5
        /// reward pairs, 3 are reused and 2 created; a later call with 2 pairs reuses 2 and
        /// deactivates the other 3.
        /// </summary>
        public void ShowGetItems(Dictionary<byte, Dictionary<uint, long>> getTemp)
        {
            int index = 0;

            foreach (var type in getTemp)
            {
                foreach (var itemCount in type.Value)
                {
                    if (_getItems.Count > index)
                    {
                        CommonIcon commonIcon = _getItems[index];
                        commonIcon.SetSize(50, 50, false);
                        UIUtil.UpdateIconShow(commonIcon, itemCount.Key, type.Key, itemCount.Value, false);
                    }
                    else
                    {
                        CommonIcon commonIcon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        commonIcon.SetSize(50, 50, false);
                        _getItems.Add(commonIcon);

                        UIUtil.UpdateIconShow(commonIcon, itemCount.Key, type.Key, itemCount.Value, false);
                    }
                    index += 1;
                }
            }

            // Every icon from index onward is left over from an earlier, larger reward list and is
            // deactivated.
            var commonIcons = _getItems.GetList();
            for (int i = index; i < commonIcons.Count; i++)
            {
                if (commonIcons[i] != null)
                {
                    commonIcons[i].gameObject.SetActive(false);
                }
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
            // Each subscription here matches a removal in OnDisable. UIEventListener.Get returns
            // the listener on the object, so the same delegate can be removed later.
            HotDeadlyTrainManager.OnBuyBusinessComplete += OnBuyItemBack;
            UIEventListener.Get(_buyBtn.gameObject).onClick += OnClickBuy;
            UIEventListener.Get(_oneKeyBtn).onClick += OnOneKeyClick;
            RefreshEvent += RefreshUI;
        }

        public override void OnDisable()
        {
            // The icon cache is told of the disable before the handlers are unhooked.
            if (_getItems != null)
            {
                _getItems.OnDisable();
            }
            HotDeadlyTrainManager.OnBuyBusinessComplete -= OnBuyItemBack;
            UIEventListener.Get(_buyBtn.gameObject).onClick -= OnClickBuy;
            UIEventListener.Get(_oneKeyBtn).onClick -= OnOneKeyClick;
            RefreshEvent -= RefreshUI;
        }

        /// <summary>
        /// 一键寻找金星星全选
        /// </summary>
        private void OnOneKeyClick(GameObject go)
        {
            // Set only when at least one entry is added. The redraw below therefore runs at most
            // once, and not at all when nothing changed.
            bool isRefresh = false;
            // Scans every entry in DeadlyTrainManager.deadlyShopList and skips those already
            // selected, so no entry is added twice.
            foreach (var shopEntry in DeadlyTrainManager.deadlyShopList)
            {
                List<DeadlyTrainBusinessInfo> infos = shopEntry.Value;

                for (int i = 0; i < infos.Count; i++)
                {
                    DeadlyTrainBusinessInfo info = infos[i];
                    if (HotDeadlyTrainBusinessItem.chooseTemp.Contains(info) == false)
                    {
                        AwardDefinition optionResource = AwardDefined.GetInstance().GetAwardDefinition((uint)info.awardId);
                        if (optionResource != null)
                        {
                            // Only the first cost line is tested. An entry is selected when that
                            // line has type 5 and id 1.
                            AwardInfoDefinition cost = optionResource.cost[0];
                            if (cost != null && cost.type == 5 && cost.id == 1)
                            {
                                //加到购物车并刷新UI
                                HotDeadlyTrainBusinessItem.chooseTemp.Add(info);
                                isRefresh = true;
                            }
                        }
                    }
                }
            }

            if (isRefresh == true)
            {
                RefreshUI();
                // The panel's item list is redrawn too, because the selection list it shares
                // changed here.
                HotDeadlyTrainBusinessPanel.UpdateAllItem();
            }
        }

        public void OnClickBuy(GameObject btn)
        {
            // With an empty selection there is nothing to total or buy, which matches the grey
            // button set in RefreshUI.
            if (HotDeadlyTrainBusinessItem.chooseTemp.Count == 0)
            {
                return;
            }


            // Costs are totalled again from the selection, summed by id as in RefreshUI, rather
            // than read from _costDicTemp.
            Dictionary<uint, long> needItemTemp = new Dictionary<uint, long>();
            for (int i = 0; i < HotDeadlyTrainBusinessItem.chooseTemp.Count; i++)
            {
                DeadlyTrainBusinessInfo info = HotDeadlyTrainBusinessItem.chooseTemp[i];
                AwardDefinition optionResource = AwardDefined.GetInstance().GetAwardDefinition((uint)info.awardId);

                //统计花费
                for (int j = 0; j < optionResource.cost.Count; j++)
                {
                    AwardInfoDefinition cost = optionResource.cost[j];
                    if (needItemTemp.ContainsKey(cost.id))
                    {
                        needItemTemp[cost.id] += cost.count;
                    }
                    else
                    {
                        needItemTemp[cost.id] = cost.count;
                    }
                }
            }

            //检测背包物品个数够不够
            foreach (var item2 in needItemTemp)
            {
                // Each summed cost is compared with the bag count. The first shortfall shows a
                // float tip naming that item and returns, so no confirm dialog opens.
                if (ItemManager.GetItemCount(item2.Key) < item2.Value)
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当前{0}数量不足!"), ItemDefined.GetInstance().GetItemName(item2.Key)), 1);
                    return;
                }
            }

            // Once every cost passes, this summary goes into a confirm dialog. The buy request is
            // sent only from the dialog's callback, which reads chooseTemp when it runs, so it
            // sends the selection as it stands at confirmation.
            StringBuilder sb = new StringBuilder();
            foreach(var item2 in needItemTemp)
            {
                // Each pair is written as "name xcount" followed by two spaces, and Trim drops the
                // trailing spaces before the text goes into the message.
                sb.Append(string.Format("{0}x{1}  ", ItemDefined.GetInstance().GetItemName(item2.Key), item2.Value));
            }

            //菜单提示
            UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("购买将消耗{0},是否购买"), sb.ToString().Trim()), delegate (object q)
            {
                //发消息购买物品
                HotDeadlyTrainManager.ReqBusinessBuy(HotDeadlyTrainBusinessItem.chooseTemp);

            });
        }

        /// <summary>
        /// Runs on HotDeadlyTrainManager.OnBuyBusinessComplete and redraws totals and reward icons
        /// from whatever chooseTemp holds after the purchase.
        /// </summary>
        public void OnBuyItemBack()
        {
            RefreshUI();
        }
    }
}
