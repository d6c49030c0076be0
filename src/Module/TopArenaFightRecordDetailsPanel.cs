/*
 * Lists one TopArenaFightRecordDetailsFightGroup for each record id in a TopArenaFightRecordInfo.
 * Awake reads the group prefab from PrefabMount and sets panel orders. Init takes the record info,
 * and ShowList reuses groups by index, instantiates more when needed and hides the rest. The back
 * button only deactivates the panel.
 */
using System.Collections.Generic;
using Dalnoro.App.Arena;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class TopArenaFightRecordDetailsPanel : IGameHotFixItemInterface
    {
        private UIScrollView _sv;
        private UIGrid _grid;
        private GameObject _backBtn;
        /// <summary>
        /// Groups created so far. The list only grows, and unused entries are hidden rather than
        /// destroyed.
        /// </summary>
        private List<TopArenaFightRecordDetailsFightGroup> list = new List<TopArenaFightRecordDetailsFightGroup>();

        private TopArenaFightRecordInfo _recordInfo;

        public GameObject ItemPrefab;
        public override void Awake()
        {
            var mount = transform.GetComponent<PrefabMount>();
            ItemPrefab = mount.GetGameObject("FightGroup");
            _backBtn = transform.Find("BackButton").gameObject;
            UIUtil.UpdatePanelOrder(transform.GetComponent<UIPanel>(), 4);

            _sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            UIUtil.UpdatePanelOrder(_sv.GetComponent<UIPanel>(), 1);
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
        }

        public void Init(object obj = null)
        {
            _recordInfo = obj as TopArenaFightRecordInfo;
            if (_recordInfo != null)
            {
                ShowList();
            }
            else
            {
                // A null or non-record argument hides every group.
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].gameObject.SetActive(false);
                }
            }
        }

        public void ShowList()
        {
            if (_recordInfo.RecordId != null && _recordInfo.RecordId.Length > 0)
            {
                int i = 0;
                // Example: 3 record ids with 5 existing groups initialise groups 0 to 2 and hide 3
                // and 4. With 5 ids and 2 groups, 3 new groups are instantiated.
                for (i = 0; i < _recordInfo.RecordId.Length; i++)
                {
                    TopArenaFightRecordDetailsFightGroup group = null;
                    if (i < list.Count)
                    {
                        group = list[i];
                    }
                    else
                    {
                        GameObject go = GameObject.Instantiate(ItemPrefab, _grid.transform);

                        // A HotfixItem is added when the prefab lacks one, then bound by type name
                        // so panel casts to the group class.
                        HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
                        if (hotfixItem == null)
                        {
                            hotfixItem = go.AddComponent<HotfixItem>();
                        }
                        hotfixItem.InitWithHotfixName(typeof(TopArenaFightRecordDetailsFightGroup).Name);
                        group = hotfixItem.panel as TopArenaFightRecordDetailsFightGroup;
                        list.Add(group);
                    }
                    group.gameObject.SetActive(true);
                    group.Init(_recordInfo.RecordId[i], _recordInfo);
                }
                // i continues from the first loop's end, so only groups past the record count are
                // hidden.
                for (; i < list.Count; i++)
                {
                    list[i].gameObject.SetActive(false);
                }
            }
            // The grid is laid out again and the scroll view reset after visibility changes, so
            // positions reflect only active groups.
            _grid.Reposition();
            _sv.ResetPosition();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_backBtn).onClick += OnClickBack;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_backBtn).onClick -= OnClickBack;
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        private void OnClickBack(GameObject btn)
        {
            transform.gameObject.SetActive(false);
        }
    }
}
