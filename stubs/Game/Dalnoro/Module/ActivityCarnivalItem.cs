// Stand-in for the client's UI component ActivityCarnivalItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityCarnivalItem : MonoBehaviour
    {
        public virtual void Awake()
        {
            InitFields();
        }

        public virtual void Refresh()
        {
        }

        public virtual void Init(ActivityCarnivalDefinition def)
        {
        }

        private List<ActivityCarnivalIcon> _iconList;

        private PilePrizeInfo _normalInfo;

        private ActivityInfo _pileInfo;

        private UIScrollView _scrollView;

        private PilePrizeInfo _superInfo;

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _scrollView = transform.Find("scrollView").GetComponent<UIScrollView>();
        }
    }
}
