// Stand-in for the client's UI component GuildCreateItem: its parts are filled on Awake; kept to what the hot-fix uses.
// A row of the join group's guild list, given its guild by Init (the stand-in's own name); while shown its apply button
// applies to join.
// Left empty: RefreshUI (drawing of the row).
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

        public void Init(GuildInfo info)
        {
            _info = info;
            RefreshUI();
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
            UIEventListener.Get(_applyBtn).onClick += OnApplyClick;
        }

        public virtual void OnDisable()
        {
            UIEventListener.Get(_applyBtn).onClick -= OnApplyClick;
        }
    }
}
