/*
 * Panel listing the top records for one award definition. Awake wraps each existing child of the
 * grid in a RankSystemTopInfoItem, so the prefab fixes the number of slots. Init shows cached
 * records from RankSystemManager when they exist and otherwise requests them. The reply comes back
 * through OnGetTopInfoBack, which is subscribed only while the panel is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Rank;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class RankSystemTopInfoPanel : IGameHotFixPanelInterface
    {
        List<RankSystemTopInfoItem> itemList = new List<RankSystemTopInfoItem>();

        RankSystemRankAwardDefintion def;

        public override void Awake()
        {
            var grid = transform.Find("Scroll View/Grid");
            var count = grid.childCount;
            for(int i = 0;i < count; i++)
            {
                var go = grid.GetChild(i);
                var item = go.AddComponent<HotfixItem>();
                item.hotfixName = "RankSystemTopInfoItem";
                item.InitAwake();
                itemList.Add(item.panel as RankSystemTopInfoItem);
            }
        }

        public override void Init(object obj= null, bool isResume = false)
        {
            // Any other argument, including null, resets every slot to its placeholder.
            if(obj != null && obj is RankSystemRankAwardDefintion)
            {
                def = obj as RankSystemRankAwardDefintion;
                List<RSTopInfo> topInfos;
                if(RankSystemManager.HasTopInfo(def.id,out topInfos))
                {
                    RefreshList(topInfos);
                }
                else
                {
                    // Until the reply arrives, the slots keep showing whatever they showed before.
                    RankSystemManager.ReqTopInfo(def.rankType, def.value1);
                }
            }
            else
            {
                RefreshList(null);
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            RankSystemManager.OnGetTopInfoBack -= OnGetTopInfoBack;
        }

        public override void OnEnable()
        {
            RankSystemManager.OnGetTopInfoBack += OnGetTopInfoBack;
        }

        public override void Start()
        {
        }

        private void OnGetTopInfoBack(uint type, int gear, List<RSTopInfo> list)
        {
            // The event is shared, so replies for other rank types or gears are ignored.
            if (def != null && def.rankType == type && def.value1 == gear)
            {
                RefreshList(list);
            }
        }

        private void RefreshList(List<RSTopInfo> list)
        {
            // Fills the slots in order. Slots past the end of the list get null and show the
            // placeholder, and records beyond the slot count are not shown.
            for(int i = 0; i < itemList.Count; i++)
            {
                if(list != null && i <list.Count)
                {
                    itemList[i].Init(list[i]);
                }
                else
                {
                    itemList[i].Init(null);
                }
            }
        }
    }
}
