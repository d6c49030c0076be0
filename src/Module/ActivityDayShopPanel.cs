/*
 * Shows a daily shop activity split into two groups, each drawn by its own ActivityDayShopGroup
 * from DayShopData fetched by activity id. Awake binds the groups to their child transforms, and
 * Init fetches the data and draws. After that, a refresh follows either a full activity list
 * update or a push for this activity's id. The remaining-time label updates every second while the
 * panel is enabled.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.Item;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class ActivityDayShopPanel : IGameHotFixActivityPanelInterface
    {
        DayShopData data;

        /// <summary>
        /// group1 shows data group 1 under Group/Group1, and group2 shows group 2 under
        /// Group/Group2.
        /// </summary>
        ActivityDayShopGroup group1 = new ActivityDayShopGroup();

        ActivityDayShopGroup group2 = new ActivityDayShopGroup();

        UILabel _timeLabel;
        UILabel _desLabel;

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            group1.Awake(transform.Find("Group/Group1").transform);
            group2.Awake(transform.Find("Group/Group2").transform);
        }

        public override void Init(ActivityInfo info)
        {
            // Returns before fetching when info or its definition is missing, leaving any data
            // from an earlier Init.
            if (info == null || info.definition == null)
                return;
            data = HotfixActivityManager.activityDayShopHandler.GetDataById(info.id);


            RefreshUI();
        }

        void RefreshUI()
        {
            DayShopData.Group group1 = data.GetGroup(1);
            ActivityDayShopDefintion def1 = group1.GetDef(2);
            

            // The description is shown as stored, without a LangDefined lookup.
            _desLabel.text = activityInfo.definition.des;

            this.group1.Init(data.GetGroup(1));
            this.group2.Init(data.GetGroup(2));
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// Undoes each registration from OnEnable, including the groups' own.
        /// </summary>
        public override void OnDisable()
        {
            group1.OnDisable();
            group2.OnDisable();
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            Tick.RemoveSecondsInvoke(SecondsInvoke);

            ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
        }

        public override void OnEnable()
        {
            group1.OnEnable();
            group2.OnEnable();
            // The tick is registered here rather than in Init, so the label updates only while the
            // panel is enabled.
            Tick.AddSecondsInvoke(SecondsInvoke);
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
        }

        private void SecondsInvoke()
        {
            string timeStr = string.Empty;
            ActivityManager.GetActivityTimeDes(out timeStr, activityInfo, true);
            _timeLabel.text = timeStr;
        }

        private void OnGetActivityListInfo()
        {
            RefreshUI();
        }

        private void OnServicePushActivityChange(uint id, bool flag)
        {
            // Pushes for other activities are ignored.
            if (id == activityInfo.id)
            {
                RefreshUI();
            }
        }

        public override void Start()
        {
    
        }
    }
}
