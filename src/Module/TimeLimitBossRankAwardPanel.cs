/*
 * Lists the rank reward tiers of one time-limited boss activity. Init takes the ActivityInfo, and
 * RefreshList has ActivityTimeLimitBossDefined fill the def list for that activity id. One
 * TimeLimitBossRankAwardItem is then shown per entry. Rows are cloned from the mounted prefab when
 * needed and kept in Itemlist for reuse, and rows beyond the current count are hidden rather than
 * destroyed.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class TimeLimitBossRankAwardPanel : IGameHotFixPanelInterface
    {
        UIScrollView sv;
        UIGrid grid;
        /// <summary>
        /// 复制的对象
        /// </summary>
        GameObject itemPrefab;

        /// <summary>
        /// Rows created so far, indexed to match def; the list only grows.
        /// </summary>
        List<TimeLimitBossRankAwardItem> Itemlist = new List<TimeLimitBossRankAwardItem>();

        /// <summary>
        /// Filled by GetRankAawardDefineList on each refresh, and its Count decides how many rows
        /// are shown.
        /// </summary>
        public List<ActivityTimeLimitRankPrizeDefinition> def = new List<ActivityTimeLimitRankPrizeDefinition>();
        PrefabMount prefabMount;
        ActivityInfo info = null;
        public override void Awake()
        {
            prefabMount = transform.GetComponent<PrefabMount>();
            itemPrefab = prefabMount.GetGameObject("TimeLimitBossRankAwardItem");
            sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
        }

        public override void Init(object obj = null,bool isResume = false)
        {
            info = obj as ActivityInfo;
            RefreshList();
        }

        TimeLimitBossRankAwardItem GetItem(int idx)
        {
            // An existing row at idx is reused. Callers ask for indices in order from 0, so a new
            // row is always appended at the end.
            if (Itemlist.Count > idx)
            {
                return Itemlist[idx];
            }
            else
            {
                // A new row is cloned under the grid. If its HotfixItem has no panel yet, it is
                // initialised by type name so the cast yields a TimeLimitBossRankAwardItem.
                HotfixItem hotfixItem = NGUITools.AddChild(grid.gameObject, itemPrefab).GetComponent<HotfixItem>();
                TimeLimitBossRankAwardItem item = hotfixItem.panel as TimeLimitBossRankAwardItem;
                if (item == null)
                {
                    hotfixItem.InitWithHotfixName(typeof(TimeLimitBossRankAwardItem).Name);
                    item = hotfixItem.panel as TimeLimitBossRankAwardItem;
                }
                Itemlist.Add(item);
                return item;
            }
        }

        public void RefreshList()
        {
            ActivityTimeLimitBossDefined.GetInstance().GetRankAawardDefineList(info.id, def);

            for (int idx = 0; idx < def.Count; idx++)
            {
                TimeLimitBossRankAwardItem item = GetItem(idx);
                item.gameObject.SetActive(true);
                item.Init(def[idx]);
            }
            // Rows past the new tier count are hidden: with 5 cached rows and 3 tiers, rows 3 and
            // 4 are turned off.
            for (int idx = def.Count; idx < Itemlist.Count; idx++)
            {
                Itemlist[idx].gameObject.SetActive(false);
            }
            // The grid is laid out again after rows are shown or hidden, and the scroll view is
            // reset to its start.
            grid.Reposition();
            sv.ResetPosition();
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }
    }
}
