// Stand-in for the client's UI component ActivitySevenDayLoginItem: kept to what the hot-fix uses.
// Left empty: RefreshUI (drawing of its icon and labels).
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivitySevenDayLoginItem : MonoBehaviour
    {
        public virtual void RefreshUI()
        {
        }

        public Dalnoro.App.Activity.ActivityLoginDayInfo Info;

        private CommonIcon _commonIcon;

        private UILabel _heroNameLabel;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _commonIcon = transform.Find("commonIcon").GetComponent<CommonIcon>();
            _heroNameLabel = transform.Find("heroNameLabel").GetComponent<UILabel>();
        }
    }
}
