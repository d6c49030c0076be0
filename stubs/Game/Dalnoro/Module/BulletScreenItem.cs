// Stand-in for the client's UI component BulletScreenItem: kept to what the hot-fix uses.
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
