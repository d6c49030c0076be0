// Stand-in for the client's UI component ActivityCarnivalItem: kept to what the hot-fix uses. Init takes the carnival's pile-prize
// activity (relatedId) and its normal and super prizes (normalSubId, superSubId), then refreshes.
// Left empty: Refresh (drawing and layout of the prize icons).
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
            _pileInfo = ActivityManager.GetActivityInfo(def.relatedId);
            _normalInfo = null;
            _superInfo = null;
            if (_pileInfo != null)
            {
                foreach (PilePrizeInfo info in ActivityManager.activityPilePrizeHandler.GetListById(_pileInfo))
                {
                    if (info.subId == def.normalSubId)
                    {
                        _normalInfo = info;
                    }
                    if (info.subId == def.superSubId)
                    {
                        _superInfo = info;
                    }
                }
            }
            Refresh();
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
