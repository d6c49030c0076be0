/*
 * Shows a scrollable list of top-arena fight records and opens a details subpanel for the record
 * the player picks. Awake caches the grid, scroll view and item prefab, and builds the hidden
 * details subpanel. Init draws whatever records topArenaHandler already holds, can reopen the
 * details for LastOpen when obj is true, and then asks the handler for fresh data if the list is
 * empty or the request cooldown has passed. While the panel is enabled it listens for
 * OnFightRecordDataBack and redraws from the handler's stored records rather than from the
 * callback argument.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    internal class TopArenaFightRecordPanel : IGameHotFixPanelInterface
    {
        #region 
        private GameObject _itemPerfab;
        private UIGrid _grid;
        private UIScrollView _sv;

        private TopArenaFightRecordDetailsPanel detialGroup;

        private List<TopArenaFightRecordItem> _items = new List<TopArenaFightRecordItem>();

        /// <summary>
        /// Time.time of the last request attempt; starts at 0, so a first Init more than reqColding
        /// seconds into play always requests.
        /// </summary>
        private float _lastReqTime = 0f;

        /// <summary>
        /// Minimum seconds between requests: with a request at 20s, an Init at 25s gives 5, which
        /// is not &gt; 10, so nothing is sent unless the list is empty.
        /// </summary>
        private static float reqColding = 10f;

        /// <summary>
        /// Record id matched against each record's RecordId list in ReturnFormVcr; 0 means no
        /// details panel is reopened.
        /// </summary>
        public static int LastOpen = 0;
        #endregion

        public override void Awake()
        {
            _itemPerfab = transform.GetComponent<PrefabMount>().GetGameObject("TopArenaFightRecordItem");
            _grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _sv = transform.Find("Scroll View").GetComponent<UIScrollView>();

            UIUtil.UpdatePanelOrder(_sv.GetComponent<UIPanel>(), 1);

            // The details child is wrapped in a HotfixItem named after
            // TopArenaFightRecordDetailsPanel so that its panel casts to that type, and it stays
            // hidden until a record is clicked.
            GameObject detialGo = transform.Find("TopArenaFightRecordDetailsPanel").gameObject;
            HotfixItem item = detialGo.AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(TopArenaFightRecordDetailsPanel).Name);
            detialGroup = item.panel as TopArenaFightRecordDetailsPanel;
            detialGo.gameObject.SetActive(false);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            var recordInfos = HotfixArenaManager.topArenaHandler.GetAllRecord();
            detialGroup.gameObject.SetActive(false);

            RefreshList(recordInfos);

            if (obj != null && Convert.ToBoolean(obj))
            {
                ReturnFormVcr();
            }

            // The time is stamped before the IsOpen check, so the cooldown also runs when the
            // arena is closed and no request is sent.
            if (recordInfos == null || recordInfos.Count == 0 || Time.time - _lastReqTime > reqColding)
            {
                _lastReqTime = Time.time;
                if (HotfixArenaManager.topArenaHandler.IsOpen(false))
                {
                    HotfixArenaManager.topArenaHandler.ReqFightRecordData();
                }
                else {
                    return;
                }
            }

        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnEnable()
        {
            HotfixArenaManager.topArenaHandler.OnFightRecordDataBack += OnReqRecordDataBack;
        }

        public override void OnDisable()
        {
            HotfixArenaManager.topArenaHandler.OnFightRecordDataBack -= OnReqRecordDataBack;
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Reuses pooled item views in order and creates new ones only past the pool's end: with 5
        /// pooled and 3 records, views 0-2 are refilled and 3-4 hidden; with 7 records, all 5 are
        /// reused and 2 are created. A null list returns before touching anything, so the old rows
        /// stay visible.
        /// </summary>
        private void RefreshList(List<TopArenaFightRecordInfo> recordInfos)
        {
            if (recordInfos == null)
            {
                return;
            }
            int i = 0;
            for (; i < recordInfos.Count; i++)
            {
                TopArenaFightRecordItem label;
                if (i < _items.Count)
                {
                    label = _items[i];
                }
                else
                {
                    GameObject go = UnityEngine.Object.Instantiate(_itemPerfab, _grid.transform);
                    HotfixItem item = go.GetComponent<HotfixItem>();
                    if (item == null)
                    {
                        item = go.AddComponent<HotfixItem>();
                    }
                    // Each new row gets OnClickDetail as its callback, so clicking any row feeds
                    // its record into the single shared details subpanel.
                    item.InitWithHotfixName("TopArenaFightRecordItem");
                    label = item.panel as TopArenaFightRecordItem;
                    label.OnClickDetailCallBack = OnClickDetail;
                    _items.Add(label);
                }
                label.gameObject.SetActive(true);
                label.Init(recordInfos[i]);
            }

            // i carries over from the first loop, so this hides only the pooled views beyond the
            // current record count.
            for (; i < _items.Count; i++)
            {
                _items[i].gameObject.SetActive(false);
            }

            _grid.Reposition();
            _sv.ResetPosition();
        }

        private void OnClickDetail(TopArenaFightRecordInfo recordInfo)
        {
            detialGroup.gameObject.SetActive(true);
            detialGroup.Init(recordInfo);
        }

        /// <summary>
        /// Shows the details subpanel and scans every record's RecordId list for LastOpen; Init
        /// runs on each match, so the last matching record wins, and with no match the panel shows
        /// whatever it last held.
        /// </summary>
        private void ReturnFormVcr()
        {
            if (LastOpen != 0)
            {
                detialGroup.gameObject.SetActive(true);
                var allRecord = HotfixArenaManager.topArenaHandler.GetAllRecord();
                foreach (var item in allRecord)
                {
                    foreach (var record in item.RecordId)
                    {
                        if (LastOpen == record)
                        {
                            detialGroup.Init(item);
                        }
                    }
                }
            }
        }

        private void OnReqRecordDataBack(List<TopArenaFightRecordInfo> topArenaFightRecordInfos)
        {
            var recordInfos = HotfixArenaManager.topArenaHandler.GetAllRecord();
            RefreshList(recordInfos);
        }
    }
}
