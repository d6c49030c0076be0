/*
 * Shows a tabbed gem-replace activity page. Awake builds a TabBar over the "Tab" children, hosts
 * the hotfix ActivityGemReplaceGroup inside "Group" with this panel's TextureMount and 75-pixel
 * icons, and keeps the help button, time label and resources bar. Init takes an ActivityInfo and
 * collects its children in order into _defList. It also gathers their distinct cost ids for the
 * resources toolbar and names one tab per definition, hiding the surplus tabs, before selecting
 * the first tab. Selecting a tab hands the matching definition to the group through
 * OnSelectChanged. A once-per-second tick refreshes the time label, but only while the activity
 * has an end time.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;
using Qingame.Utils;


namespace Dalnoro.Module
{
    public class ActivityGemReplaceMainPanel : IGameHotFixPanelInterface
    {

        UIGrid _grid;
        TabBar _bar;
        List<ActivityGemReplaceDefinition> _defList = new List<ActivityGemReplaceDefinition>();
        ActivityGemReplaceGroup _group;
        UILabel _timeLabel;
        GameObject _helpButton;
        GameObject _resBar;
        ActivityInfo _info;

        public override void Awake()
        {
            maskClickClose = false;
            _bar = transform.Find("TabBar").AddComponent<TabBar>();
            _bar.Initialize("Item", 0);
            _grid = _bar.transform.GetComponent<UIGrid>();

            _helpButton = transform.Find("HelpButton").gameObject;
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();

            var item = transform.Find("Group").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof( ActivityGemReplaceGroup ).Name);
            // The hosted panel is the object InitWithHotfixName created; its mount and icon size
            // are set here once, before any call to its Init.
            _group = item.panel as ActivityGemReplaceGroup;
            _group.mount = GetComponent<TextureMount>();
            _group.iconSize = 75;

            _resBar = transform.Find("ResourcesBar").gameObject;
        }


        private void AddBar(params uint[] ids)
        {
            var items = ComponentUtil.CreateResourceBar(ids);
            var param = new ResourcesToolBarInfo();
            param.parent = _resBar;
            param.infoList = items;
            // The widget is keyed by this object's name plus "ResourcesToolBar" and shows the
            // given ids in the order passed.
            UIManager.ShowWidget("ResourcesToolBar", gameObject.name + "ResourcesToolBar", param, "tl");
        }

        public override void Init(object obj=null, bool isResume=false)
        {
            _info = obj as ActivityInfo;
            _defList.Clear();
            if (_info != null)
            {
                // An end time of DateTime.MinValue is treated as no end: the label is hidden and
                // no tick is registered.
                if( _info.endTime == System.DateTime.MinValue )
                {
                    _timeLabel.gameObject.SetActive(false);
                }
                else
                {
                    _timeLabel.gameObject.SetActive(true);
                    RefreshTime();

                    // Removing before adding keeps a single RefreshTime registration when Init
                    // runs more than once.
                    Tick.RemoveSecondsInvoke(RefreshTime);
                    Tick.AddSecondsInvoke(RefreshTime);
                }



                var costIds = new List<uint>();
                for (int i = 0; i < _info.definition.childList.Count; i++)
                {
                    // Each child is read as an ActivityGemReplaceDefinition; the tab at the same
                    // index shows it.
                    var def = _info.definition.childList[i] as ActivityGemReplaceDefinition;
                    _defList.Add(def);
                    // A costId of 0 is skipped and duplicates are dropped, in order of first
                    // appearance. Children costing 5, 5, 0 and 7 give a toolbar of [5, 7].
                    if (def.costId != 0 && costIds.Contains(def.costId) == false)
                    {
                        costIds.Add(def.costId);
                    }
                }
                AddBar(costIds.ToArray());

                // Tabs and definitions pair by index. Tabs beyond the definition count are hidden,
                // and definitions beyond the tab count get no tab.
                for (int i = 0; i < _bar.items.Count; i++)
                {
                    var item = _bar.items[i];
                    if (i < _defList.Count)
                    {
                        var def = _defList[i];
                        item.target.gameObject.SetActive(true);

                        if (item.normalTarget != null)
                        {
                            var normalLabel = item.normalTarget.GetComponentInChildren<UILabel>();
                            if (normalLabel != null)
                            {
                                normalLabel.text = def.name;
                            }
                        }

                        if (item.selectTarget != null)
                        {
                            var normalLabel = item.selectTarget.GetComponentInChildren<UILabel>();
                            if (normalLabel != null)
                            {
                                normalLabel.text = def.name;
                            }
                        }



                    }
                    else
                    {
                        item.target.gameObject.SetActive(false);
                    }
                }

                // The grid is repositioned after the tabs are shown or hidden, and then the first
                // tab is selected.
                _grid.Reposition();
                _bar.SelectIndex = 0;
            }
        }

        void RefreshTime()
        {
            if ( _info != null )
            {
                string timeDes = string.Empty;
                ActivityManager.GetActivityTimeDes(out timeDes, _info, true);
                _timeLabel.text = timeDes;
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
            // Also removed here so a destroyed panel leaves no tick behind.
            Tick.RemoveSecondsInvoke(RefreshTime);
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            _bar.OnSelectChanged -= OnSelectChanged;
            Tick.RemoveSecondsInvoke(RefreshTime);
            // The selection is cleared to -1 while the panel is disabled; OnSelectChanged ignores
            // that value.
            _bar.SelectIndex = -1;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            _bar.OnSelectChanged += OnSelectChanged;
            // Mirrors Init: the tick is registered only for an activity with an end time, and
            // remove-before-add keeps one registration when Init and OnEnable both run.
            if (_info != null && _info.endTime != System.DateTime.MinValue)
            {
                RefreshTime();
                Tick.RemoveSecondsInvoke(RefreshTime);
                Tick.AddSecondsInvoke(RefreshTime);
            }
        }

        private void OnSelectChanged(int index)
        {
            // Ignores -1 and any index with no matching definition.
            if (index >= 0 && index < _defList.Count)
            {
                var def = _defList[index];
                _group.Init(_info, def);
            }
        }

        private void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", Dalnoro.Defined.TextDefined.GetInstance().GetDefinition("ActivityGemReplace"));
        }

        public override void Start()
        {
        }


    }
}
