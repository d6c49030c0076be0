// Stand-in for the client's UI component ActivityPilePrizeItem: kept to what the hot-fix uses.
// Left empty: OnEnable, OnDisable, RefreshStep (drawing; the hot-fix's patches do it).
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityPilePrizeItem : MonoBehaviour
    {
        public ActivityPilePrizeItemInfo Info;

        private bool IsGetAward()
        {
            return Info.pInfo.hasGetAward;
        }

        public void RefreshUI()
        {
            RefreshStep(IsGetAward());
        }

        private void RefreshStep(bool isGet)
        {
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        private UILabel _desLabel;

        private UIGrid _grid;

        private ListCache<CommonIcon> _iconList;

        private UILabel _setpLabel;

        private UIScrollView _uiSv;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _desLabel = transform.Find("desLabel").GetComponent<UILabel>();
            _grid = transform.Find("grid").GetComponent<UIGrid>();
            _setpLabel = transform.Find("setpLabel").GetComponent<UILabel>();
            _uiSv = transform.Find("uiSv").GetComponent<UIScrollView>();
        }
    }
}
