/*
 * Shows the individual fights of one throne log entry, with one ThroneFightDetailItem per child of
 * the scroll grid. Awake attaches an item to every grid child, and Init gives the i-th replay id
 * to the i-th item and hides each item that has no id.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class ThroneFightDetailPanel : IGameHotFixPanelInterface
    {
        private List<ThroneFightDetailItem> fightLogItems;

        public override void Awake()
        {
            this.maskClickClose = false;
            // The capacity of 3 only presizes the list; Awake creates one item per grid child,
            // whatever their count.
            this.fightLogItems = new List<ThroneFightDetailItem>(3);
            Transform grid = this.transform.Find("Scroll View/Grid");
            for (int i = 0; i < grid.childCount; ++i)
            {
                ThroneFightDetailItem item = grid.GetChild(i).AddHotfixItemComponent<ThroneFightDetailItem>();
                this.fightLogItems.Add(item);
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            ThroneFightLogData challengerData = obj as ThroneFightLogData;
            for (int i = 0; i < fightLogItems.Count; i ++)
            {
                // Ids beyond the number of grid children are ignored. With three children and two
                // ids, items 0 and 1 are shown and initialized, and item 2 is hidden.
                if (challengerData.vcrId.Length > i)
                {
                    fightLogItems[i].gameObject.SetActive(true);
                    fightLogItems[i].Init(challengerData.vcrId[i], challengerData);
                }
                else
                {
                    fightLogItems[i].gameObject.SetActive(false);
                }
            }
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {

        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {

        }
    }
}
