/*
 * Shows a scrollable log of dialogue lines. DialogLogPanel.Init accepts a list of
 * DialogItemDefinition, and ShowLog fills a grid with pooled DialogLogItem rows, each showing a
 * speaker name and its content. Rows are made from a mounted prefab only when the pool is short;
 * existing rows are reused and surplus ones hidden. Any other argument is logged and the panel
 * hides itself. The close button simply deactivates the panel's own object.
 */
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Mount;
using System;
using System.Collections.Generic;
using Dalnoro.Enums;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// One log row. Awake finds its name and content labels, and Init copies a definition's name
    /// and content into them.
    /// </summary>
    public class DialogLogItem : IGameHotFixItemInterface
    {
        public UILabel des;
        public UILabel name;

        public override void Awake()
        {
            name = transform.Find("Bg1/TiltleLeft/NameLabel").GetComponent<UILabel>();
            des = transform.Find("DialogLabel").GetComponent<UILabel>();
        }

        public void Init(DialogItemDefinition def)
        {
            des.text = def.content;
            name.text = def.name;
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



    public class DialogLogPanel : IGameHotFixItemInterface
    {
        GameObject ItemPrefab;


        UIGrid _grid;
        UIScrollView _scrollView;

        List<DialogItemDefinition> _defs;
        GameObject CloseBtn;
        List<DialogLogItem> dialogLogItems = new List<DialogLogItem>();

        public override void Awake()
        {
            PrefabMount prefabMount = gameObject.GetComponent<PrefabMount>();
            ItemPrefab = prefabMount.GetGameObject("DialogLogItem");
            _scrollView = transform.Find("Content/Scroll View").GetComponent<UIScrollView>();
            UIUtil.UpdatePanelOrder(_scrollView.GetComponent<UIPanel>(), 1);
            _grid = transform.Find("Content/Scroll View/Grid").GetComponent<UIGrid>();
            CloseBtn = transform.Find("closeLogButton").gameObject;
        }

        public void Init(object obj = null, bool isResume = false)
        {
            // A null argument or one of any other type falls through to the log message and closes
            // the panel.
            if (obj is List<DialogItemDefinition>)
            {
                _defs = obj as List<DialogItemDefinition>;
                ShowLog();
                return;
            }
            Debug.Log("参数不正确");

            OnClose(null);
        }

        public void OnClose(GameObject button = null)
        {
            gameObject.SetActive(false);
        }


        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(CloseBtn).onClick -= OnClose;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(CloseBtn).onClick += OnClose;
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Expects _defs to be set, as Init does before calling it. Rows are matched to definitions
        /// by index.
        /// </summary>
        public void ShowLog()
        {
            int i = 0;
            for (; i < _defs.Count; i++)
            {
                GameObject itemObj;
                DialogLogItem dialogLogItem;
                if (i >= dialogLogItems.Count)
                {
                    // A new row is instantiated under the grid, bound to the DialogLogItem logic
                    // through its HotfixItem, and added to the pool.
                    itemObj = UnityEngine.Object.Instantiate(ItemPrefab, _grid.transform);
                    HotfixItem hotfixItem = itemObj.GetComponent<HotfixItem>();
                    if(hotfixItem==null)
                    {
                        hotfixItem = itemObj.AddComponent<HotfixItem>();

                    }
                    hotfixItem.InitWithHotfixName("DialogLogItem");
                    dialogLogItem = hotfixItem.panel as DialogLogItem;
                    dialogLogItems.Add(dialogLogItem);
                }
                else
                {
                    dialogLogItem = dialogLogItems[i];
                }

                dialogLogItem.gameObject.SetActive(true);
                dialogLogItem.Init(_defs[i]);
            }

            // Continues from i = _defs.Count. For example, with 8 pooled rows and 5 definitions,
            // rows 5 to 7 are hidden.
            for (; i < dialogLogItems.Count; i++)
            {
                dialogLogItems[i].gameObject.SetActive(false);
            }
            // Lays out the active rows and scrolls the view back to its start.
            _grid.Reposition();
            _scrollView.ResetPosition();
        }
    }
}
