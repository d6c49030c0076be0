// Stand-in for the client's UI component ActivityPilePrizeTimesItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityPilePrizeTimesItem : MonoBehaviour
    {
        private UIScrollView _uiSv;

        public virtual void Awake()
        {
            ViewParts.Fill(this);
        }
    }
}
