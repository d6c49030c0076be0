// Stand-in for the client's UI component GuildCreateItem: its parts are filled on Awake; kept to what the hot-fix uses.
// Left empty: RefreshUI (drawing of the row); OnEnable, OnDisable (Unity messages).
using System;
using System.Collections.Generic;
using Dalnoro.App.Guild;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildCreateItem : MonoBehaviour
    {
        private GuildInfo _info;
        private GameObject _applyBtn;
        private UILabel _nameLabel;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        // Applies to join the item's guild.
        private void OnApplyClick(GameObject go)
        {
            GuildManager.JoinGuild(_info.id, _info.name, _info.level);
        }

        public virtual void RefreshUI()
        {
        }

        public virtual void OnEnable()
        {
        }

        public virtual void OnDisable()
        {
        }
    }
}
