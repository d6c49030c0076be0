/*
 * Shows the duplicate log for a guild boss level as a scrolling list of reused row items. Init
 * stores the definition and draws cached entries, or asks the handler to request them. While
 * enabled, the component listens for the handler's log callback and redraws from the handler's
 * stored log for the current level.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Guild;
using Dalnoro.Defined;

namespace Dalnoro.Module {
    public class GuildDuplicateBossLog : Dalnoro.Hotfix.IGameHotFixItemInterface {
        public GameObject GuildHuntLogItem;
        public UIScrollView _scrollView;
        UIGrid _logGrid;
        List<GuildDuplicateLogInfo> _logInfoList;
        GuildBossDefinition _currentDef;
        public override void Awake() {
            _scrollView = transform.GetComponent<UIScrollView>();
            _logGrid = transform.Find("LogGrid").GetComponent<UIGrid>();
        }
        public void Init(GuildBossDefinition def) {
            _currentDef = def;
            if (def != null) {
                // With no cached log, the reply only reaches this view through
                // OnGuildDuplicateLogBack, and only while the component is enabled.
                if(HotfixGuildManager.duplicateBossHandler.HasLog(def.levelId)) {
                    _logInfoList = HotfixGuildManager.duplicateBossHandler.GetLog(def.levelId);
                    RefreshLogUI();
                }
                else {
                    HotfixGuildManager.duplicateBossHandler.RequestDuplicateLog(def.levelId);
                }
            }
        }
        void RefreshLogUI() {
            if (_logInfoList != null) {
                for (int i = 0; i < _logInfoList.Count; i++) {
                    // New rows are created only when the entries outnumber the existing rows; for
                    // example, 5 entries and 3 rows adds 2 rows.
                    if (i >= _logList.Count) {
                        GameObject go = NGUITools.AddChild(_logGrid.gameObject, GuildHuntLogItem);
                        _logList.Add(go.GetComponent<GuildHuntLogItem>());
                    }
                    _logList[i].gameObject.SetActive(true);
                    _logList[i].Init(_logInfoList[i]);
                }
                // Leftover rows are hidden, not destroyed; for example, 2 entries and 5 rows hides
                // rows 2 to 4.
                for (int i = _logInfoList.Count; i < _logList.Count; i++) {
                    _logList[i].gameObject.SetActive(false);
                }
                _logGrid.Reposition();
            }
            else {
                NGUITools.SetActiveChildren(_logGrid.gameObject, false);
                _logGrid.Reposition();
            }
            // Moves the scroll view back to its start after the content changes.
            _scrollView.ResetPosition();
        }
        public override void OnDestory() {
        }
        public override void OnDisable() {
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateLogBack -= OnGuildDuplicateLogBack;
        }
        public override void OnEnable() {
            HotfixGuildManager.duplicateBossHandler.OnGuildDuplicateLogBack += OnGuildDuplicateLogBack;
        }
        /// <summary>
        /// Ignores the payload and reads the handler's stored log for the current level; with a
        /// null definition nothing is redrawn.
        /// </summary>
        void OnGuildDuplicateLogBack(List<GuildDuplicateLogInfo> obj) {
            if (_currentDef != null) {
                _logInfoList = HotfixGuildManager.duplicateBossHandler.GetLog(_currentDef.levelId);
                RefreshLogUI();
            }
        }
        public override void Start() {
        }
        /// <summary>
        /// Rows are reused across refreshes, and row i shows entry i of _logInfoList.
        /// </summary>
        List<GuildHuntLogItem> _logList = new List<GuildHuntLogItem>();

    }
}
