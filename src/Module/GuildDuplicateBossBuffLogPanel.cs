/*
 * Shows the guild dungeon buff log as a recycled loop scroll list, with an empty-state object when
 * there are no entries. Awake sets up the loop view once from the mounted row prefab and the
 * grid's cell size. Each Init wraps the handler's current _bufflogs list into loop-list data and
 * hands it to the view.
 */
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildDuplicateBossBuffLogPanel:IGameHotFixPanelInterface
    {
        HotfixCurrencyLoopScrollView loopSv;

        #region generate
        PrefabMount _perfabMount;
        private GameObject _guildDuplicateBossBuffLogItem;
        private UIScrollView _scrollView;
        private UIGrid _scrollViewGrid;
        private GameObject _emptyGo;
        void GenAwake()
        {
            _perfabMount = transform.GetComponent<PrefabMount>();
            _guildDuplicateBossBuffLogItem = _perfabMount.GetGameObject("GuildDuplicateBossBuffLogItem");
            _scrollView = this.transform.Find("Scroll View").GetComponent<UIScrollView>();
            _scrollViewGrid = this.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _emptyGo = this.transform.Find("_emptyGo").gameObject;
        }
        #endregion
        /// <summary>
        /// Clicking the mask closes the panel. The loop scroll view is added to the scroll view
        /// object and configured from the grid's cell width and height, laid out top to bottom.
        /// </summary>
        public override void Awake()
        {
            GenAwake();
            this.maskClickClose = true;
            loopSv = _scrollView.transform.AddComponent<HotfixCurrencyLoopScrollView>();
            loopSv.ConfigScrollView(_guildDuplicateBossBuffLogItem,
         ArrangeDirection.Up_to_Down, _scrollViewGrid.cellWidth, _scrollViewGrid.cellHeight, 0, 1, false);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The list is read from the handler each time the panel opens, so it shows the logs
            // held at that moment.
            List<GuildDuplicateBuffLogInfo> _bufflogs = HotfixGuildManager.duplicateBossHandler._bufflogs;
            List<HotfixCurrencyLoopBaseInfo> baseInfos = new List<HotfixCurrencyLoopBaseInfo>();
            _emptyGo.SetActive(_bufflogs.Count==0);
            for (int i = 0; i < _bufflogs.Count; i++)
            {
                // Each log is stored under the "info" key, the key
                // GuildDuplicateBossBuffLogItem.Init reads.
                HotfixCurrencyLoopBaseInfo baseInfo = new HotfixCurrencyLoopBaseInfo();
                baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                baseInfo.hotfixExtendedDict["info"] = _bufflogs[i];
                baseInfos.Add(baseInfo);
            }
            loopSv.Init(baseInfos, -1, false);
        }

        public override void OnClose(GameObject button = null)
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
