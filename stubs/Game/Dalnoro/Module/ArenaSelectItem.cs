// Stand-in for the client's UI component ArenaSelectItem: kept to what the hot-fix uses. Init keeps the entry's type, shows its
// background (ArenaSelectFlag.GetItemBgId, in _tex under "Preview/ArenaSelect", the stand-in's own path) and refreshes; a click
// on the arena entry opens the arena panel on its arena tab (the client's other entries open screens of the client's own, not
// here); OnUpdateTime3 writes the given text and time left in the time label.
// Left empty: RefreshUI, RefreshTIme (drawing of the entry and its countdown); OnDisable (the client's own event hooks: src
// reads nothing it sets).
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ArenaSelectItem : MonoBehaviour
    {
        public virtual void Awake()
        {
            InitFields();
        }

        public virtual void Init(int v)
        {
            _typeFlag = (byte)v;
            _tex.Init("Preview/ArenaSelect", ArenaSelectFlag.GetItemBgId(_typeFlag));
            RefreshUI();
        }

        public virtual void RefreshUI()
        {
        }

        public virtual void OnItemClick(GameObject go)
        {
            if (_typeFlag == ArenaSelectFlag.Arena)
            {
                UIManager.ShowModule("ArenaMainPanel", ArenaMainType.Arena);
            }
        }

        public virtual void RefreshTIme()
        {
        }

        public virtual void OnDisable()
        {
        }

        public void OnUpdateTime3(string p1, long p2)
        {
            _timeLabel.text = p1 + TimeUtil.Format(p2, true, true);
        }

        private UILabel _desLabel;

        private GameObject _lock;

        private Dalnoro.App.UI.PreviewLoad _tex;

        private UILabel _timeLabel;

        private byte _typeFlag;

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _desLabel = transform.Find("desLabel").GetComponent<UILabel>();
            _lock = transform.Find("lock").gameObject;
            _tex = transform.Find("tex").GetComponent<Dalnoro.App.UI.PreviewLoad>();
            _timeLabel = transform.Find("timeLabel").GetComponent<UILabel>();
        }
    }
}
