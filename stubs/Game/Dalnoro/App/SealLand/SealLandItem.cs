// Stand-in for the client's UI component SealLandItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.App.SealLand
{
    public class SealLandItem : MonoBehaviour
    {
        public virtual void Awake()
        {
            InitFields();
        }

        public virtual void RefreshUI()
        {
        }

        public virtual void OnMopUpBtnClick(GameObject go)
        {
        }

        public virtual void OnFightBtnClick(GameObject go)
        {
        }

        public static void SetAwardInfo(SealLandPanel source, bool isPass)
        {
        }

        public SealLandItemInfo Info;

        private UILabel _fiffLabel;

        private ListCache<CommonIcon> _iconList;

        private UIScrollView _scrollView;

        private SweepSetInfo _sweepSet;

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _fiffLabel = transform.Find("fiffLabel").GetComponent<UILabel>();
            _scrollView = transform.Find("scrollView").GetComponent<UIScrollView>();
        }
    }
}
