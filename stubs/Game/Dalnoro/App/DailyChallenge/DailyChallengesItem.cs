// Stand-in for the client's UI component DailyChallengesItem: kept to what the hot-fix uses.
// Left empty: ShowRemind, SetAwardInfo (src's patches replace them whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.App.DailyChallenge
{
    public class DailyChallengesItem : MonoBehaviour
    {
        public virtual bool ShowRemind()
        {
            return false;
        }

        public virtual void SetAwardInfo()
        {
        }

        public DailyChallengeItemInfo Info;

        private UIGrid _grid;

        private ListCache<CommonIcon> _iconList;

        private UIScrollView _scrollView;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _grid = transform.Find("grid").GetComponent<UIGrid>();
            _scrollView = transform.Find("scrollView").GetComponent<UIScrollView>();
        }
    }
}
