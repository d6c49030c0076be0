/*
 * Shows a lantern activity: a row of milestone groups, the player's current step count for the
 * Left lantern and the cost of the next step, and sends a join request when the award button is
 * pressed. ActivityLanternPanel builds one ActivityLanternGroup per child of the Lamps node in
 * Awake and fills them from the activity's LeftTotal definitions. Each group creates
 * ActivityLanternAwardItem cells from a shared prefab, one per reward. The current cost comes from
 * the Left-type definition whose start range holds the next step, and RefreshInfo and
 * OnClickGetAward run the same lookup. When OnJoinActivityEvent fires, the handler redraws the
 * groups and the cost.
 */
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using hot;
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.UI;
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.App.Loader;
using Qingame.Utils;
using Dalnoro.Enums;

namespace Dalnoro.Module 
{
    /// <summary>
    /// Every step lookup reads steps[lanternType], which is only ever assigned Left at its
    /// declaration, so the panel tracks the Left lantern alone.
    /// </summary>
    class ActivityLanternPanel : IGameHotFixActivityPanelInterface
    {
        byte lanternType = ActivityLanternType.Left;
        ActivityLanternGroup[] _groups = null;

        UILabel _timeLabel;

        GameObject helpBtn;
      

        string _timeDesTemp;

        GameObject getAwardBtn;
        UILabel costLabel;
        ItemIconLoad costItemIcon;
        UILabel curNum;
        float lastClickTime;
        public override void Awake()
        {
            getAwardBtn = transform.Find("getAwardBtn").gameObject;
            costLabel = transform.Find("getAwardBtn/costLabel").GetComponent<UILabel>();
            curNum = transform.Find("curNum").GetComponent<UILabel>();

            costItemIcon = transform.Find("getAwardBtn/costIcon").AddComponent<ItemIconLoad>();
        
            Transform lamps = this.transform.Find("Lamps");
            GameObject groupPrefab = this.transform.GetComponent<PrefabMount>().GetGameObject("ActivityLanternAwardItem");

            // One group is made per child of Lamps. RefreshList later shows as many groups as
            // there are LeftTotal definitions, up to this count, and hides the rest.
            _groups = new ActivityLanternGroup[lamps.childCount];
            for (int i = 0; i < lamps.childCount; i++)
            {
                HotfixItem groupHItem = lamps.GetChild(i).AddComponent<HotfixItem>();
                groupHItem.InitWithHotfixName(typeof(ActivityLanternGroup).Name);
                var group = groupHItem.panel as ActivityLanternGroup;
                _groups[i] = group;
                // The award-item prefab must reach the group before its first Init, because
                // GetOrAddItem instantiates reward cells from it.
                group.ItemPerfab = groupPrefab;
            }
      

            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            helpBtn = transform.Find("helpBtn").gameObject;
        }

      
        /// <summary>
        /// RefreshList reads the info passed in, while RefreshInfo reads the activityInfo member
        /// instead of the argument.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            RefreshList(info);
            RefreshInfo();
        }
        /// <summary>
        /// Walks the child definitions in order and gives each LeftTotal one the next free group
        /// slot. With three groups and five LeftTotal rows, only the first three rows are shown;
        /// with one row, groups 1 and 2 are hidden.
        /// </summary>
        void RefreshList(ActivityInfo info)
        {
            ActivityLanternData data = HotfixActivityManager.activityLanternHandler.GetOrGetNewData(info.id);
    
            // Counts the slots filled so far and then serves as the start index for hiding the
            // unused groups.
            int lightNum = 0;
            for (int i = 0; i < info.definition.childList.Count; i++)
            {
                ActivityLanternDefintion def = info.definition.childList[i] as ActivityLanternDefintion;
                
                if(def.type == ActivityLanternType.LeftTotal&&lightNum< _groups.Length)
                {
                    _groups[lightNum].gameObject.SetActive(true);
                    _groups[lightNum].Init(def);

                    lightNum++;
                }
               
            }
            for (int i = lightNum; i< _groups.Length; i++)
            {
                _groups[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the current Left step count and the cost of taking the next step.
        /// </summary>
        void RefreshInfo() {

            long steps = HotfixActivityManager.activityLanternHandler.GetOrGetNewData(activityInfo.id).steps[lanternType];

            curNum.text = steps.ToString();

            ActivityLanternDefintion awardDef = null;
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                ActivityLanternDefintion def = activityInfo.definition.childList[i] as ActivityLanternDefintion;
               
                // A row covers the next step when steps+1 lies in the half-open range (start[0],
                // start[1]]. With steps 4 and start [4, 8], the next step 5 matches; with steps 8
                // it does not, and a later row must cover 9. The first matching row wins.
                if(lanternType== def.type && steps+1 > def.start[0] && steps + 1 <= def.start[1])
                {
                    awardDef = def;
                    break;
                }
            }
            // Only the first cost entry is shown. When no row matches or the row has no cost, the
            // icon and label keep whatever they showed before.
            if(awardDef!=null&& awardDef.costList.list != null && awardDef.costList.list.Count >0)
            {
                costItemIcon.Init(awardDef.costList.list[0].id);
                costLabel.text = awardDef.costList.list[0].count.ToString();
                // The label turns red when the held count is below the required count, for example
                // 2 held against 3 needed.
                if(ItemManager.GetItemCount(awardDef.costList.list[0].id) < awardDef.costList.list[0].count)
                {
                    costLabel.color = Color.red;
                }
                else
                {
                    costLabel.color = Color.white;
                }
            }
        }


        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void ActivityListInfoToReset()
        {
        }

        public override void Start()
        { }
        public override void OnDestory()
        {
        }

        /// <summary>
        /// Each subscription made here is removed in OnDisable, so the handlers are attached once
        /// per enable and do not pile up across show and hide cycles.
        /// </summary>
        public override void OnEnable()
        {
            ActivityManager.OnJoinActivityEvent += OnJoinActivityCallback;
            UIEventListener.Get(getAwardBtn).onClick += OnClickGetAward;
            UIEventListener.Get(helpBtn).onClick += OnClickHelp;
            // RefreshTime stays registered with the Tick seconds callback for as long as the panel
            // is enabled.
            Tick.AddSecondsInvoke(RefreshTime);

        }

        public override void OnDisable()
        {
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityCallback;
            UIEventListener.Get(getAwardBtn).onClick -= OnClickGetAward;
            UIEventListener.Get(helpBtn).onClick -= OnClickHelp;
            Tick.RemoveSecondsInvoke(RefreshTime);
        }

        void OnClickHelp(GameObject btn)
        {
            UIManager.ShowModule("DesPanel", new string[] { LangDefined.GetText("活动说明"), activityInfo.definition.des });
        }

        public  void RefreshTime()
        {
            // Guards against the tick running while no activity is assigned.
            if (activityInfo != null)
            {
                ActivityManager.GetActivityTimeDes(out _timeDesTemp, activityInfo, true);
                _timeLabel.text = _timeDesTemp;
            }
        }

        /// <summary>
        /// Ignores its arguments, so any join event, including one for another activity, redraws
        /// this panel and then calls PropertyManager.ShowItemList.
        /// </summary>
        public void OnJoinActivityCallback(uint activiyId, uint subId, string type, int? parm1)
        {
            RefreshList(activityInfo);
            RefreshInfo();
            PropertyManager.ShowItemList("", 1);
        }

        /// <summary>
        /// Repeats RefreshInfo's row lookup against the latest step count instead of reusing what
        /// is displayed, then checks the costs before sending the request.
        /// </summary>
        public void OnClickGetAward(GameObject btn)
        {
            long steps = HotfixActivityManager.activityLanternHandler.GetOrGetNewData(activityInfo.id).steps[lanternType];

            ActivityLanternDefintion awardDef = null;

            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                ActivityLanternDefintion def = activityInfo.definition.childList[i] as ActivityLanternDefintion;
                if (lanternType == def.type && steps + 1 > def.start[0] && steps + 1 <= def.start[1])
                {
                    awardDef = def;
                    break;
                }
            }
            if(awardDef != null)
            {
                if (awardDef.costList.list != null && awardDef.costList.list.Count > 0)
                {
                    // Every cost entry is visited, but only entries of type 5 are compared against
                    // the held item count. The first short entry shows a tip naming the item and
                    // returns without sending any request.
                    for (int i = 0; i < awardDef.costList.list.Count; i++)
                    {
                        if (awardDef.costList.list[i].type == 5 && ItemManager.GetItemCount(awardDef.costList.list[i].id)< awardDef.costList.list[i].count)
                        {
                            string itemName = ItemDefined.GetInstance().GetItemName(awardDef.costList.list[i].id);
                            UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足"), itemName),1f);
                            return;
                        }
                    }
                }


                // PropertyManager.OpenGet is called right before the join request goes out.
                PropertyManager.OpenGet();


                // The request always uses sub id 0 and the Left lantern type. The view is not
                // redrawn here, only when OnJoinActivityEvent fires.
                HotfixActivityManager.ReqJoinActivity(activityInfo.id, 0, ActivityLanternType.Left);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已完成"),1f);
            }
           
        }
    }

    /// <summary>
    /// One milestone lantern: it shows the threshold from its LeftTotal definition, switches
    /// between the normal and obtained nodes, and lists the reward icons.
    /// </summary>
    public class ActivityLanternGroup : IGameHotFixItemInterface
    {
        public GameObject ItemPerfab;

        private GameObject NomalNode;
        private GameObject GettedNode;

        private Transform itemParent;
        private UIGrid grid;

        private UILabel numLabel;

        /// <summary>
        /// Reward cells are kept and reused across refreshes; surplus cells are only hidden, never
        /// destroyed.
        /// </summary>
        List<ActivityLanternAwardItem> items = new List<ActivityLanternAwardItem>();

        ActivityLanternDefintion _def;
        public override void Awake()
        {
            NomalNode = transform.Find("Nomal").gameObject;
            GettedNode = transform.Find("Selected").gameObject;
            numLabel = transform.Find("numLabel").GetComponent<UILabel>();
            itemParent= transform.Find("Grid");
            grid = transform.Find("Grid").GetComponent<UIGrid>();
        }

        public void Init(ActivityLanternDefintion def)
        {
            _def = def;

            RefreshList();
            RefreshInfo();
        }

        public void RefreshInfo()
        {
            // The milestone counts as reached when the Left step count, in the data looked up by
            // this definition's own id, is at least num. For example, 10 steps against num 10 is
            // reached, while 9 is not.
            bool Awarded = HotfixActivityManager.activityLanternHandler.GetOrGetNewData(_def.id).steps[ActivityLanternType.Left] >= _def.num;

            NomalNode.SetActive(!Awarded);
            GettedNode.SetActive(Awarded);

            numLabel.text = _def.num.ToString();
        }

        /// <summary>
        /// Reuses cells by index, activating and filling one per reward. It hides any cells left
        /// over from a longer previous list, then repositions the grid after the visibility
        /// changes.
        /// </summary>
        public void RefreshList()
        {
            bool Awarded = HotfixActivityManager.activityLanternHandler.GetOrGetNewData(_def.id).steps[ActivityLanternType.Left] >= _def.num;

            if (_def.reward.list != null && _def.reward.list.Count > 0)
            {
                for (int i = 0; i < _def.reward.list.Count; i++)
                {
                    ActivityLanternAwardItem item = GetOrAddItem(i);
                    // Activating before Init matters: the cell fetches its pooled icon in
                    // OnEnable, and Init uses that icon.
                    item.gameObject.SetActive(true);
                    AwardInfoDefinition award = _def.reward.list[i];
                    item.Init(award.id, award.type, award.count, Awarded);
                }
                for (int i = _def.reward.list.Count; i < items.Count; i++)
                {
                    items[i].gameObject.SetActive(false);
                }
            }
            else
            {

                for (int i = 0; i < items.Count; i++)
                {
                    items[i].gameObject.SetActive(false);
                }
            }

            grid.Reposition();

        }

        /// <summary>
        /// Appends a new cell when index is past the end, so it relies on indexes arriving in
        /// increasing order from 0, as RefreshList supplies them. A skipped index would store the
        /// new cell at a lower position than requested.
        /// </summary>
        public ActivityLanternAwardItem GetOrAddItem(int index)
        {
            if (items.Count > index)
            {
                return items[index];
            }

            GameObject item = NGUITools.AddChild(itemParent, ItemPerfab);

            HotfixItem hotfixItem =item.GetOrAddHComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(ActivityLanternAwardItem).Name);
            var panel = hotfixItem.panel as ActivityLanternAwardItem;
            items.Add(panel);
            item.name = index.ToString();
            return panel;
        }

        public override void OnDestory()
        {
      
        }

        public override void OnEnable()
        {
          
        }

        public override void OnDisable()
        {
         
        }

        public override void Start()
        {
           
        }
    }

    /// <summary>
    /// One reward icon cell. Its CommonIcon is taken from the shared icon pool while the cell is
    /// enabled and returned when the cell is disabled.
    /// </summary>
    public class ActivityLanternAwardItem : IGameHotFixItemInterface
    {
        private CommonIcon icon;

        private Transform iconParent;
        public override void Awake()
        {
            iconParent = transform.Find("icon");
        }

        public void Init(uint itemId, byte itemType, int count,bool Getted)
        {
            // Requires icon to be set, so the cell must have been enabled before Init is called.
            UIUtil.UpdateIcon(icon, itemId, itemType, count, false, true, 0, icon.gameObject, TipsTriggerType.Click, 2);
            // isSelect marks the reward as already obtained.
            icon.isSelect = Getted; 
        }

        public override void Start()
        {}

        public override void OnDestory()
        {}

        public override void OnDisable()
        {
            if (icon != null)
            {
                // Returns the icon to the pool and clears the reference, so the next OnEnable
                // takes a fresh one.
                GameObjectPoolManager.ManualDropToCache(icon, true);
                icon = null;
            }
        }

        public override void OnEnable()
        {
            if (icon == null)
            {
                icon = GameObjectPoolManager.iconCache.AddComponent(iconParent.gameObject); 
            }
        }
    }
}
