/*
 * Draws one cell of the homeworld random shop list and handles its purchase. Init pulls a
 * HomeworldShopInfo out of the loop item's extended dictionary under "info". RefreshUI shows the
 * first reward's icon and name, a rare flag from the farm shop definition, the bought state, and
 * the first cost. A buy click checks every cost against item counts before sending ReqBuy with the
 * entry's position and the farm owner's role. Each buy response event redraws the cell.
 */
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HomeworldRandomShopItem : IGameHotFixLoopItemInterface
    {
        private Transform transform => gameObject.transform;
        private HomeworldShopInfo info;

        private GameObject buyButon;
        public CommonIcon icon;
        public ItemIconLoad costIcon;
        public UILabel costNumLabel;
        public UILabel nameLabel;
        public GameObject rareFlag;
        public override void Awake()
        {
            buyButon = transform.Find("BuyButton").gameObject;
            // AddComponent on a Transform here is a project extension returning the ItemIconLoad
            // used by RefreshUI.
            costIcon = transform.Find("Cost").AddComponent<ItemIconLoad>();
            costNumLabel = transform.Find("CostLabel").GetComponent<UILabel>();
            // The name label is optional in the prefab; RefreshUI null-checks it before writing.
            nameLabel = transform.Find("NameLabel")?.GetComponent<UILabel>();
            rareFlag = transform.Find("RareFlag").gameObject;
        }

        public override void Init(object obj)
        {
            var info = obj as HotfixCurrencyLoopBaseInfo;
            // Requires the "info" key that HomeworldRandomShopPanel.Init puts into each loop item.
            this.info = info.hotfixExtendedDict["info"] as HomeworldShopInfo;
        }

        public override void RefreshUI()
        {
            if (gameObject.activeInHierarchy)
            {
                if (icon == null)
                {
                    // The icon is taken from the shared pool lazily, on the first refresh while
                    // the cell is active.
                    icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon").gameObject);
                }

                if (gameObject.activeInHierarchy)
                {
                    var awardDef = AwardDefined.GetInstance().GetAwardDefinition(info.awardId);

                    var awardInfo=  HomeworldFarmDefined.GetInstance().GetShopDefByAwardId(info.awardId);
                    // Without a farm shop definition for this award, the rare flag is hidden.
                    if(awardInfo != null)
                    {
                        rareFlag.SetActive(awardInfo.isRare);
                    }
                    else
                    {
                        rareFlag.SetActive(false);
                    }


                    if (awardDef.reward != null && awardDef.reward.Count > 0)
                    {
                        UIUtil.UpdateIconShow(icon, awardDef.reward[0].id, awardDef.reward[0].type, awardDef.reward[0].count, false, icon.gameObject);
                        // A bought entry shows its icon as selected and grays the buy button.
                        icon.isSelect = info.hasGet;
                        buyButon.GetComponent<UIWidget>()?.SetGray(info.hasGet);
                        if (nameLabel != null)
                        {
                            nameLabel.text = HotfixUIUtil.GetPropertyName(awardDef.reward[0].id, awardDef.reward[0].type);
                        }
                    }

                    //价格
                    if (awardDef.cost != null && awardDef.cost.Count > 0)
                    {
                        // Only the first cost is displayed, while OnClickBuy checks every cost
                        // entry.
                        costIcon.Init(awardDef.cost[0].id);
                        costNumLabel.text = TextUtil.ShowCostNum(awardDef.cost[0].count);
                    }
                }
            }
        }

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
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
            HomeworldFarmManager.OnReqBuyBack -= OnBuyBack;
        }
        public override void OnEnable()
        {
            UIEventListener.Get(buyButon).onClick += OnClickBuy;
            HomeworldFarmManager.OnReqBuyBack += OnBuyBack;
        }

        /// <summary>
        /// Both arguments are ignored: every buy response redraws this cell so hasGet changes show
        /// up.
        /// </summary>
        private void OnBuyBack(uint arg1, uint arg2)
        {
            RefreshUI();
        }

        private void OnClickBuy(GameObject go)
        {
            // Already bought: clicks do nothing.
            if (info.hasGet)
            {
                return;
            }
            var awardDef = AwardDefined.GetInstance().GetAwardDefinition(info.awardId);
            if (awardDef.cost != null && awardDef.cost.Count > 0)
            {
                for (int i = 0; i < awardDef.cost.Count; i++)
                {
                    var cost = awardDef.cost[i];
                    // The first insufficient cost shows a tip naming that item and aborts; nothing
                    // is sent.
                    if (ItemManager.GetItemCount(cost.id) < cost.count)
                    {
                        UIManager.ShowFloatTips(string.Format(
                            LangDefined.GetText("不足{0}"), ItemDefined.GetInstance().GetItemName(cost.id)));
                        return;
                    }
                }
                // OpenGet runs before the request. An award whose cost list is empty sends no
                // request at all.
                PropertyManager.OpenGet();
                HomeworldFarmManager.ReqBuy((uint)info.pos, info.roleId);
            }
        }
    }
}
