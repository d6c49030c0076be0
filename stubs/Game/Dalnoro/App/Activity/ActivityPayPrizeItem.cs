// Stand-in for the client's UI component ActivityPayPrizeItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityPayPrizeItem : MonoBehaviour
    {
        private UIScrollView _scrollView;
        private UILabel _targetCostLabel;
        private GameObject _receiveBtn;

        public virtual void Awake()
        {
            ViewParts.Fill(this);
        }

        public virtual void Refresh()
        {
        }

        public virtual void OnEnable()
        {
        }

        public virtual void OnDisable()
        {
        }

        public virtual void OnClikcReceive(GameObject go)
        {
        }

        public ActivityPayPrizeItemInfo Info;
    }
}
