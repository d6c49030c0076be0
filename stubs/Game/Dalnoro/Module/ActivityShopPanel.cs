// Stand-in for the client's ActivityShopPanel: a UI panel; its parts are filled on Awake. Init keeps the activity and lists its
// shop entries in the scroll view (InitInfo); SecondsInvoke writes the time left in the time label.
// Left empty: RefreshUI (drawing of the panel's texts and images); SetBarItemList (src's patch replaces it whole).
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityShopPanel : BaseActivityPanel
    {
        private UILabel _timeLabel;
        private ActivityShopScrollView _scrollView;

        // The activity's shop entries, each shown as one cell of the scroll view.
        public List<ActivityShopDefinition> InitInfo(ActivityInfo info)
        {
            List<ActivityShopDefinition> defList = new List<ActivityShopDefinition>();
            List<ActivityShopItemInfo> infoList = new List<ActivityShopItemInfo>();
            foreach (BaseChildActivityDefinition child in info.definition.childList)
            {
                ActivityShopDefinition def = child as ActivityShopDefinition;
                if (def == null)
                {
                    continue;
                }
                defList.Add(def);
                ActivityShopItemInfo item = new ActivityShopItemInfo();
                item.activityDef = def;
                item.activityInfo = info;
                item.awardId = def.awardId;
                item.costList = def.costList;
                item.getList = def.getList;
                item.showIconId = (int)def.showIconId;
                infoList.Add(item);
            }
            _scrollView.Init(infoList);
            return defList;
        }

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(ActivityInfo info)
        {
            BaseInit(info);
            InitInfo(info);
            RefreshUI();
            SecondsInvoke();
        }

        public void RefreshUI()
        {
        }

        // The time left until the activity ends.
        public void SecondsInvoke()
        {
            if (activityInfo == null)
            {
                return;
            }
            long seconds = (long)(activityInfo.endTime - TimeManager.GetServerLocalDateTime()).TotalSeconds;
            _timeLabel.text = TimeUtil.Format(seconds, true, true);
        }

        public void SetBarItemList()
        {
        }
    }
}
