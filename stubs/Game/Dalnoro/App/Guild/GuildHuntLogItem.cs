// Stand-in for the client's UI component GuildHuntLogItem: kept to what the hot-fix uses.
// Left empty: Init (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Guild
{
    public class GuildHuntLogItem : MonoBehaviour
    {
        public virtual void Init(GuildDuplicateLogInfo info)
        {
        }

        private UILabel _messageLabel;

        private UILabel _timeLabel;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _messageLabel = transform.Find("messageLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("timeLabel").GetComponent<UILabel>();
        }
    }
}
