// Stand-in for the client's UI component GuildLogItem: kept to what the hot-fix uses.
// Left empty: RefreshUI (src's patch replaces it whole); AddRedPoint, ShowRedNotify (no src job reaches them).
using System;
using System.Collections.Generic;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildLogItem : MonoBehaviour
    {
        public virtual void RefreshUI()
        {
        }

        public GuildLogInfo Info;

        private void AddRedPoint(object p1, object p2, object p3, object p4)
        {
        }

        private void ShowRedNotify(object p1, object p2, object p3, object p4, object p5)
        {
        }

        private GameObject _applyBtn;

        private object _bgLoad;

        private object _bgLoader;

        private object _buttonGrid;

        private object _closeButton;

        private object _eliteActionButton;

        private object _helpButton;

        private GuildInfo _info;

        private object _infoGroup;

        private List<GuildInfo> _infoList;

        private UIInput _input;

        private GameObject _memberButton;

        private UILabel _messageLabel;

        private UILabel _nameLabel;

        private GameObject _noSearchedSign;

        private object _signInButton;

        private object _storeButton;

        private TabBar _tabContainer;

        private UILabel _timeLabel;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _applyBtn = transform.Find("applyBtn").gameObject;
            _input = transform.Find("input").GetComponent<UIInput>();
            _memberButton = transform.Find("memberButton").gameObject;
            _messageLabel = transform.Find("messageLabel").GetComponent<UILabel>();
            _nameLabel = transform.Find("nameLabel").GetComponent<UILabel>();
            _noSearchedSign = transform.Find("noSearchedSign").gameObject;
            _tabContainer = transform.Find("tabContainer").GetComponent<TabBar>();
            _timeLabel = transform.Find("timeLabel").GetComponent<UILabel>();
        }
    }
}
