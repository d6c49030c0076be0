// Stand-in for the client's chat bar, a part of ToolBar (which sets it up in its Init): keeps the last chat it was told of and its
// time; its parts are filled on Awake, and its chat button (Panel/ChatButton, src's path) opens the chat; nothing is drawn.
// Left empty: Init, OnEnable, OnDisable (drawing the preview and the client's own chat listeners; src's patches read
// only prefab parts after them); OnChatClick (src's patch replaces it whole).
using System;
using Dalnoro.App.Chat;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ToolChatBar : MonoBehaviour
    {
        public ChatInfo lastInfo;
        private DateTime _lastPreviewChatTime;
        private ItemSelector _categorySelector;
        private EmojiText _chatPreviewText;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(transform.Find("Panel/ChatButton").gameObject).onClick += OnChatClick;
        }

        // Puts text into the label, cut and ended with "..." where it is wider than the label.
        private void SetEllipsisText(string text, UILabel label)
        {
            string shown = text;
            while (shown.Length > 0 && NGUIText.CalculatePrintedSize(shown + "...").x > label.width)
            {
                shown = shown.Substring(0, shown.Length - 1);
            }
            label.text = shown.Length < text.Length ? shown + "..." : text;
        }

        public void Init()
        {
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }

        private void OnChatNewNoticy(ChatInfo info)
        {
            lastInfo = info;
            _lastPreviewChatTime = info.date;
        }

        private void OnChatClick(GameObject go)
        {
        }
    }
}
