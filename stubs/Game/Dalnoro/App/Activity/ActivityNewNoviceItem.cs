// Stand-in for the client's UI component ActivityNewNoviceItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityNewNoviceItem : MonoBehaviour
    {
        public virtual void Awake()
        {
            InitFields();
        }

        public virtual void SetBoxScore()
        {
        }

        public virtual void RefreshList()
        {
        }

        public virtual void RefreshBtnState()
        {
        }

        public virtual void OnAwardBtnClick(GameObject go)
        {
        }

        public void RefreshUI(NoviceInfo p1)
        {
        }

        private UISprite _awardBtn;

        private UIGrid _grid;

        private ListCache<CommonIcon> _iconList;

        private NoviceInfo _info;

        private UILabel _scoreLabel;

        private UIScrollView _uiSv;

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _awardBtn = transform.Find("awardBtn").GetComponent<UISprite>();
            _grid = transform.Find("grid").GetComponent<UIGrid>();
            _scoreLabel = transform.Find("scoreLabel").GetComponent<UILabel>();
            _uiSv = transform.Find("uiSv").GetComponent<UIScrollView>();
        }
    }
}
