/*
 * Lists the shop entries of one activity in a scrolling table, with a separator line wherever
 * consecutive entries belong to different display groups. It also shows the activity's remaining
 * time, refreshed every second. Entry items and lines are pooled: RefreshRewardList first returns
 * everything to the hidden node, then takes items and lines back in display order, reusing pooled
 * objects before instantiating new ones. Init drives the whole refresh and registers the
 * per-second timer, which OnDisable removes.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enum;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    /// <summary>
    /// 商店类活动
    /// </summary> 
    public class ActivityCustomShopPanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Pools of shop items and separator lines; each object sits in either the unused or the
        /// used list of its kind, and used ones are parented to the table.
        /// </summary>
        List<ActivityCustomShopItem> unUseditems = new List<ActivityCustomShopItem>();
        List<ActivityCustomShopItem> useditems = new List<ActivityCustomShopItem>();
        List<GameObject> unUsedlines = new List<GameObject>();
        List<GameObject> usedlines = new List<GameObject>();

        private UIScrollView _sv;
        private UITable _grid;
        private Transform _tabBar;
        private PrefabMount _prefabMount;
        private UILabel _timeLabel;
        private UILabel _desLabel;
        private ActivityInfo _activityInfo;
        private GameObject Line;
        private GameObject ItemPrefab;
        /// <summary>
        /// Parent for recycled items and lines; it also holds the template line that GetLine
        /// clones.
        /// </summary>
        private Transform _hideNode;
        public override void Awake()
        {
            _tabBar = this.transform.Find("TitleBg/TabBar");
            _prefabMount = this.transform.GetComponent<PrefabMount>();
            this._sv = this.transform.Find("Scroll View").GetComponent<UIScrollView>();
            this._grid = this.transform.Find("Scroll View/Table").GetComponent<UITable>();
            this.ItemPrefab = _prefabMount.GetGameObject("ActivityCustomShopItem");
            _timeLabel = this.transform.Find("TimeLabel").GetComponent<UILabel>();
            Line = this.transform.Find("HideNode/Line").gameObject;
            _desLabel = this.transform.Find("DesLabel").GetComponent<UILabel>();
            // The description label starts hidden, although Init still writes its text.
            _desLabel.gameObject.SetActive(false);
            _hideNode = this.transform.Find("HideNode");
            Transform end = _timeLabel.transform.Find("EndLabel");
            if (end != null)
            {
                end.gameObject.SetActive(false);
            }
        }

        public override void OnEnable()
        {
          
        }
        public override void Init(ActivityInfo info)
        {
            _activityInfo = info;
            if (_activityInfo != null)
            {
                _desLabel.text = LangDefined.GetText(_activityInfo.definition.des);
            }
            RefreshRewardList(info);

            // Called once directly so the time label is filled at once rather than after the first
            // tick; removing before adding keeps a single timer registration when Init runs again.
            SecondsInvoke();
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
        }

        public ActivityCustomShopItem GetItem()
        {
            // Reuses the first pooled item by moving it back under the table; otherwise clones the
            // prefab directly under the table.
            if (unUseditems.Count > 0)
            {
                ActivityCustomShopItem itemobj = unUseditems[0];
                itemobj.transform.parent = _grid.transform;
                unUseditems.Remove(itemobj);
                useditems.Add(itemobj);
                return itemobj;
            }
            else
            {
                GameObject item = GameObject.Instantiate(ItemPrefab, _grid.transform);
                HotfixItem HF_item = item.GetComponent<HotfixItem>();
                ActivityCustomShopItem itemobj = HF_item.panel as ActivityCustomShopItem;
                // When the prefab's HotfixItem has no ActivityCustomShopItem bound yet, one is
                // bound by type name before use.
                if (itemobj == null)
                {
                    HF_item.InitWithHotfixName(typeof(ActivityCustomShopItem).Name);
                    itemobj = HF_item.panel as ActivityCustomShopItem;
                }
                useditems.Add(itemobj);
                return itemobj;
            }
        }
        public void RecycleAllItem()
        {
            // Walking from the end keeps the remaining indices valid while entries are removed;
            // afterwards the used list is empty.
            for (int i = useditems.Count - 1; i >= 0; i--)
            {
                ActivityCustomShopItem itemobj = useditems[i];
                itemobj.transform.parent = _hideNode;
                useditems.Remove(itemobj);
                unUseditems.Add(itemobj);
            }
        }

        public GameObject GetLine()
        {
            if (unUsedlines.Count > 0)
            {
                GameObject itemobj = unUsedlines[0];
                itemobj.transform.parent = _grid.transform;
                unUsedlines.Remove(itemobj);
                usedlines.Add(itemobj);
                return itemobj;
            }
            else
            {
                GameObject item = GameObject.Instantiate(Line, _grid.transform);
                usedlines.Add(item);
                return item;
            }
        }

        public void RecycleAllLine()
        {
            for (int i = usedlines.Count - 1; i >= 0; i--)
            {
                GameObject itemobj = usedlines[i];
                itemobj.transform.parent = _hideNode;
                usedlines.Remove(itemobj);
                unUsedlines.Add(itemobj);
            }
        }
        public void RefreshRewardList(ActivityInfo info)
        {
            // Every pooled object goes back to the hidden node first, so the order in which items
            // and lines are taken below sets their sibling order under the table.
            RecycleAllLine();
            RecycleAllItem();

            // -1 means no entry has been placed yet, so no line is drawn before the first entry.
            int lastGroup = -1;
            for (int i = 0; i < info.definition.childList.Count; i++)
            {
                ActivityShopDefinition shopDef = info.definition.childList[i] as ActivityShopDefinition;
                //判断下类型
                if (shopDef!=null && shopDef.id == info.id)
                {
                    //修正显示
                    if (lastGroup != -1 && lastGroup != HotActivityShopDefinition.GetShowGroup(shopDef))
                    {
                        GetLine();
                    }
                    lastGroup = HotActivityShopDefinition.GetShowGroup(shopDef);
                    ActivityShopItemInfo itemInfo = new ActivityShopItemInfo();
                    itemInfo.activityInfo = info;
                    itemInfo.activityDef = shopDef;
                    GetItem().Init(itemInfo);
                }
            }
            // The table is laid out once all children are placed, and the scroll view is then
            // reset to its start.
            _grid.Reposition();
            _sv.ResetPosition();
        }
        private void SecondsInvoke()
        {
            string timeDes = string.Empty;
            // The time text is rebuilt from _activityInfo on each tick.
            ActivityManager.GetActivityTimeDes(out timeDes, _activityInfo, true);
            _timeLabel.text = timeDes;
        }
        public override void OnDisable()
        {
            // Stops the per-second update while the panel is hidden; Init adds it again.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }
        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        public override void ActivityListInfoToReset()
        {

        }

        public override void CompleteBg(GameObject go)
        {

        }

        public override void CompleteTitle(GameObject go)
        {

        }
    }
}
