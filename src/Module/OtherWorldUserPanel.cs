/*
 * Shows a vertical, recycled scroll list of users. Awake configures the scroll view with an item
 * prefab from the PrefabMount, sized from the "Grid" child. Init takes a list of user infos and
 * wraps each entry in the generic row info type the scroll view accepts. Passing anything other
 * than such a list clears the view.
 */
using Dalnoro.App.OtherWorld;
using Dalnoro.App.UI;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class OtherWorldUserPanel : IGameHotFixPanelInterface
    {
        private HotfixCurrencyLoopScrollView _sv;
        private PrefabMount _prefabMount;
        private List<OtherWorldUserInfo> _list;

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            // The row prefab must be registered on the PrefabMount under exactly this name.
            var go = _prefabMount.GetGameObject("OtherWorldUserItem");
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            var grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            // Cell size comes from the designer-set UIGrid when one exists. Otherwise a fixed 200
            // by 200 cell is used.
            if (grid != null)
                _sv.ConfigScrollView(go, ArrangeDirection.VERTICAL,
                    grid.cellWidth, grid.cellHeight, 0, 1);
            else
                _sv.ConfigScrollView(go, ArrangeDirection.VERTICAL, 200, 200, 0, 1);
        }


        public override void Init(object obj = null, bool isResume = false)
        {
            // The `as` cast turns any other argument type, or null, into null, and that sends the
            // scroll view to the empty branch below.
            _list = obj as List<OtherWorldUserInfo>;
            if (_list != null)
            {
                var lists = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < _list.Count; i++)
                {
                    var info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    // Each user is stored under the key "info" in the row's extension dictionary,
                    // so any code reading these rows has to use that same key.
                    info.hotfixExtendedDict["info"] = _list[i];
                    lists.Add(info);
                }
                _sv.Init(lists);
            }
            else
            {
                // Initialising with null empties the list, so rows from an earlier call do not
                // stay on screen.
                _sv.Init(null);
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
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
