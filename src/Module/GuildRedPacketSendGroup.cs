/*
 * Drives the guild red packet purchase view, which has five parts: a horizontal carousel of
 * buy-type packet definitions, a detail area for the selected one, a personal daily limit line, an
 * optional custom message, and a send button that starts payment. RefreshList fills pooled
 * GuildRedPacketSendItem children and hands them to a GuildRedPacketSendGroupTween. The tween's
 * OnSelectChange callback drives SelectItem, which in turn calls RefreshInfo. Sending runs three
 * local limit checks and then asks the red packet handler to verify the purchase. Only a verify
 * reply that matches the selection calls the channel payment with the packet's award id. OnDisable
 * clears the selection, and a later Init reselects index 0 through the tween.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Award;
using Dalnoro.App.Guild;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Channel;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildRedPacketSendGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Prefab cloned under _group, once for each listed definition. A clone's HotfixItem is
        /// initialized with the item type name when it has no panel yet.
        /// </summary>
        public GameObject GuildRedPacketSendItem;
        private GameObject _leftButton;
        private GameObject _rightButton;
        private UIPanel _panel;
        private Transform _group;
        private CommonIcon _icon;
        private UILabel _awardLabel;
        private UILabel _numLabel;
        private UILabel _desLabel;
        private GameObject _setButton;
        private UILabel _timeLabel;
        private UIGrid _iconGrid;
        private UILabel _limitLabel;
        private UISprite _sendButton;
        private UILabel _costLabel;
        private string _setDes;
        /// <summary>
        /// Pools reused across refreshes: one holds award content icons and the other holds
        /// carousel items. Surplus entries are hidden, not destroyed.
        /// </summary>
        private List<CommonIcon> _iconList = new List<CommonIcon>();
        private List<GuildRedPacketSendItem> _itemList = new List<GuildRedPacketSendItem>();
        private GuildRedPacketSendItem _selectItem;
        /// <summary>
        /// _sendTime gates OnSetClick. _awardId remembers the award sent to payment so that
        /// OnExchanged can match it.
        /// </summary>
        private float _sendTime;
        private uint _awardId;
        private GuildRedPacketSendGroupTween _tween;
        public override void Awake()
        {
            _leftButton = transform.Find("LeftButton").gameObject;
            _rightButton = transform.Find("RightButton").gameObject;
            _panel = transform.Find("ScrollView").GetComponent<UIPanel>();
            _group = _panel.transform.Find("Group");
            _awardLabel = transform.Find("Icon/AwardLabel").GetComponent<UILabel>();
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _setButton = transform.Find("SetButton").gameObject;
            if (HotfixUserManager.isOpinionLimit)
            {
                _setButton.SetActive(false);
            }
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _limitLabel = transform.Find("LimitLabel").GetComponent<UILabel>();
            _iconGrid = transform.Find("IconGrid").GetComponent<UIGrid>();
            _sendButton = transform.Find("SendButton").GetComponent<UISprite>();
            _costLabel = _sendButton.transform.Find("CostLabel").GetComponent<UILabel>();
            // The carousel logic lives in a hotfix component on the Tween child. SetData gives it
            // a spacing of 185, a minimum scale of 0.7 reached two spacings from center, and a
            // selection window of 100 units.
            var item = transform.Find("Tween").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(GuildRedPacketSendGroupTween).Name);
            _tween = item.panel as GuildRedPacketSendGroupTween;
            _tween.SetData(_panel, _group, _itemList, 185, 0.7f, 2, 100);
        }
        public void Init()
        {
            // After the reset, RefreshList ends by letting the tween select index 0, which fills
            // in the detail area.
            _sendTime = 0;
            RefreshList();
        }
        private void SelectItem(GuildRedPacketSendItem item)
        {
            // Pooled items without a definition are ignored. Selecting the same item again is a
            // no-op, so the arrows and info refresh only on a real change.
            if (item.def == null)
            {
                return;
            }
            if (item != _selectItem)
            {
                if (_selectItem != null)
                {
                    _selectItem.SetSelect(false);
                }
                _selectItem = item;
                _selectItem.SetSelect(true);
                // Left shows while a higher index exists and right while the index is above zero.
                // This matches InitTween(true) stepping up and InitTween(false) stepping down.
                _leftButton.SetActive(_tween.isLeft);
                _rightButton.SetActive(_tween.isRight);
                RefreshInfo();
            }
        }
        private void RefreshList()
        {
            // Only Buy-type definitions are listed. Pool item i shows definition i, and new items
            // are created when the pool is shorter than the list.
            var templist = GuildRedPackeDefined.GetInstance().GetDefListByType(GuildRedPackeType.Buy);
            for (int i = 0; i < templist.Count; i++)
            {
                GuildRedPacketSendItem group = null;
                if (i < _itemList.Count)
                {
                    group = _itemList[i];
                    group.gameObject.SetActive(true);
                }
                else
                {
                    var comp = NGUITools.AddChild(_group.gameObject, GuildRedPacketSendItem).GetComponent<HotfixItem>();
                    if (comp.panel == null)
                    {
                        comp.InitWithHotfixName(typeof(GuildRedPacketSendItem).Name);
                    }
                    group = comp.panel as GuildRedPacketSendItem;
                    _itemList.Add(group);
                }
                group.Init(templist[i], i);
            }
            for (int i = templist.Count; i < _itemList.Count; i++)
            {
                // Surplus items get index -1 so that the tween skips positioning, scaling and
                // selecting them.
                _itemList[i].index = -1;
                _itemList[i].gameObject.SetActive(false);
            }
            // With no definitions the tween is not reinitialized, so nothing gets selected.
            if (templist.Count > 0)
            {
                _tween.Init(0, templist.Count);
            }
        }
        private void RefreshInfo()
        {
            if (_selectItem == null || _selectItem.def == null)
            {
                return;
            }
            // Changing the selection discards the custom message and drops any pending verify
            // callback. A late verify reply for the previous item therefore triggers nothing here.
            _setDes = string.Empty;
            HotfixGuildManager.redPackeHandler.OnVerifyBuyRed -= OnVerifyBuyRed;
            var def = _selectItem.def;
            _desLabel.text = def.des;
            _timeLabel.text = GetTimeStr(def.time);
            _numLabel.text = def.number.ToString();
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon").gameObject);
            }
            _icon.SetSize(55, 55, false);
            _awardLabel.text = def.rewardNum.ToString();
            UIUtil.UpdateIconShow(_icon, def.rewardId, def.rewardType);
            // The cost text comes from the pay definition tied to the packet's award id (param1),
            // formatted for the channel's country code.
            _costLabel.text = PayDefined.GetInstance().GetPayConvertShow(ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(def.param1));
            RefreshTimes();
            var awardDef = AwardDefined.GetInstance().GetAwardDefinition(def.param1);
            RefreshAwardList(awardDef);
        }
        private void RefreshTimes()
        {
            if (_selectItem == null || _selectItem.def == null)
            {
                return;
            }
            var def = _selectItem.def;
            int temp = 0;
            // The used count for this definition's group comes from the personal times info of its
            // type, and a missing group counts as zero. Example: with a limit of 3 and 1 used, the
            // label reads 2/3. With 3 or more used, it reads 0/3 and the send button turns gray.
            HotfixGuildManager.redPackeHandler.GetTimesInfo(def.type).timesDict.TryGetValue(def.group, out temp);
            var count = def.limit - temp;
            if (count <= 0)
            {
                count = 0;
                _sendButton.SetGray(true);
            }
            else
            {
                _sendButton.SetGray(false);
            }
            _limitLabel.text = string.Format(LangDefined.GetText("今日限购:{0}/{1}"), count, def.limit);
        }
        private void RefreshAwardList(AwardDefinition awardDef)
        {
            var count = 0;
            if (awardDef != null)
            {
                if (awardDef.reward != null)
                {
                    // Icons are taken from _iconList in order, and new ones are added to the grid
                    // when it runs out. A null award or reward list leaves count at zero, so every
                    // icon is hidden.
                    for (var i = 0; i < awardDef.reward.Count; i++)
                    {
                        var item = awardDef.reward[i];
                        CommonIcon icon = null;
                        if (count >= _iconList.Count)
                        {
                            icon = AssetManager.AddUIComponent<CommonIcon>(_iconGrid.gameObject);
                            _iconList.Add(icon);
                        }
                        else
                        {
                            icon = _iconList[count];
                            icon.gameObject.SetActive(true);
                        }
                        icon.SetSize(65, 65, false);
                        UIUtil.UpdateIconShow(icon, item.id, item.type, item.count, false, icon.gameObject);
                        count++;
                    }
                }
            }
            for (var i = count; i < _iconList.Count; i++)
            {
                _iconList[i].gameObject.SetActive(false);
            }
            // Re-lays out the grid after icons were shown or hidden.
            _iconGrid.Reposition();
        }
        /// <summary>
        /// From one hour up, formats seconds as hours and minutes, dropping any leftover seconds.
        /// Below an hour, it uses minutes and seconds. Examples: 5400 gives 1 and 30 in the
        /// hour-minute text, 3600 gives the hour-only text with 1, 90 gives 1 and 30 in the
        /// minute-second text, and 120 gives the minute-only text with 2.
        /// </summary>
        private string GetTimeStr(long time)
        {
            if (time >= 3600)
            {
                var h = time / 3600;
                time %= 3600;
                var m = time / 60;
                if (m > 0)
                {
                    return string.Format(LangDefined.GetText("{0}小时{1}分钟"), h, m);
                }
                return string.Format(LangDefined.GetText("{0}小时"), h);
            }
            var minute = time / 60;
            time %= 60;
            if (time > 0)
            {
                return string.Format(LangDefined.GetText("{0}分钟{1}秒"), minute, time);
            }
            return string.Format(LangDefined.GetText("{0}分钟"), minute);
        }
        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            UIEventListener.Get(_setButton).onClick -= OnSetClick;
            UIEventListener.Get(_sendButton.gameObject).onClick -= OnSendClick;
            UIEventListener.Get(_leftButton).onClick -= OnLeftClick;
            UIEventListener.Get(_rightButton).onClick -= OnRightClick;
            AwardManager.OnExchanged -= OnExchanged;
            HotfixGuildManager.redPackeHandler.OnVerifyBuyRed -= OnVerifyBuyRed;
            HotfixGuildManager.redPackeHandler.OnRedAddPush -= OnRedAddPush;
            _tween.OnSelectChange -= OnSelectChange;
            // Icons are cleared and removed from the tips registry. _selectItem is reset so that
            // the next selection change refreshes the info again.
            if (_icon != null)
            {
                _icon.Clear();
            }
            for (var i = 0; i < _iconList.Count; i++)
            {
                var icon = _iconList[i];
                TipsManager.UnRegister(icon.gameObject);
                icon.Clear();
            }
            _selectItem = null;
        }
        public override void OnEnable()
        {
            UIEventListener.Get(_setButton).onClick += OnSetClick;
            UIEventListener.Get(_sendButton.gameObject).onClick += OnSendClick;
            UIEventListener.Get(_leftButton).onClick += OnLeftClick;
            UIEventListener.Get(_rightButton).onClick += OnRightClick;
            AwardManager.OnExchanged += OnExchanged;
            HotfixGuildManager.redPackeHandler.OnRedAddPush += OnRedAddPush;
            _tween.OnSelectChange += OnSelectChange;
        }
        /// <summary>
        /// A new-packet push refreshes only the limit line and the gray state of the send button.
        /// </summary>
        private void OnRedAddPush()
        {
            RefreshTimes();
        }
        private void OnRightClick(GameObject go)
        {
            _tween.InitTween(false);
        }
        private void OnLeftClick(GameObject go)
        {
            _tween.InitTween(true);
        }
        private void OnSelectChange(int index)
        {
            // Finds the pooled item whose index matches. Hidden items carry -1 and never match.
            for (var i = 0; i < _itemList.Count; i++)
            {
                if (_itemList[i].index == index)
                {
                    SelectItem(_itemList[i]);
                    break;
                }
            }
        }
        private void OnExchanged(AwardTimesInfo info)
        {
            // A completed exchange of the award that was sent to payment resets the _sendTime gate
            // to zero.
            if (_awardId == info.Id)
            {
                _sendTime = 0;
            }
        }
        private void OnSendClick(GameObject go)
        {
            if (_selectItem == null || _selectItem.def == null)
            {
                return;
            }
            var def = _selectItem.def;
            int temp = 0;
            HotfixGuildManager.redPackeHandler.GetTimesInfo(def.type).timesDict.TryGetValue(def.group, out temp);
            // Checks run in order: the personal daily limit for the group, then the guild daily
            // limit from guildBuyDict, then the award's own limit when it is nonzero. Each failed
            // check shows a tip and stops the send.
            if (def.limit - temp <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("今日购买次数已达上限"));
                return;
            }
            HotfixGuildManager.redPackeHandler.guildBuyDict.TryGetValue(def.group, out temp);
            if (def.guildLimit - temp <= 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("公会今日购买次数已达上限"));
                return;
            }
            var awardDef = AwardDefined.GetInstance().GetAwardDefinition(def.param1);
            if (awardDef.limit != 0)
            {
                if (awardDef.limit - AwardManager.GetTimes(def.param1) <= 0)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("今日充值次数已达上限"));
                    return;
                }
            }
            // Removing before adding keeps a single subscription even after repeated clicks.
            HotfixGuildManager.redPackeHandler.OnVerifyBuyRed -= OnVerifyBuyRed;
            HotfixGuildManager.redPackeHandler.OnVerifyBuyRed += OnVerifyBuyRed;
            HotfixGuildManager.redPackeHandler.ReqVerifyBuyRed(_selectItem.def.id, _setDes);
        }
        private void OnVerifyBuyRed(uint id)
        {
            // The handler unsubscribes itself, so each verify request is acted on once. A reply
            // whose id differs from the current selection's definition id is ignored.
            HotfixGuildManager.redPackeHandler.OnVerifyBuyRed -= OnVerifyBuyRed;
            if (_selectItem == null || _selectItem.def == null)
            {
                return;
            }
            if (_selectItem.def.id == id)
            {
                // Stored so that OnExchanged can match the completed exchange to this payment.
                _awardId = _selectItem.def.param1;
                ChannelManager.PaySend(_awardId);
            }
        }
        private void OnSetClick(GameObject go)
        {
            // Refused while Time.time is within 5 seconds of _sendTime.
            if (Time.time - _sendTime <= 5f)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请勿频繁操作"));
                return;
            }
            // The entered text is passed through ForbiddenDefined.GetSafeText and trimmed. An
            // empty result restores the definition's own description, or blank text when nothing
            // is selected.
            SetMessageInfo info = new SetMessageInfo(LangDefined.GetText("寄语"), HotProjectDefined.guildRedDesLength, (obj) =>
            {
                _setDes = obj;
                _setDes = ForbiddenDefined.GetInstance().GetSafeText(_setDes, false).Trim();
                if (string.IsNullOrEmpty(_setDes))
                {
                    if (_selectItem == null || _selectItem.def == null)
                    {
                        _desLabel.text = string.Empty;
                    }
                    else
                    {
                        _desLabel.text = _selectItem.def.des;
                    }
                }
                else
                {
                    _desLabel.text = _setDes;
                }
            });
            // The panel opens prefilled with the current message, with a length limit of
            // guildRedDesLength.
            info.message = _setDes;
            UIManager.ShowModule(HotfixUIModuleName.SetMessagePanel, info);
        }
        public override void Start()
        {
        }
    }
}
