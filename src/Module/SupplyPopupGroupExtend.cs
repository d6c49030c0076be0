/*
 * Shows one supply gift offer in a popup: description, reward icons, price with an optional old
 * price, purchase limit, countdown and a unit model. Init stores the data item, resolves its award
 * definition, then fills the view through Refresh, ShowUnit, ShowDiscount and RefreshDes. OnEnable
 * and OnDisable pair the activity, item, tick and buy-click subscriptions, and OnDisable returns
 * the pooled cost icon. A purchase needs every custom slot chosen first. If the award has a pay
 * definition, a join-activity request is sent and payment follows in OnJoinActivity. Otherwise the
 * cost item count is checked and an exchange runs after confirmation.
 */
using System.Collections.Generic;
using Qingame;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Utils;

namespace Dalnoro.Module
{
    public class SupplyPopupGroupExtend :IGameHotFixItemInterface
    {
        private UILabel _desLabel;

        private UILabel _timeLabel;

        private UIScrollView _scrollView;

        private UIGrid _grid;

        private UILabel _limitLabel;
        private GameObject _buyBtn;
        private UILabel _costLabel;
        private CommonIcon _costIcon;
        private UILabel _desLabel1;
        private UILabel _desLabel2;
        private UILabel _oldLabel;
        private UILabel _discountLabel;

        /// <summary>
        /// Null until the first Init; every event handler checks it because events can arrive
        /// before Init.
        /// </summary>
        private ActivitySupplyDataItem _dataItem;


        /// <summary>
        /// Row items created on demand and reused across Init calls; rows beyond the current reward
        /// count are hidden, not destroyed.
        /// </summary>
        private List<SupplyPopupGroupShopItem> _showIconList = new List<SupplyPopupGroupShopItem>();

        /// <summary>
        /// Everything in this class treats cost[0] as the price, and only OnClickBuy checks that
        /// the list is non-empty.
        /// </summary>
        private AwardDefinition _curAwardDef = null;
        private PrefabMount _prefabMount;
        /// <summary>
        /// Row template taken from the parent's PrefabMount; GetItem clones it under the grid.
        /// </summary>
        private GameObject SupplyPopupGroupShopItem;
        private UIModelView _showModel;

        public override void Awake()
        {
            _desLabel = transform.Find("Des").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _scrollView = transform.Find("ItemView").GetComponent<UIScrollView>();
            _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
            _limitLabel = transform.Find("LimitLabel").GetComponent<UILabel>();
            _buyBtn = transform.Find("BuyButton").gameObject;
            _costLabel = _buyBtn.transform.Find("Label").GetComponent<UILabel>();
            // Awake needs a PrefabMount on the parent and a Model/ModelContainer child of the
            // parent.
            _prefabMount = transform.parent.GetComponent<PrefabMount>();
            SupplyPopupGroupShopItem = _prefabMount.GetGameObject("SupplyPopupGroupShopItem");
            // Puts the scroll view's panel one depth above the enclosing panel so the reward rows
            // draw over the popup.
            _scrollView.GetComponent<UIPanel>().depth = gameObject.transform.GetComponentInParent<UIPanel>().depth + 1;
            _oldLabel = transform.Find("BuyButton/OldLabel").GetComponent<UILabel>();
            _discountLabel = transform.Find("DiscountLabel").GetComponent<UILabel>();
            
            _desLabel1 =  transform.Find("Des1").GetComponent<UILabel>();
            _desLabel2 = transform.Find("Des2").GetComponent<UILabel>();
            _showModel = transform.parent.Find("Model/ModelContainer").AddComponent<UIModelView>();
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            // Mirrors each subscription in OnEnable so a hidden popup stops reacting to activity,
            // item and tick events.
            ActivityManager.OnJoinActivityEvent -=  OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent -= OnJoinError;
            ActivityManager.OnServicePushActivityChange -= OnPushActivity;
            ItemManager.OnCountChange -= OnItemChange;
            Tick.RemoveSecondsInvoke(OnTime);
            UIEventListener.Get(_buyBtn).onClick -= OnClickBuy;
            // Returns the cost icon to the pool; the next Refresh gets one again through
            // AddOrGetComponent.
            if (_costIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_costIcon, true);
                _costIcon = null;
            }
        }

        public override void OnEnable()
        {
            ActivityManager.OnJoinActivityEvent +=  OnJoinActivity;
            ActivityManager.OnJionActivityErrorEvent += OnJoinError;
            ActivityManager.OnServicePushActivityChange += OnPushActivity;
            ItemManager.OnCountChange += OnItemChange;
            // OnTime then runs every second to update the countdown.
            Tick.AddSecondsInvoke(OnTime);
            UIEventListener.Get(_buyBtn).onClick += OnClickBuy;
        }

        public void Init(ActivitySupplyDataItem obj)
        {
            _dataItem = obj;
            _curAwardDef = AwardDefined.GetInstance().GetAwardDefinition(_dataItem.def.awardId);
            // Cleared so a pending request from a previously shown offer is not paid for this one.
            _isWaitBuy = false;
            // _curAwardDef must be set first, because Refresh, ShowDiscount and the buy path all
            // read it.
            Refresh();
            ShowUnit();
            ShowDiscount();
            RefreshDes();
        }

        /// <summary>
        /// 显示打折信息
        /// </summary>
        private void ShowDiscount()
        {
            // A non-zero prePrice shows the old price and the discount label; this method only
            // toggles the discount label's visibility.
            AwardInfoDefinition info = _curAwardDef.cost[0];
            if (_curAwardDef.prePrice != 0)
            {
                _oldLabel.gameObject.SetActive(true);
                _discountLabel.gameObject.SetActive(true);
                // Cost type 10 formats the old price through PayDefined; other types show the raw
                // number.
                if (info.type == 10)
                {
                    _oldLabel.text = PayDefined.GetInstance().GetPriceDesByNum((int) _curAwardDef.prePrice, true);
                }
                else
                {
                    _oldLabel.text = _curAwardDef.prePrice.ToString();
                }
            }
            else
            {
                _oldLabel.gameObject.SetActive(false);
                _discountLabel.gameObject.SetActive(false);
            }
        }

        private void RefreshDes()
        {
            string desStr;
            // TryGetValue leaves desStr null when the key is missing, so that label gets null
            // text.
            _dataItem.def.passHotData.TryGetValue("des1", out desStr);
            _desLabel1.text = desStr;
            _dataItem.def.passHotData.TryGetValue("des2", out desStr);
            _desLabel2.text = desStr;
        }
        
        private void ShowUnit()
        {
            // bgImgId is looked up as a unit id; if no unit matches, the model view is left as it
            // was.
            UnitDefinition unitDef = UnitDefined.GetInstance().GetUnitDefinition(_dataItem.def.bgImgId);
            if (unitDef != null)
            {
                _showModel.InitNew(unitDef.id, 0, 150, null, null, "idle");
            }
        }
        /// <summary>
        /// 刷新
        /// </summary>
        private void Refresh()
        {
            // The activity info is assumed present; its definition's description fills the main
            // label.
            ActivityInfo activityInfo = ActivityManager.GetActivityInfo(_dataItem.def.id);
            _desLabel.text = activityInfo.definition.des;
            
            // Reuses the existing icon component if one is still held, otherwise takes one from
            // the pool onto the button's Icon child.
            _costIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(_buyBtn.transform.Find("Icon").gameObject,_costIcon);
            List<AwardInfoDefinition> infos = _curAwardDef.reward;
            if (ActivitySelectGiftManager.isCustom(_dataItem.def))
            {
                // Custom gifts come as parallel string arrays from the manager; row i gets
                // types[i], ids[i] and nums[i], so ids and nums need at least as many entries as
                // types.
                string[] types = ActivitySelectGiftManager.GetCustomTypes(_dataItem.def);
                if (types != null)
                {
                    string[] ids = ActivitySelectGiftManager.GetCustomIds(_dataItem.def);
                    string[] nums = ActivitySelectGiftManager.GetCustomNums(_dataItem.def);
                    for (int i = 0; i < types.Length; i++)
                    {
                        GetItem(i).Init(types[i], ids[i], nums[i], _dataItem.def, i);
                    }
                    // Hides leftover rows. Example: 3 types and 5 cached rows hide rows 3 and 4.
                    // When types is null, no rows are touched.
                    for (int i = types.Length; i < _showIconList.Count; i++)
                    {
                        _showIconList[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < infos.Count; i++)
                {
                    GetItem(i).Init(infos[i]);
                }
                for (int i = infos.Count; i < _showIconList.Count; i++)
                {
                    _showIconList[i].gameObject.SetActive(false);
                }
            }

            // Asks the grid to re-lay out its rows, then scrolls back to the start.
            _grid.repositionNow = true;
            _scrollView.ResetPosition();
            AwardInfoDefinition info = _curAwardDef.cost[0];
            // Cost type 10 hides the cost icon and shows a country-converted price; other types
            // show the item icon and count.
            if (info.type != 10)
            {
                _costIcon.gameObject.SetActive(true);
                UIUtil.UpdateIconShow(_costIcon, info.id, info.type, 0,false,null); 
                _costIcon.isShowBorder = false;
                _costLabel.text = info.count.ToString();
            }
            else
            {
                _costIcon.gameObject.SetActive(false);
                _costLabel.text = PayDefined.GetInstance().GetPayConvertShow(Dalnoro.Channel.ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(_curAwardDef.id));
            }
            // Limit and countdown labels are refreshed last, so they show up to date right after
            // Init.
            UpdateInfoUI();
            OnTime();
        }

        /// <summary>
        /// 获取图标
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private SupplyPopupGroupShopItem GetItem(int i)
        {
            // Returns the cached row at index i and re-activates it, or clones the template,
            // making sure its HotfixItem has built the SupplyPopupGroupShopItem logic, and caches
            // it.
            SupplyPopupGroupShopItem item = null;
            if (i < _showIconList.Count)
            {
                item = _showIconList[i];
                item.gameObject.SetActive(true);
            }
            else
            {
                var go = NGUITools.AddChild(_grid.gameObject, SupplyPopupGroupShopItem);
                HotfixItem hotfix = go.GetComponent<HotfixItem>();
                if (hotfix.panel == null)
                {
                    hotfix.InitWithHotfixName(typeof(SupplyPopupGroupShopItem).Name);
                }
                item = hotfix.panel as SupplyPopupGroupShopItem;

                _showIconList.Add(item);
            }
            return item;
        }

        /// <summary>
        /// 刷新信息
        /// </summary>
        private void UpdateInfoUI()
        {
            
            // Shows the remaining purchase count only for limited offers; unlimited offers hide
            // the label.
            if (_dataItem != null)
            {
                if (_dataItem.isLimit)
                {
                    
                    _limitLabel.gameObject.SetActive(true);
                    _limitLabel.text = LangDefined.GetText("限购:") + _dataItem.GetLeftCount().ToString();
                }
                else
                {
                    _limitLabel.gameObject.SetActive(false);
                }
                
            }
        }


        private void OnTime()
        {
            if (_dataItem != null)
            {
                // A negative left time shows the ended text; zero still formats as a time.
                long leavTime = _dataItem.GetLeftTime();
                if (leavTime >= 0)
                {
                    string t = TimeUtil.Format((uint) leavTime,false, true);
                    _timeLabel.text = t;
                }
                else
                {
                    _timeLabel.text = LangDefined.GetText("已结束");
                }
            }
        }

        /// <summary>
        /// 选择购买
        /// </summary>
        private void OnClickBuy(GameObject go)
        {
            if (_dataItem != null && _curAwardDef != null)
            {
                // The count check comes before the time check; either one stops the purchase with
                // its own tip.
                if (_dataItem.GetLeftCount() <= 0)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("已达限购次数"));
                    return;
                }
                if (_dataItem.GetLeftTime() <= 0)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("错过购买时间"));
                    return;
                }

                /*兑换*/
                bool isSelectSucc = ActivitySelectGiftManager.IsAllSelcet(_dataItem.def);
                if (isSelectSucc)
                {
                    // A pay definition for the award sends a join request with step 2 and sets the
                    // waiting flag that OnJoinActivity checks.
                    PayDefinition payDef = PayDefined.GetInstance().GetPayDefinitionByAwardId(_curAwardDef.id);
                    if (payDef != null)
                    {
                        _isWaitBuy = true;
                        ActivityManager.ReqJoinActivity(_dataItem.def.id, _dataItem.def.subId, 2);
                    }
                    else
                    {
                        // Otherwise the first cost entry is checked against the held count; when
                        // short, a get panel opens, or a tip if none is offered.
                        AwardInfoDefinition meterial = _curAwardDef.cost.Count > 0 ? _curAwardDef.cost[0] : null;
                        if (meterial != null)
                        {
                            if (ItemManager.GetItemCount(meterial.id) < meterial.count)
                            {
                                if (!CostManager.ShowGetPanel(meterial.id))
                                {
                                    UIManager.ShowFloatTips(ItemDefined.GetInstance().GetItemName(meterial.id) + LangDefined.GetText("不足"));
                                }
                                return;
                            }
                        }
                        string content = LangDefined.GetText("是否确认购买该礼包?");
                        // On confirm, the custom choice is committed and then one exchange of the
                        // award is requested.
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", content, o =>
                        {                          
                            ActivitySelectGiftManager.ConfirmPay(_dataItem.def.id, _dataItem.def.subId);
                            AwardManager.Exchange(_curAwardDef.id, 1);
                        });
                    }
                }
                else
                {
                    UIManager.ShowModule(HotfixUIModuleName.ActivityCustomShopSelectPanel, _dataItem.def);
                }
                
             
            }
        }
        
        /// <summary>
        /// True only between a join request from OnClickBuy and its success or error event.
        /// </summary>
        private bool _isWaitBuy;
        private void OnJoinActivity(uint activityId, uint step, string type, int? param)
        {
            // Reacts only to this offer's activity while a request is pending, and clears the flag
            // first so a repeated event does not pay twice.
            if (_dataItem != null && _dataItem.def.id == activityId && _isWaitBuy)
            {
                _isWaitBuy = false;
                /*兑换*/
                if (_curAwardDef != null)
                {
                    // Payment is sent only when the price entry is of cost type 10, after the
                    // custom choice is committed.
                    if (_curAwardDef.cost[0].type == 10)
                    {
                        ActivitySelectGiftManager.ConfirmPay(_dataItem.def.id, _dataItem.def.subId);
                        ChannelManager.PaySend(_curAwardDef.id);
                    }
                }
            }
        }

        /// <summary>
        /// Any join error clears the pending flag, whatever the activity id.
        /// </summary>
        private void OnJoinError(uint id)
        {
            _isWaitBuy = false;
            UIManager.ShowFloatTips(LangDefined.GetText("无法继续购买"));
        }

        /// <summary>
        /// A server push for this offer's activity may change the remaining count, so the limit
        /// label is redrawn.
        /// </summary>
        private void OnPushActivity(uint id, bool flag)
        {
            if (_dataItem != null && _dataItem.def.id == id)
            {
                UpdateInfoUI();
            }
        }

        /// <summary>
        /// Only a change in the cost item refreshes the limit label.
        /// </summary>
        private void OnItemChange(uint id, long count)
        {
            if (_dataItem != null && _curAwardDef != null   && _curAwardDef.cost[0].id == id)
            {
                UpdateInfoUI();
            }
        }

        public override void Start()
        {
            
        }
    }
}
