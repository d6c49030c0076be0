/*
 * Runs the cross-world chat drawer. Awake caches the child widgets and sets up the message list.
 * Init, which needs Awake's lookups, sizes the slide tween once, fills the list from ChatManager's
 * cross-world messages and slides the drawer in. Click handlers are attached in OnEnable and
 * detached in OnDisable. Closing plays the tween backwards, and OnFinished then deactivates the
 * object. Sending works only while OtherWorldManager.IsFightTime holds, and the emoticon picker
 * writes its choice back into the input.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Fight;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Utils;
using Dalnoro.App.Net;
using Dalnoro.App.Chat;
using hot;
using Dalnoro.App.OtherWorld;

namespace Dalnoro.Module
{
    /// <summary>
    /// 异界寻宝聊天
    /// </summary>
    public class OtherWorldChat : IGameHotFixItemInterface
    {
        GameObject _countenanceButton;
        GameObject _sendButton;
        UIInput _input;
        ChatListScrollView _sv;
        UIWidget _closeButton;
        /// <summary>
        /// Stays null until the first Init, so the tween's end points are computed once and then
        /// reused.
        /// </summary>
        TweenPosition _tween;

        public override void Awake()
        {
            GameObject loopItem = transform.GetComponent<PrefabMount>().GetGameObject("ChatNewsItem");

            Transform content = transform.Find("Tween");

            _countenanceButton = content.Find("CountenanceButton").gameObject;
            _sendButton = content.Find("SendButton").gameObject;
            _input = content.Find("InputLabel").GetComponent<UIInput>();

            _sv = content.Find("Scroll View").AddHComponent<ChatListScrollView>();

            _sv.GetComponent<UIPanel>().addOrder = 9;
            // Messages stack vertically from the bottom up, built from the ChatNewsItem prefab
            // that the PrefabMount provides.
            _sv.ConfigScrollView(loopItem, ArrangeDirection.VERTICAL_DOWN_UP, 0, 70, 70, 1, false);

            _sv.type = ChatType.CROSS_WORLD;

            _closeButton = transform.Find("CloseButton").GetComponent<UIWidget>();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            _closeButton.gameObject.SetActive(true);

            if (_tween == null)
            {
                // Anchors are refreshed first so the width reflects the current screen before it
                // is compared.
                _closeButton.ResetAndUpdateAnchors();
                _tween = transform.Find("Tween").GetComponent<TweenPosition>();
                if (_closeButton.width > 1280)
                {
                    // On screens wider than 1280 the shown position moves left by half the excess:
                    // a width of 1480 gives (1280 - 1480) / 2 = -100, so to.x is -100.
                    _tween.to = new Vector3((1280 - _closeButton.width)/2, 0, 0);
                }
                // The start point is 800 units left of the end point, so to.x -100 gives from.x
                // -900 and the drawer slides in from the left.
                _tween.from = _tween.to - new Vector3(800, 0, 0);
            }

            _sv.ShowNewsList(ChatManager.GetChatList(ChatType.CROSS_WORLD));

            // Resetting before playing makes every Init restart the slide-in from its start,
            // wherever a previous close left the tween.
            _tween.ResetToStart();
            _tween.PlayForward();
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_countenanceButton).onClick -= OnCountenanceClick;
            UIEventListener.Get(_sendButton).onClick -= OnSendClick;
            UIEventListener.Get(_closeButton.gameObject).onClick -= OnCloseClick;

            // The tween is null if Init never ran, so the completion hook is removed only when the
            // tween exists.
            if (_tween != null)
            {
                EventDelegate.Remove(_tween.onFinished, OnFinished);
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_countenanceButton).onClick += OnCountenanceClick;
            UIEventListener.Get(_sendButton).onClick += OnSendClick;
            UIEventListener.Get(_closeButton.gameObject).onClick += OnCloseClick;
        }

        private void OnCloseClick(GameObject go)
        {
            _closeButton.gameObject.SetActive(false);

            // Removing before adding keeps OnFinished registered once, however often close is
            // clicked.
            EventDelegate.Remove(_tween.onFinished, OnFinished);
            EventDelegate.Add(_tween.onFinished, OnFinished);

            _tween.ResetToEnd();
            _tween.PlayReverse();
        }

        private void OnFinished()
        {
            // Deactivating triggers OnDisable, which detaches the click handlers and OnFinished.
            gameObject.SetActive(false);
        }

        private void OnSendClick(GameObject go)
        {
            // 时间限制
            if (!OtherWorldManager.IsFightTime())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("异界寻宝已结束"), 1);
                return;
            }

            // An empty field is ignored without a tip. Otherwise the text goes through the
            // forbidden-word replacement, a trim and the chat filter, and only a non-empty result
            // is sent, after which the field is cleared.
            if (!string.IsNullOrEmpty(_input.value))
            {
                string message = ForbiddenDefined.GetInstance().GetSafeText(_input.value).Trim();
                message = StringUtil.FilterChatString(message);
                if (string.IsNullOrEmpty(message))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("无法发送空消息"), 1);
                    return;
                }

                ChatManager.SendChatMessage(message, ChatType.CROSS_WORLD, 0, null, 0, true);

                _input.value = string.Empty;
            }
        }

        private void OnCountenanceClick(GameObject go)
        {
            AlertInfo info = new AlertInfo();
            info.OnConfirm += OnCountenanceConfirm;

            UIManager.ShowModule("CountenanceSelectPanel", info, _countenanceButton.transform.position, (byte)2, (int)50);
        }

        private void OnCountenanceConfirm(object obj)
        {
            // Only a boxed uint id is accepted; other confirm values are ignored.
            if (obj is uint && _input != null)
            {
                // 添加表情
                if (_input.value != null && _input.value.Length + 5 > _input.characterLimit)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("聊天长度已达上限,无法添加表情"), 1);
                    return;
                }

                uint countenanceId = (uint)obj;
                string countenanceName = CountenanceDefined.GetInstance().GetReplaceById(countenanceId);
                // The emoticon's replacement name from CountenanceDefined is appended between '@'
                // and '}' at the end of the input.
                _input.value += "@" + countenanceName + "}";
            }
        }

        public override void Start()
        {

        }
    }
}
