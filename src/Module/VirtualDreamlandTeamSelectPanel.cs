/*
 * Fills a scroll view with one selection item per team boss level definition and reuses item
 * objects across Init calls. Awake finds the scroll view, the grid and the item prefab. Init walks
 * the definition dictionary, binds items by position, hides any leftovers and resets the layout.
 */
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class VirtualDreamlandTeamSelectPanel : IGameHotFixPanelInterface
    {
        List<VirtualDreamlandTeamSelectItem> _itemList = new List<VirtualDreamlandTeamSelectItem>();

        UIScrollView _sv;
        UIGrid _grid;

        PrefabMount _mount;
        /// <summary>
        /// Item prefab, fetched from the PrefabMount by this field's name.
        /// </summary>
        GameObject VirtualDreamlandTeamSelectItem;

        public override void Awake()
        {
            _sv = this.transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _mount = this.transform.GetComponent<PrefabMount>();
            VirtualDreamlandTeamSelectItem = _mount.GetGameObject(nameof(VirtualDreamlandTeamSelectItem));
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            var lvDefDict = VoidStateTeamBossDefined.GetInstance().lvDict;
            var index = 0;
            // Items follow the dictionary's enumeration order; obj and isResume are not used.
            foreach (var kvp in lvDefDict)
            {
                var lvDef = kvp.Value;
                VirtualDreamlandTeamSelectItem item = null;
                // A new item is instantiated under the grid only when no earlier one exists at
                // this position.
                if(index >= _itemList.Count)
                {
                    var go = NGUITools.AddChild(_grid.gameObject, VirtualDreamlandTeamSelectItem);
                    var hip = go.GetComponent<HotfixItem>();
                    // The hotfix logic is attached only if the prefab's HotfixItem does not have
                    // one yet.
                    if(hip.panel == null)
                    {
                        hip.InitWithHotfixName(nameof(VirtualDreamlandTeamSelectItem));
                    }
                    item = hip.panel as VirtualDreamlandTeamSelectItem;
                    _itemList.Add(item);
                }
                else
                {
                    item = _itemList[index];
                    item.gameObject.SetActive(true);
                }
                item.Init(lvDef);
                index++;
            }
            // Items beyond the current definition count are hidden, not destroyed, so a later Init
            // can reuse them.
            for(int i = index;i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }
            // The grid is repositioned after all activation changes, then the scroll view returns
            // to its start.
            _grid.Reposition();
            _sv.ResetPosition();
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
