/*
 * Lets the player buy one activity shop entry or a batch of entries. Init takes an object[] of
 * {ActivityInfo, one ActivityShopDefinition or a list of them} and RefreshUI draws one reusable
 * row per definition. On an OK tap there are two paths. A single paid entry goes through
 * ReqJoinActivity, and OnJoinActivityEvent then calls PaySend. Every other case checks costs and
 * sends one award request per subId, recording them as pending in _subIdList1. The award success
 * and error handlers drain that list. When it empties they invoke OnGetBack and hide the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.App.Activity;
using Dalnoro.App.Util;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityCatShopBuyPanel : IGameHotFixPanelInterface
    {
        #region --Field--
        /// <summary>
        /// Static callback fired once the last pending award request is answered. A success
        /// receives object[] {granted subIds, PropertyManager.GetAllList()}. An error receives only
        /// GetAllList().
        /// </summary>
        public static Action<object> OnGetBack;
        private UIScrollView _sv;
        private UIGrid _grid;
        private GameObject _okButton;
        /// <summary>
        /// Pool of rows created under the grid. Rows are reused by index and surplus rows are
        /// hidden, not destroyed.
        /// </summary>
        private List<ActivityCatShopBuyItem> _itemList = new List<ActivityCatShopBuyItem>();
        /// <summary>
        /// Row prefab taken from the PrefabMount in Awake and cloned by GetItem.
        /// </summary>
        public GameObject ActivityCatShopBuyItem;

        private PrefabMount _mount;

        /// <summary>
        /// Non-null only when Init received a single definition; OnOkClick chooses its branch on
        /// this.
        /// </summary>
        private ActivityShopDefinition _def;//活动商店配置（单商品购买）
        /// <summary>
        /// For a single definition this is a one-element list holding _def, so RefreshUI handles
        /// both cases the same way.
        /// </summary>
        private List<ActivityShopDefinition> _defList;//活动商店配置（多商品购买）

        /// <summary>
        /// SubIds whose award requests are still pending. A non-empty list blocks new taps, each
        /// response removes its subId, and reaching zero closes the panel.
        /// </summary>
        private List<uint> _subIdList1 = new List<uint>();
        /// <summary>
        /// SubIds whose award requests succeeded; this list is handed to OnGetBack.
        /// </summary>
        private List<uint> _subIdList2 = new List<uint>();

        private ActivityInfo _info;

        private UIUnitResView _nullRes;
        #endregion
        #region --life--
        public override void Awake()
        {
            _mount = transform.GetComponent<PrefabMount>();

            ActivityCatShopBuyItem = _mount.GetGameObject("ActivityCatShopBuyItem");


            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _okButton = transform.Find("OkButton").gameObject;
            _nullRes = transform.Find("Person").AddComponent<UIUnitResView>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // State is reset on every open. Clearing _subIdList1 reopens the pending-request guard
            // in OnOkClick.
            _info = null;
            _def = null;
            _defList = new List<ActivityShopDefinition>();
            _subIdList1.Clear();

            if (obj is object[])
            {
                object[] args = obj as object[];
                // Only a two-element array is accepted. Any other argument leaves _info null, so
                // RefreshUI and the image setup are skipped.
                if (args.Length == 2)
                {
                    _info = args[0] as ActivityInfo;
                    if (args[1] is ActivityShopDefinition)
                    {
                        _def = args[1] as ActivityShopDefinition;
                        _defList.Add(_def);
                    }
                    else
                    {
                        _defList = args[1] as List<ActivityShopDefinition>;
                    }
                }
            }

            if (_info != null)
            {
                RefreshUI();
                // A unitImgId of 0 clears the image view instead of loading one.
                if (_info.definition.unitImgId != 0)
                {
                    _nullRes.Init(_info.definition.unitImgId, 100);
                }
                else _nullRes.Clear();
            }
        }

        /// <summary>
        /// 刷新ui
        /// </summary>
        private void RefreshUI()
        {
            // Initializes one row per definition in ascending index order, so GetItem only ever
            // needs to append. Example: 2 definitions and 3 pooled rows means rows 0 and 1 are
            // filled and row 2 is hidden.
            for (int i = 0; i < _defList.Count; i++)
            {
                ActivityCatShopBuyItem item = GetItem(i);
                item.Init(_info, _defList[i]);
            }

            for (int i = _defList.Count; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }

            // Repositioning after the visibility changes closes the gaps left by hidden rows;
            // ResetPosition scrolls back to the start.
            _grid.Reposition();
            _sv.ResetPosition();
        }

        /// <summary>
        /// 获取item
        /// </summary>
        private ActivityCatShopBuyItem GetItem(int i)
        {
            // An index inside the pool reuses and reactivates the existing row. Otherwise the
            // prefab is cloned under the grid, its HotfixItem is bound to ActivityCatShopBuyItem
            // logic if no panel is attached yet, and the row is appended.
            if (i < _itemList.Count)
            {
                ActivityCatShopBuyItem item = _itemList[i];
                item.gameObject.SetActive(true);
                return item;
            }
            else
            {
                HotfixItem ss = NGUITools
                    .AddChild(_grid.gameObject, ActivityCatShopBuyItem)
                    .GetComponent<HotfixItem>();
                if (ss.panel == null)
                    ss.InitWithHotfixName(typeof(ActivityCatShopBuyItem).Name);
                ActivityCatShopBuyItem buyItem = ss.panel as ActivityCatShopBuyItem;
                _itemList.Add(buyItem);
                return buyItem;
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // The join handlers are removed here as well because OnOkClick may have attached them
            // for a paid purchase that is still pending.
            UIEventListener.Get(_okButton).onClick -= OnOkClick;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnJionActivityErrorEvent -= OnJionActivityErrorEvent;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            HotActivityManager.HotfixOnGetActivityAwardError -= HotfixOnGetActivityAwardError;
        }
        public override void OnEnable()
        {
            // Join events are not subscribed here; OnOkClick attaches them only on the paid path.
            UIEventListener.Get(_okButton).onClick += OnOkClick;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            HotActivityManager.HotfixOnGetActivityAwardError += HotfixOnGetActivityAwardError;
        }

        private void HotfixOnGetActivityAwardError(uint id, uint subId)
        {
            // Ignores other activities and subIds that are not pending. A failed subId is removed
            // without being added to _subIdList2. If it was the last one pending, OnGetBack
            // receives only the property list.
            if (_info != null && _info.id == id && _subIdList1.Contains(subId))
            {
                _subIdList1.Remove(subId);
                if (_subIdList1.Count == 0)
                {
                    OnGetBack?.Invoke(PropertyManager.GetAllList());
                    Dalnoro.App.UI.UIManager.HideModule(Dalnoro.Enums.HotfixUIModuleName.ActivityCatShopBuyPanel);
                }
            }
        }

        /// <summary>
        /// 领取活动奖励回调
        /// </summary>
        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            // Moves the subId from pending to granted. Example: subIds 11 and 12 are requested.
            // After 11 answers, pending is {12} and granted is {11}. After 12 answers, pending is
            // empty and OnGetBack gets {11, 12}.
            if (_info != null && _info.id == id && _subIdList1.Contains(subId))
            {
                _subIdList1.Remove(subId);
                _subIdList2.Add(subId);
                if (_subIdList1.Count == 0)
                {
                    OnGetBack?.Invoke(new object[] { _subIdList2, PropertyManager.GetAllList() });
                    Dalnoro.App.UI.UIManager.HideModule(Dalnoro.Enums.HotfixUIModuleName.ActivityCatShopBuyPanel);
                }
            }
        }


        /// <summary>
        /// 领取奖励
        /// </summary>
        private void OnOkClick(GameObject go)
        {
            // Award requests from an earlier tap are still waiting for their responses.
            if (_subIdList1.Count > 0)
                return;

            // Purchases are allowed only while the activity is Open.
            if (ActivityManager.GetActivityOpenState(_info) != ActivityOpenState.Open)
            {
                Dalnoro.App.UI.UIManager.ShowFloatTips(LangDefined.GetText("活动参与时间已结束"));
                return;
            }

            if (_def != null)
            {
                // A non-zero awardId with a matching PayDefinition takes the paid path. If no
                // PayDefinition matches, the tap does nothing.
                if (_def.awardId != 0)
                {
                    PayDefinition pay = PayDefined.GetInstance().GetPayDefinitionByAwardId(_def.awardId);
                    if (pay != null)
                    {
                        //内购
                        ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
                        ActivityManager.OnJionActivityErrorEvent -= OnJionActivityErrorEvent;
                        ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
                        ActivityManager.OnJionActivityErrorEvent += OnJionActivityErrorEvent;
                        ActivityManager.ReqJoinActivity(_def.id, _def.subId);
                        return;
                    }
                }
                else
                {
                    // Free or cost-based purchase: both tracking lists restart for this request.
                    _subIdList1.Clear();
                    _subIdList2.Clear();

                    //道具或消耗货币
                    for (int k = 0; k < _def.costList.list.Count; k++)
                    {
                        AwardInfoDefinition costItem = _def.costList.list[k];
                        // Only cost entries of type 5 are compared with ItemManager counts;
                        // entries of other types are not checked here.
                        if (costItem.type == 5 && costItem.count > ItemManager.GetItemCount(costItem.id))
                        {
                            Dalnoro.App.UI.UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法购买"));
                            return;
                        }
                    }

                    //其他本地其他货币
                    _subIdList1.Add(_def.subId);
                    // The subId was recorded as pending before the request was sent, so the
                    // response handlers will recognize it.
                    PropertyManager.OpenGet();
                    HotActivityManager.HotfixReqGetActivityAward(_def.id, _def.subId);

                    return;
                }
            }
            else
            {
                _subIdList1.Clear();
                _subIdList2.Clear();

                // Type-5 costs are summed per item id across every definition, so shared items are
                // checked against the combined total. Example: A costs 3 of item 101 and B costs
                // 4, so 7 is required. Owning 6 fails the check even though each entry alone is
                // affordable.
                Dictionary<uint, long> dict = new Dictionary<uint, long>();
                for (int i = 0; i < _defList.Count; i++)
                {
                    ActivityShopDefinition def = _defList[i];
                    for (int j = 0; j < def.costList.list.Count; j++)
                    {
                        AwardInfoDefinition item = def.costList.list[j];
                        if (item.type == 5)
                        {
                            if (dict.TryGetValue(item.id, out long count))
                            {
                                dict[item.id] = count + item.count;
                            }
                            else
                                dict[item.id] = item.count;
                        }
                    }

                    // Every definition's subId becomes pending, including entries with no costs.
                    _subIdList1.Add(def.subId);
                }

                foreach (var item in dict)
                {
                    if (item.Value > ItemManager.GetItemCount(item.Key))
                    {
                        Dalnoro.App.UI.UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法购买"));
                        // The pending list is cleared so the guard does not block the next tap.
                        _subIdList1.Clear();
                        return;
                    }
                }

                //其他本地其他货币
                PropertyManager.OpenGet();
                for (int i = 0; i < _subIdList1.Count; i++)
                {
                    // The batch path uses _info.id as the activity id, while the single path uses
                    // _def.id.
                    HotActivityManager.HotfixReqGetActivityAward(_info.id, _subIdList1[i]);
                }
            }
        }

        /// <summary>
        /// Only detaches the join handlers. The pending list is untouched, so the player can tap
        /// again.
        /// </summary>
        private void OnJionActivityErrorEvent(uint obj)
        {

            //内购
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnJionActivityErrorEvent -= OnJionActivityErrorEvent;
        }

        private void OnJoinActivityEvent(uint id, uint subId, string arg3, int? arg4)
        {

            // Reacts only to the response for the current _def. The handlers are detached first,
            // then payment is sent if the award still resolves to a PayDefinition.
            if (_def != null &&
                _def.id == id &&
                _def.subId == subId)
            {
                //内购
                ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
                ActivityManager.OnJionActivityErrorEvent -= OnJionActivityErrorEvent;

                PayDefinition pay = PayDefined.GetInstance().GetPayDefinitionByAwardId(_def.awardId);
                if (pay != null)
                {
                    Channel.ChannelManager.PaySend(_def.awardId);
                }
            }
        }

        public override void Start()
        {
        }
        #endregion
    }
}
