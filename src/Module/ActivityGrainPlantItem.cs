/*
 * Shows one seed entry of the grain-planting activity. Init takes an ActivityGrainDefinition and a
 * callback, fills the name and description from the seed's item definition, sets the seed texture
 * and loads the seed icon. Refresh shows at most one of the plant, buy and transfer buttons.
 * OnEnable subscribes to item count changes and button clicks so the count and buttons follow the
 * bag live, and OnDisable removes them. Planting and a successful transfer call the callback after
 * acting.
 */
using System;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;
using UnityEngine;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class ActivityGrainPlantItem : IGameHotFixItemInterface
    {
        TextureMount _texMount = null;

        Dalnoro.Defined.ActivityGrainDefinition _def = null;

        UILabel _nameLabel;
        UITexture _icon;
        UILabel _desLabel;
        GameObject _plantBtn;
        GameObject _buyBtn;
        GameObject _tranBtn;
        ItemIconLoad _seedIcon;
        UILabel _seedCountLabel;

        ItemDefinition _itemDef;

        Action _onBackEvent;

        #region BaseEvent

        public override void Awake()
        {
            _texMount = transform.GetComponent<TextureMount>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _icon = transform.Find("Icon").GetComponent<UITexture>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _plantBtn = transform.Find("PlantButton").gameObject;
            _buyBtn = transform.Find("BuyButton").gameObject;
            _tranBtn = transform.Find("TranButton").gameObject;

            _seedCountLabel = transform.Find("SeedCountLabel").GetComponent<UILabel>();
        }

        public override void OnEnable()
        {
            ItemManager.OnCountChange += OnItemChange;
            UIEventListener.Get(_plantBtn).onClick += OnClickPlant;
            UIEventListener.Get(_buyBtn).onClick += OnClickBuy;
            UIEventListener.Get(_tranBtn).onClick += OnClickTran;
        }

        public override void OnDisable()
        {
            ItemManager.OnCountChange -= OnItemChange;
            UIEventListener.Get(_plantBtn).onClick -= OnClickPlant;
            UIEventListener.Get(_buyBtn).onClick -= OnClickBuy;
            UIEventListener.Get(_tranBtn).onClick -= OnClickTran;
        }

        #endregion

        public void Init(Dalnoro.Defined.ActivityGrainDefinition def, Action onBackEvent)
        {
            if (_seedIcon == null)
            {
                // The ItemIconLoad component is added on the first Init and reused by later ones.
                _seedIcon = transform.Find("SeedIcon").AddComponent<ItemIconLoad>();
            }
            _onBackEvent = onBackEvent;

            _def = def;
            _itemDef = ItemDefined.GetInstance().GetItemDefinition(_def.itemId);
            // If no item definition is found, the name and description keep their earlier text.
            if (_itemDef != null)
            {
                _nameLabel.text = _itemDef.name;
                _desLabel.text = _itemDef.typeDes;
            }
            _icon.mainTexture = _texMount.GetTexture(_def.seedImgId.ToString());
            _seedIcon.Init(_def.itemId);

            Refresh();
        }

        void Refresh()
        {
            //设置种子数量
            var count = ItemManager.GetItemCount(_def.itemId);
            _seedCountLabel.text = count.ToString();

            // The first matching case wins: seeds held shows Plant, otherwise purchasable shows
            // Buy, otherwise a tran id shows Transfer, otherwise no button shows. Count 0, isCost
            // false and tran 12 show only Transfer.
            if (count > 0)
            {
                _plantBtn.SetActive(true);
                _buyBtn.SetActive(false);
                _tranBtn.SetActive(false);
                return;
            }

            if (_def.isCost)
            {
                _plantBtn.SetActive(false);
                _buyBtn.SetActive(true);
                _tranBtn.SetActive(false);
                return;
            }

            if (_def.tran != 0)
            {
                _plantBtn.SetActive(false);
                _buyBtn.SetActive(false);
                _tranBtn.SetActive(true);
                return;
            }

            _plantBtn.SetActive(false);
            _buyBtn.SetActive(false);
            _tranBtn.SetActive(false);
        }

        void OnClickPlant(GameObject go)
        {
            // The count is checked again at click time, since it can change between Refresh and
            // the click.
            if (ItemManager.GetItemCount(_def.itemId) > 0)
            {
                ActivityManager.ReqJoinActivity(_def.id, _def.subId, ActivityGrainHandler.Plant);
                // The callback fires as soon as the request is sent, without waiting for the
                // server reply.
                DispatchBackEvent();
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("道具不足,无法种植"));
            }
        }

        void OnClickBuy(GameObject go)
        {
            if (_def.isCost)
            {
                // The confirm callback checks the cost item (cost.id), not the seed, at the moment
                // of confirming. A cost of 20 with 25 held sends the buy; with 15 it shows a tip.
                Action<object> action = (o) =>
                {
                    if (_def.cost.count <= ItemManager.GetItemCount(_def.cost.id))
                    {
                        ActivityManager.ReqJoinActivity(_def.id, _def.subId, ActivityGrainHandler.Buy);
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("资源不足,无法购买"));
                    }
                };
                var str = LangDefined.GetText("您的{0}数量不足,是否花费{1}{2}购买一份");
                // Fills {0} with the seed name, {1} with the cost count and {2} with the cost item
                // name.
                str = string.Format(str, ItemDefined.GetInstance().GetItemName(_def.itemId), _def.cost.count, ItemDefined.GetInstance().GetItemName(_def.cost.id));
                UIManager.ShowAlert("DefaultConfirmAlertPanel", str, action);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("无法通过购买获得"));
            }
        }

        void OnClickTran(GameObject go)
        {
            // tran holds an activity id; with no info for it, the player gets a "no jump" tip.
            var tranActivityInfo = ActivityManager.GetActivityInfo(_def.tran);
            if (tranActivityInfo != null)
            {
                // Searches CycleMain activities for one whose relationIds contain tran. The first
                // match opens the cycle panel with both infos, fires the callback and returns.
                var cycleList = ActivityManager.GetActivityListByType(Dalnoro.Enums.HotfixActivityType.CycleMain);
                for (int i = 0; i < cycleList.Count; i++)
                {
                    var cycleActivityInfo = cycleList[i];
                    if (cycleActivityInfo != null && cycleActivityInfo.definition != null && cycleActivityInfo.definition.relationIds != null && cycleActivityInfo.definition.relationIds.Length > 0)
                    {
                        for (int j = 0; j < cycleActivityInfo.definition.relationIds.Length; j++)
                        {
                            if (cycleActivityInfo.definition.relationIds[j] == _def.tran)
                            {
                                UIManager.ShowModule(HotfixUIModuleName.ActivityCyclePanel, new object[] { cycleActivityInfo, tranActivityInfo });
                                DispatchBackEvent();
                                return;
                            }
                        }
                    }
                }


                // No cycle activity contains the target, so a tip names the seed and the target
                // activity; the 2f argument is passed to ShowFloatTips.
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}为极稀有种子,可前往{1}活动中获取"), 
                ItemDefined.GetInstance().GetItemName(_def.itemId),
                tranActivityInfo.definition.name), 2f);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("无跳转项"));
            }
        }

        void OnItemChange(uint id, long count)
        {
            // Only a change to this seed's item refreshes; a change to the cost item does not.
            if (id == _def.itemId)
            {
                Refresh();
            }
        }


        void DispatchBackEvent()
        {
            // The callback is optional; a null callback is skipped.
            if (_onBackEvent != null)
            {
                _onBackEvent();
            }
        }

        #region BaseEvent

        /// 析构,放入对象池前执行
        public override void OnDestory()
        {
        }

        /// <summary>
        /// 直接显示脚本前开始
        /// </summary>
        public override void Start()
        {
        }

        #endregion BaseEvent
    }
}
