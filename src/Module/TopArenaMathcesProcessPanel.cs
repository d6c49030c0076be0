/*
 * Hosts the bracket view: Awake builds the TopArenaMatcheGroup on the SaiShi node and gives it the
 * LikeItem prefab. The bracket is rebuilt on Init, on each handler OnTime tick and on a Zero time
 * reset, and both listeners are held only while the panel is enabled.
 */
using System;
using Dalnoro.App.Arena;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class TopArenaMathcesProcessPanel : IGameHotFixPanelInterface
    {
        TopArenaMatcheGroup group;
        DateTime curTime;
        UnityEngine.GameObject likeItemPrefab;
        public override void Awake()
        {
            var item = this.transform.Find("SaiShi").AddComponent<HotfixItem>();
            item.hotfixName = "TopArenaMatcheGroup";
            item.InitAwake();
            group = item.panel as TopArenaMatcheGroup;
            this.maskClickClose = false;
            likeItemPrefab = this.transform.GetComponent<PrefabMount>().GetGameObject("LikeItem");

            group.likeItemPrefab = likeItemPrefab;
            // Adding HotfixItem with hotfixName to the prefab itself means each copy
            // NGUITools.AddChild makes in a slot already carries it, so the slot can call
            // InitAwake and cast panel to TopArenaLikeItem.
            item = likeItemPrefab.AddComponent<HotfixItem>();
            item.hotfixName = typeof(TopArenaLikeItem).Name;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            Refresh();
        }
     
        void Refresh()
        {
            curTime = TimeManager.GetServerLocalDateTime();
            group.Init(curTime);
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
            
        }

        public override void OnEnable()
        {
            HotfixArenaManager.topArenaHandler.OnTime += OnTime;
            TimeManager.AddTimeResetListener(OnTimeReset);
        }

        public override void OnDisable()
        {
            HotfixArenaManager.topArenaHandler.OnTime -= OnTime;
            TimeManager.RemoveTimeResetListener(OnTimeReset);
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
            
        }

        void OnTimeReset(TimeResetType type)
        {
            if(type==TimeResetType.Zero)
            {
                Refresh();
            }
        }

        void OnTime(int time)
        {
            Refresh();
        }

    }
}
