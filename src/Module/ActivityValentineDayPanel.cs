/*
 * Container panel for tabbed activity pages: a tab group on one side and child activity pages in a
 * shared container. Subclasses set _hotfixName, _eventName, _moduleName, _bgId and _isShowItem in
 * PreSetData, which Awake calls first. A tab click reaches SelectItem through the event named by
 * _eventName, registered in OnEnable. SelectItem creates the child page from the prefab mount once
 * per panel name, caches it, hides the previous page and initialises the new one with the tab's
 * ActivityInfo.
 */
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class ActivityValentineDayPanel : IGameHotFixPanelInterface
    {
        private GameObject _title;
        private GameObject _closeBtn;
        private GameObject _lastPanelObj;
        /// <summary>
        /// Maps panel name to its instantiated child, so each page prefab is created at most once
        /// per panel.
        /// </summary>
        private Dictionary<string, GameObject> _childPanelList;
        private PrefabMount _prefabMount;
        private Transform _parentPanel;
        /// <summary>
        /// Subclasses can set this to false in PreSetData to skip the resource toolbar.
        /// </summary>
        protected bool _isShowItem = true;
        protected GameObject _titleContainer;

        protected HotfixItem _item;
        protected string _eventName;
        protected string _hotfixName;

        protected uint _bgId;

        protected string _moduleName;
        protected UIDynamicLoader _loader;

        protected UILabel _desLabel;
        protected ActivityTabItem _selectItem;

        protected virtual void PreSetData()
        {
        }

        public override void Awake()
        {
            // Must come first: _hotfixName is read below when the tab group is attached.
            PreSetData();

            _loader = this.transform.AddComponent<Dalnoro.App.Loader.UIDynamicLoader>();
            _title = this.transform.Find("Title/TitleBg").gameObject;
            _closeBtn = _title.transform.Find("CloseButton").gameObject;
            var desTf = _title.transform.Find("Label");
            if (desTf != null)
            {
                _desLabel = desTf.GetComponent<UILabel>();
            }

            // Turned off so that only the close button closes this panel.
            this.maskClickClose = false;
            this._childPanelList = new Dictionary<string, GameObject>();
            this._prefabMount = this.transform.GetComponent<PrefabMount>();
            this._parentPanel = this.transform.Find("PanelContainer");

            this._item = this.transform.Find("TabScrollView").AddComponent<HotfixItem>();
            // The name is set before InitAwake, which uses it to load the tab group; _item.panel
            // is later cast to ActivityValentineDayTabGroup.
            this._item.hotfixName = this._hotfixName;
            this._item.InitAwake();

            var itemPanel = this._item.GetComponent<UIPanel>();
            var myPanel = this.transform.GetComponentInParent<UIPanel>();
            // Puts the tab list 5 sorting orders above the enclosing panel so the tabs draw over
            // it.
            if (myPanel != null && itemPanel != null)
            {
                itemPanel.addOrder = 5;
                itemPanel.sortingOrder = myPanel.sortingOrder + 5;
            }

            _titleContainer = this.transform.Find("Title/TitleContainer").gameObject;
            if (_isShowItem)
            {
                AddBar(1u, 2u);
            }
        }

        protected virtual void AddBar(params uint[] ids)
        {
            var items = ComponentUtil.CreateResourceBar(ids);
            ResourcesToolBarInfo toolBarInfo = new ResourcesToolBarInfo();
            toolBarInfo.parent = _titleContainer;
            toolBarInfo.infoList = items;

            // The widget key combines the module name with "ResourcesToolBar", which keeps each
            // module's toolbar separate.
            UIManager.ShowWidget("ResourcesToolBar", _moduleName + "ResourcesToolBar", toolBarInfo, "tl");
        }
        
        public override void Init(object obj = null, bool isResume = false)
        {
            // An int is passed on as an id or index; anything else is cast to ActivityInfo, and a
            // non-ActivityInfo becomes null.
            if (obj is int)
            {
                 int hdId = (int)obj;
                (_item.panel as ActivityValentineDayTabGroup).Init(hdId);
                return;
            }
            ActivityInfo info = obj as ActivityInfo;
            (_item.panel as ActivityValentineDayTabGroup).Init(info);
        }

        public override void OnClose(GameObject button = null)
        {
            // Hides this panel's module by _moduleName, which PreSetData has to set.
            UIManager.HideModule(_moduleName, true);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(this._closeBtn).onClick -= this.OnClose;
            HotfixEventUtil.RemoveEventListener(_eventName, SelectItem);
            // Clearing the selection lets the first tab event after re-enabling open its page even
            // if it is the same tab.
            _selectItem = null;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this._closeBtn).onClick += this.OnClose;
            HotfixEventUtil.AddEventListener(_eventName, SelectItem);
        }

        public override void Start()
        {
        }

        private void SelectItem(object obj)
        {
            // Events carrying null or anything other than ActivityTabItem are ignored.
            if (obj == null)
            {
                return;
            }

            if (obj is ActivityTabItem)
            {
                var go = obj as ActivityTabItem;
                if (go == null)
                {
                    return;
                }

                // Re-clicking the same tab with the same activity does nothing, so the page is not
                // initialised twice.
                if (_selectItem == go && _selectItem.Info == go.Info)
                {
                    return;
                }
                _selectItem = go;
                if (_lastPanelObj != null)
                {
                    // The previous page is hidden before the next one is looked up; if the lookup
                    // fails, no page stays visible.
                    _lastPanelObj.SetActive(false);
                }
                var panel = ChildPanelOper(go.Info);
                if (panel != null)
                {
                    _lastPanelObj = panel.gameObject;
                    // The basePanel is set before Init so the child page can use it during Init.
                    panel.basePanel = this.transform.GetComponentInParent<BasePanel>();
                    _lastPanelObj.SetActive(true);
                    panel.Init(go.Info);
                    
                    SelectItemChange(go.Info);

                    // Depth is recomputed after the new page becomes active, since the panel's
                    // contents changed.
                    var basePanel = this.transform.GetComponentInParent<BasePanel>();
                    if (basePanel != null)
                    {
                        basePanel.depth = UIManager.depthHandler.GetDepthByLayer(basePanel.gameObject);
                    }
                }
            }
        }

        protected virtual void SelectItemChange(ActivityInfo info)
        {
            
        }

        private BaseActivityPanel ChildPanelOper(ActivityInfo info)
        {
            string state = GetPanelName(info);
            if (!string.IsNullOrEmpty(state))
            {
                GameObject child;
                // Activities that share a panel name share one child object, which is
                // re-initialised with the newly selected activity.
                if (!_childPanelList.TryGetValue(state, out child))
                {
                    var temp = _prefabMount.GetGameObject(state);
                    if (temp != null)
                    {
                        child = NGUITools.AddChild(this._parentPanel.gameObject, temp);
                        _childPanelList.Add(state, child);
                        // Returns null if the prefab has no BaseActivityPanel; a missing prefab or
                        // an empty name also gives null.
                        return child.GetComponent<BaseActivityPanel>();
                    }
                }
                else
                {
                    return child.GetComponent<BaseActivityPanel>();
                }
            }

            return null;
        }

        private string GetPanelName(ActivityInfo info)
        {
            // A panel name on the definition takes precedence over the default name for its
            // activity type.
            if (!string.IsNullOrEmpty(info.definition.panelName))
            {
                return info.definition.panelName;
            }

            return ActivityType.GetTypePanelName(info.definition.type);
        }
    }
}
