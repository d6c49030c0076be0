// Stand-in for the client's UI component ArenaSelectItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.UI;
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
        }

        public virtual void RefreshUI()
        {
        }

        public virtual void OnItemClick(GameObject go)
        {
        }

        public virtual void RefreshTIme()
        {
        }

        public virtual void OnDisable()
        {
        }

        public void OnUpdateTime3(string p1, long p2)
        {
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
