// Stand-in for the client's UI component ActivityDoctorLabRewardShowSv: kept to what the hot-fix uses.
// Left empty: ConfigScrollView (layout on screen).
using System;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityDoctorLabRewardShowSv : MonoBehaviour
    {
        public List<List<ActivityDoctorLabRewardShowItem>> itemsList = new List<List<ActivityDoctorLabRewardShowItem>>();

        public void ConfigScrollView(GameObject itemPrefab, Dalnoro.App.UI.ArrangeDirection direction, int cellWidth, int cellHeight, float padding, int maxPerLine, bool loop)
        {
        }

        public List<ActivityDoctorLabRewardShowItemInfo> datasList = new List<ActivityDoctorLabRewardShowItemInfo>();
        public int level;

        public void Init(List<ActivityDoctorLabRewardShowItemInfo> list, int level)
        {
            datasList = list ?? new List<ActivityDoctorLabRewardShowItemInfo>();
            this.level = level;
        }

        public void Init(List<uint> subIds, int level)
        {
            this.level = level;
        }
    }
}
