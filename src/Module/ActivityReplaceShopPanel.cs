/*
 * Displays a replace-shop activity's offers in a scrolling grid. Init groups the activity's child
 * definitions by type and then by group. Each group becomes one merged ActivityReplaceShopInfo
 * when every neighbouring pair passes IsCanMerge, or otherwise one info per definition. These
 * infos are shown through pooled ActivityReplaceShopItem rows. A per-frame callback keeps the time
 * label current; it is registered in Init and removed on disable and destroy, while the help
 * button handler is attached only while the panel is enabled.
 */
using System;
using System.Collections.Generic;
using Qingame;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityReplaceShopPanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Pool of row views; index i shows _infoList[i], and surplus rows are hidden rather than
        /// destroyed.
        /// </summary>
        private List<ActivityReplaceShopItem> _itemList = new List<ActivityReplaceShopItem>();
        /// <summary>
        /// Sub-item prefab handed to every row this panel creates.
        /// </summary>
        private GameObject ActivityReplaceShopSetItem;
        private GameObject ActivityReplaceShopItem;
        private UILabel _desLabel;
        private UILabel _timeLabel;
        private GameObject _helpButton;
        private UIScrollView _sv;
        private UIGrid _grid;
        private PrefabMount _prefabMount;

        /// <summary>
        /// Cleared and rebuilt on each Init.
        /// </summary>
        private List<ActivityReplaceShopInfo> _infoList = new List<ActivityReplaceShopInfo>();
        public override void ActivityListInfoToReset() { }

        public override void Awake()
        {
            // Prefabs and child widgets are found by fixed names; a missing child makes the
            // chained GetComponent call throw.
            _prefabMount = transform.GetComponent<PrefabMount>();
            this.ActivityReplaceShopItem = _prefabMount.GetGameObject("ActivityReplaceShopItem");
            this.ActivityReplaceShopSetItem = _prefabMount.GetGameObject("ActivityReplaceShopSetItem");

            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();

            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();

            _helpButton = transform.Find("HelpButton").gameObject;
        }


        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            _infoList.Clear();

            // Maps type, then group, to its definitions in childList order.
            Dictionary<byte, Dictionary<uint, List<ActivityReplaceDefinition>>> dict = new Dictionary<byte, Dictionary<uint, List<ActivityReplaceDefinition>>>();
            byte lastType = 0;
            uint lastGroup = 0;
            List<ActivityReplaceDefinition> lastList = null;
            for (int i = 0; i < info.definition.childList.Count; i++)
            {
                var child = info.definition.childList[i] as ActivityReplaceDefinition;

                // Dictionary lookups run only when type or group differs from the previous child,
                // so consecutive children with the same pair reuse lastList; a pair that reappears
                // later still finds its existing list.
                if (lastList == null || child.type != lastType || child.group != lastGroup)
                {
                    lastType = child.type;
                    lastGroup = child.group;

                    Dictionary<uint, List<ActivityReplaceDefinition>> dic;
                    if (dict.TryGetValue(lastType, out dic))
                    {
                        if (dic.TryGetValue(lastGroup, out lastList) == false)
                        {
                            lastList = new List<ActivityReplaceDefinition>();
                            dic[lastGroup] = lastList;
                        }
                    }
                    else
                    {
                        lastList = new List<ActivityReplaceDefinition>();

                        dic = new Dictionary<uint, List<ActivityReplaceDefinition>>();
                        dic[lastGroup] = lastList;

                        dict[lastType] = dic;
                    }
                }
                lastList.Add(child);
            }

            foreach (var typePair in dict)
            {
                foreach (var groupPair in typePair.Value)
                {
                    var list = groupPair.Value;

                    // A group merges only if it has at least two entries and every adjacent pair
                    // passes IsCanMerge: A, B, C merge when A~B and B~C both hold.
                    bool isCanMerge = true;
                    if(list.Count > 1)
                    {
                        for (int i = 0; i < list.Count - 1; i++)
                        {
                            var l1 = list[i];
                            var l2 = list[i + 1];
                            if (!IsCanMerge(l1, l2))
                            {
                                isCanMerge = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        isCanMerge = false;
                    }

                    if (isCanMerge)
                    {
                        // A merged row uses the group as both its defList and its groupList.
                        var child = new ActivityReplaceShopInfo(activityInfo, list, list);
                        _infoList.Add(child);
                    }
                    else
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            var def = list[i];
                            // Each unmerged definition gets its own row but still sees the whole
                            // group, so Mutual use counts and Exclusion locks span the group.
                            var child = new ActivityReplaceShopInfo(activityInfo, def, list);
                            _infoList.Add(child);
                        }
                    }
                }
            }

            _desLabel.text = activityInfo.definition.des;

            // Fills the time label immediately, then re-registers the per-frame update after
            // removing it, so a repeated Init leaves one registration.
            SecondsInvoke();
            Tick.RemoveFrameInvoke(SecondsInvoke);
            Tick.AddFrameInvoke(SecondsInvoke);

            RefreshList();
        }

        List<UInt32> GetTargetIds(ActivityReplaceDefinition def)
        {
            List<UInt32> list = new List<uint>(def.targetId);

            return list;
        }

        /// <summary>
        /// Two definitions merge only when def1's type is non-zero, their target arrays match
        /// element by element, and their hero and item cost lists match pairwise in length and
        /// content. Only def1's type is tested against zero.
        /// </summary>
        bool IsCanMerge(ActivityReplaceDefinition def1, ActivityReplaceDefinition def2)
        {
            if (def1.type == 0)
                return false;
            
            if (def1.heroCost.list.Count != def2.heroCost.list.Count)
                return false;
            if (def1.targetId.Length != def2.targetId.Length)
                return false;
            if (def1.cost.list.Count != def2.cost.list.Count)
                return false;

            for (int i = 0; i < def1.targetId.Length; i++)
            {
                if (def1.targetId[i] != def2.targetId[i])
                    return false;
            }

            for (int i = 0; i < def1.heroCost.list.Count; i++)
            {
                var heroCost1 = def1.heroCost.list[i];
                var heroCost2 = def2.heroCost.list[i];

                // A zero heroId on either side, or a def1 count other than one, blocks merging;
                // count and rank must also be equal.
                if (heroCost1.heroId == 0 || heroCost2.heroId == 0 || heroCost1.num != 1)
                    return false;

                if (heroCost1.num != heroCost2.num || heroCost1.rank != heroCost2.rank)
                    return false;
            }

            for (int i = 0; i < def1.cost.list.Count; i++)
            {
                var cost1 = def1.cost.list[i];
                var cost2 = def2.cost.list[i];

                // Item costs must agree on id, type and count.
                if (cost1.id != cost2.id || cost1.type != cost2.type)
                    return false;

                if (cost1.count != cost2.count)
                    return false;
            }
            return true;
        }
        private void SecondsInvoke()
        {
            // Activities whose relation is a Regression activity hide the time label and skip
            // formatting.
            if (activityInfo.relationInfo != null && activityInfo.relationInfo.definition.type == Enums.HotfixActivityType.Regression)
            {
                _timeLabel.gameObject.SetActive(false);
                return;
            }
            string activityTimeDes;
            ActivityManager.GetActivityTimeDes(out activityTimeDes, activityInfo, true);

            _timeLabel.gameObject.SetActive(true);
            _timeLabel.text = activityTimeDes;
        }

        private void RefreshList()
        {
            // Binds each info to the row at the same index, creating rows as needed.
            for (int i = 0; i < _infoList.Count; i++)
            {
                var item = GetItem(i);
                item.Init(_infoList[i]);
            }

            // Hides pooled rows beyond the current list before the grid is laid out again and the
            // scroll view reset.
            for (int i = _infoList.Count; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }

            _grid.Reposition();
            _sv.ResetPosition();
        }

        private ActivityReplaceShopItem GetItem(int index)
        {
            // Rows are requested in ascending index order, so an index past the pool is always
            // exactly _itemList.Count and the new row is appended at that index.
            if (index < _itemList.Count)
            {
                ActivityReplaceShopItem reused = _itemList[index];
                reused.gameObject.SetActive(true);
                return reused;
            }

            var go = NGUITools.AddChild(_grid.gameObject, ActivityReplaceShopItem);
            var hoUiItem = go.GetComponent<HotfixItem>();
            // Initialises the hotfix panel only when the instantiated HotfixItem has none yet,
            // then hands it the set-item prefab.
            if (hoUiItem.panel == null)
            {
                hoUiItem.InitWithHotfixName(typeof(ActivityReplaceShopItem).Name);
            }
            var item = hoUiItem.panel as ActivityReplaceShopItem;
            item.ActivityReplaceShopSetItem = ActivityReplaceShopSetItem;

            _itemList.Add(item);
            return item;
        }


        public override void OnDestory()
        {
            // Drops the prefab reference and stops the per-frame callback.
            ActivityReplaceShopSetItem = null;
            Tick.RemoveFrameInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            // OnEnable re-attaches only the help handler; the time callback returns only through
            // Init.
            Tick.RemoveFrameInvoke(SecondsInvoke);
            UIEventListener.Get(_helpButton).onClick -= this.OnHelpClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_helpButton).onClick += this.OnHelpClick;
        }

        private void OnHelpClick(GameObject go)
        {
            // Passes the activity name and description as the DesPanel arguments.
            UIManager.ShowModule("DesPanel", new string[] { activityInfo.definition.name, activityInfo.definition.des });
        }

        public override void Start()
        {
        }
    }
}
