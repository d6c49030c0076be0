/*
 * Renders one shop entry inside a looping scroll view and lets the player buy it. Init takes the
 * HomeworldShopInfo stored under the "info" key of the row data. RefreshUI looks up that entry's
 * award definition by awardId and shows the first reward icon and name, the first cost icon and
 * amount, and the rare flag; it also grays the buy button once the entry has been taken. OnEnable
 * and OnDisable add and remove the buy-button click and the manager's buy event, so every purchase
 * response redraws the entry. Awake finds the child objects that all later calls use.
 */
using System.Collections.Generic;
using UnityEngine;
using Qingame;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.App.Util;
using Dalnoro.App.Utils;
using Dalnoro.App.Property;
using Dalnoro.App.Cache;
using Dalnoro.App.TimeDate;
using Dalnoro.UI;
namespace Dalnoro.Module
{
    public class HeroLegendShopItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// 子物体Name Label				    
        /// </summary>
        public UILabel nameLabel;
        private GameObject buyButon;
        private HomeworldShopInfo info;
        public CommonIcon icon;
        /// <summary>
        /// 消耗的道具Icon				    
        /// </summary>
        public ItemIconLoad costIcon;
        /// <summary>
        /// 消耗的道具数量				    
        /// </summary>
        public UILabel costNumLabel;
        /// <summary>
        /// 稀有度标签				    
        /// </summary>
        public GameObject rareFlag;
        public UILabel timeLimitLabel;


        private Transform transform
        {
            get { return this.gameObject.transform; }
        }

        /// <summary>
        /// Finds the children by fixed names. Every name except NameLabel must exist, because only
        /// that lookup uses a null-conditional. A new ItemIconLoad is added to Cost here, not
        /// fetched.
        /// </summary>
        public override void Awake()
        {
            buyButon = transform.Find("BuyButton").gameObject;
            costIcon = transform.Find("Cost").AddComponent<ItemIconLoad>();
            costNumLabel = transform.Find("CostLabel").GetComponent<UILabel>();
            nameLabel = transform.Find("NameLabel")?.GetComponent<UILabel>();
            rareFlag = transform.Find("RareFlag").gameObject;
        }

        public override void Init(object obj)
        {
            var baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // obj must be a HotfixCurrencyLoopBaseInfo whose dictionary holds the entry under
            // "info". The panel builds rows in exactly that shape.
            info = baseInfo.hotfixExtendedDict["info"] as HomeworldShopInfo;
        }

        public override void RefreshUI()
        {
            // The pooled icon component is attached lazily, on the first refresh while the entry
            // is active, and is then reused by later refreshes.
            if (this.gameObject.activeInHierarchy && icon == null)
                icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon").gameObject);
            if (this.gameObject.activeInHierarchy)
            {
                AwardDefinition award = AwardDefined.GetInstance().GetAwardDefinition(info.awardId);
                HeroLegendShopDefintion def = HeroLegendLevelDefined.GetInstance().GetShopDefByAwardId(info.awardId);
                // An award with no shop definition shows no rare flag.
                if (def != null)
                {
                    rareFlag.SetActive(def.isRare);
                }
                else
                {
                    rareFlag.SetActive(false);
                }
                if (award.reward != null && award.reward.Count > 0)
                {
                    // Only the first reward is displayed. hasGet both marks the icon as selected
                    // and grays the buy button.
                    UIUtil.UpdateIconShow(icon, award.reward[0].id, award.reward[0].type, award.reward[0].count, false, icon.gameObject, TipsTriggerType.LongPress, (byte)PropertyManager.PushType.Wallet);
                    icon.isSelect = info.hasGet;
                    buyButon.GetComponent<UIWidget>()?.SetGray(info.hasGet);
                    if (nameLabel != null)
                    {
                        nameLabel.text = HotfixUIUtil.GetPropertyName(award.reward[0].id, award.reward[0].type);
                    }
                }
                if (award.cost != null && award.cost.Count > 0)
                {
                    // Only the first cost is displayed, while OnClickBuy checks every cost in the
                    // list.
                    costIcon.Init(award.cost[0].id);
                    costNumLabel.text = TextUtil.ShowCostNum(award.cost[0].count);
                }
            }
        }

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay = 0, float time = 0.1F)
        {

        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(buyButon).onClick -= OnClickBuy;
            HeroLegendManager.OnReqBuyShopItem -= OnBuyBack;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(buyButon).onClick += OnClickBuy;
            HeroLegendManager.OnReqBuyShopItem += OnBuyBack;
        }

        /// <summary>
        /// Every enabled entry is subscribed, so one buy response redraws all of them, not just the
        /// one that was bought.
        /// </summary>
        void OnBuyBack()
        {
            RefreshUI();
        }

        void OnClickBuy(GameObject go)
        {
            // Clicks on an entry that has already been taken are ignored.
            if (info.hasGet)
            {
                return;
            }
            var award = AwardDefined.GetInstance().GetAwardDefinition(info.awardId);
            if (award.cost != null && award.cost.Count > 0)
            {
                for (int i = 0; i < award.cost.Count; i++)
                {
                    var cost = award.cost[i];
                    // The first cost the player cannot cover stops the purchase with a tip naming
                    // that item. For example, a cost of 50 while holding 30 shows the tip and
                    // sends nothing.
                    if (ItemManager.GetItemCount(cost.id) < cost.count)
                    {
                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("不足{0}"), ItemDefined.GetInstance().GetItemName(cost.id)), 1);
                        return;
                    }
                }
                PropertyManager.OpenGet();
                // Only this entry's pos is sent. An award with an empty or null cost list never
                // reaches this request.
                HeroLegendManager.ReqBuyShopItem(new List<uint> { (uint)info.pos });
            }
        }
    }
}
