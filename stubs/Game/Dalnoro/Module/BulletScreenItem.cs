// Stand-in for the client's UI component BulletScreenItem: kept to what the hot-fix uses. Run shows the chat message in its label
// (its flight across the screen is drawing).
using System;
using System.Collections.Generic;
using Dalnoro.App.Chat;
using UnityEngine;

namespace Dalnoro.Module
{
    public class BulletScreenItem : MonoBehaviour
    {
        public virtual void Run(ChatInfo chatInfo)
        {
            _chatLabel.emojiText = chatInfo.message;
        }

        private EmojiText _chatLabel;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _chatLabel = transform.Find("chatLabel").GetComponent<EmojiText>();
        }
    }
}
