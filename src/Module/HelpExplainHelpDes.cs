/*
 * Builds a help panel with three tabs that share one scroll view. Tab 2 shows a strategy text from
 * TextDefined and turns each "[u<id>]…[/u]" mark into underlined text. It then places pooled
 * invisible click widgets over each underlined run, so a click goes to that id through
 * PanelGoToUtil. The other two tabs show a tip group from NewPlayerTipsDefined as a column of
 * pooled items, and clicking an item expands or collapses its sub-rows beneath it. RefreshPos
 * restacks items and rows through world positions, because they sit under different parents.
 * Items, rows and click widgets are reused across refreshes, and surplus ones are hidden rather
 * than destroyed.
 */
using System.Collections.Generic;
using Dalnoro.Hotfix;
using UnityEngine;
using System;
using Qingame.Utils;
using System.Text.RegularExpressions;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using System.Text;
using Dalnoro.Module;
using Dalnoro.App.Utils;

namespace Dalnoro.Module
{
    public class HelpExplainHelpDes : IGameHotFixItemInterface
    {
        /// <summary>
        /// Prefab cloned under Group by GetHelpDesItem, once for each tip definition beyond the
        /// current pool size.
        /// </summary>
        public GameObject HelpExplainHelpDesItem;
        /// <summary>
        /// Row prefabs: Sub1 rows are used on tab 0 and Sub2 rows on the other list tab, each
        /// cloned under its own container.
        /// </summary>
        public GameObject HelpExplainHelpDesSub1;
        public GameObject HelpExplainHelpDesSub2;

        /// <summary>
        /// Definition whose sub-rows are expanded; null means every row is collapsed.
        /// OnSelectChanged resets it, and on a list tab it then becomes the group's first
        /// definition.
        /// </summary>
        private NewPlayerTipsDefinition _selectDef;
        /// <summary>
        /// Group shown on the current list tab; RefreshPos lays out exactly as many items as its
        /// dict holds.
        /// </summary>
        private NewPlayerTipsGroupDefinition _groupDef;

        /// <summary>
        /// Pools kept in layout order, so index i of _itemList is the i-th item from the top.
        /// </summary>
        private List<HelpExplainHelpDesItem> _itemList = new List<HelpExplainHelpDesItem>();
        private List<HelpExplainHelpDesSub> _subList1 = new List<HelpExplainHelpDesSub>();
        private List<HelpExplainHelpDesSub> _subList2 = new List<HelpExplainHelpDesSub>();

        private TabBar _tabBar;

        private UIScrollView _sv;
        private GameObject _group;
        private GameObject _sub1;
        private GameObject _sub2;
        private UILabel _desLabel;

        /// <summary>
        /// Gaps in local units. itemInterval separates items, and half of it (25, by integer
        /// division) is the margin added for topY and bottomY. sub1Interval and sub2Interval are
        /// the gap from the selected item to its first row.
        /// </summary>
        int itemInterval = 50;
        int sub1Interval = 60;
        int sub2Interval = 55;

        /// <summary>
        /// Widgets taken once from the children of DesLabel/ClickGroup. The count is fixed, so
        /// links beyond it get no widget, and a link that wraps uses two.
        /// </summary>
        private List<UIWidget> _clickList = new List<UIWidget>();
        /// <summary>
        /// Keyed by link order in the built strategy text, starting at 1, so key i means the i-th
        /// "[u]" written to the label.
        /// </summary>
        private Dictionary<int, HelpExplainClickInfo> _clickInfoDict = new Dictionary<int, HelpExplainClickInfo>();

        public override void Awake()
        {
            _tabBar = transform.Find("TabBar").AddComponent<TabBar>();
            _tabBar.Initialize("item", 0);
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _group = _sv.transform.Find("Group").gameObject;
            _sub1 = _sv.transform.Find("Sub1").gameObject;
            _sub2 = _sv.transform.Find("Sub2").gameObject;
            _desLabel = _sv.transform.Find("DesLabel").GetComponent<UILabel>();

            // All ClickGroup children are collected and hidden here; only the strategy layout
            // turns them on.
            Transform clickGroup = _desLabel.transform.Find("ClickGroup");
            for (int i = 0; i < clickGroup.childCount; i++)
            {
                _clickList.Add(clickGroup.GetChild(i).GetComponent<UIWidget>());
            }
            NGUITools.SetActiveChildren(clickGroup.gameObject, false);
        }

        public void Init()
        {
            _selectDef = null;
            // Opens on the strategy tab, index 2, with nothing selected.
            _tabBar.SelectIndex = 2;
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // The handler is removed before SelectIndex is set to -1, so OnSelectChanged is not
            // called for that reset.
            _tabBar.OnSelectChanged -= OnSelectChanged;
            _tabBar.SelectIndex = -1;

            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
            }
            for (int i = 0; i < _clickList.Count; i++)
            {
                UIEventListener.Get(_clickList[i].gameObject).onClick -= OnGotoClick;
            }
        }

        public override void OnEnable()
        {
            _tabBar.OnSelectChanged += OnSelectChanged;
            // Removing before adding keeps exactly one handler per item across repeated enables;
            // new items were already subscribed by GetHelpDesItem.
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
                UIEventListener.Get(_itemList[i].gameObject).onClick += OnItemClick;
            }
        }

        /// <summary>
        /// type is the tab index: 2 is the strategy text, 0 is group type 1 with Sub1 rows, and any
        /// other value is group type 2 with Sub2 rows.
        /// </summary>
        private void OnSelectChanged(int type)
        {
            _selectDef = null;

            if (type == 2)
            {
                // Links are renumbered from 1 on every build.
                _clickInfoDict.Clear();

                _group.SetActive(false);
                _sub1.SetActive(false);
                _sub2.SetActive(false);
                _desLabel.gameObject.SetActive(true);

                string helpText = TextDefined.GetInstance().GetText("NoviceStrategy");
                StringBuilder desStr = new StringBuilder();
                // Splitting on "[u" leaves each link segment starting with its id: "Go to
                // [u12]Shop[/u] now" gives "Go to " and "12]Shop[/u] now".
                string[] splitArr = Regex.Split(helpText, @"(?i)\[u", RegexOptions.IgnoreCase);
                if (splitArr != null)
                {
                    for (int i = 0; i < splitArr.Length; i++)
                    {
                        string segment = splitArr[i];
                        if (segment.Contains("[/u]"))
                        {
                            // Continuing the trace: ']' is at 2 and "12" parses to 12, so the
                            // segment becomes "Shop[/u] now". The name "[u]Shop" is stored under
                            // the next key, and "[u]Shop[/u] now" is appended. A segment that
                            // holds "[/u]" but has no positive number before its ']' is not
                            // appended at all.
                            int indexOfOfLeft = segment.IndexOf(']');
                            if (indexOfOfLeft > 0 && uint.TryParse(segment.Substring(0, indexOfOfLeft), out uint id) && id > 0)
                            {
                                segment = segment.Substring(indexOfOfLeft + 1, segment.Length - indexOfOfLeft - 1);
                                int indexOfLeft = segment.IndexOf("[/u]");
                                string name = "[u]" + segment.Substring(0, indexOfLeft);
                                _clickInfoDict[_clickInfoDict.Count + 1] = new HelpExplainClickInfo()
                                {
                                    name = name,
                                    id = id,
                                };

                                desStr.Append("[u]");
                                desStr.Append(segment);
                            }
                        }
                        else
                        {
                            // Text with no closing tag, including the part before the first mark,
                            // is copied unchanged.
                            desStr.Append(segment);
                        }
                    }
                }
                
                // processedText is the label's wrapped text with '\n' between lines, and it is
                // used below to find which line each link landed on.
                _desLabel.text = desStr.ToString();

                // Vertical step per wrapped line: for example, fontSize 20 and spacingY 4 give 24.
                float lineInterval = _desLabel.fontSize + _desLabel.spacingY;
                string[] midLineTextArr = _desLabel.processedText.Split(new[] { '\n' });
                // idx starts at 1 because link keys start at 1. Each "[u]" found in the wrapped
                // text then matches link idx in order.
                int idx = 1;
                int n = 0;
                // Loads this label's font settings into NGUIText, so the GetGlyphWidth calls below
                // measure with this label's font.
                _desLabel.UpdateNGUIText();

                for (int line = 0; line < midLineTextArr.Length; line++)
                {
                    string lineText = midLineTextArr[line];
                    int index = 0;
                    for (int i = 0; i < lineText.Length; i++)
                    {
                        int foundIndex = lineText.IndexOf("[u]", index);
                        if (foundIndex == -1)
                        {
                            break;
                        }

                        // Searching resumes one character past the last match, so every "[u]" on
                        // the line is counted once. The loop bound over lineText.Length only limits the
                        // number of searches.
                        index = foundIndex + 1;
                        // idx advances for every "[u]" found, even when no widget is left, so the
                        // count stays aligned with the dictionary keys.
                        if (_clickInfoDict.TryGetValue(idx, out HelpExplainClickInfo info) && n < _clickList.Count)
                        {
                            var clickWidget = _clickList[n];
                            clickWidget.gameObject.SetActive(true);
                            UIEventListener.Get(clickWidget.gameObject).parameter = info;
                            UIEventListener.Get(clickWidget.gameObject).onClick -= OnGotoClick;
                            UIEventListener.Get(clickWidget.gameObject).onClick += OnGotoClick;
                            n++;


                            float x = 0, width = 0;
                            bool isIng = false;
                            // x is the sum of glyph widths plus spacingX for the characters before
                            // the link on this line. Characters from '[' to ']' are skipped
                            // because markup tags take no space.
                            for (int j = 0; j < foundIndex; j++)
                            {
                                if (lineText[j] == '[')
                                {
                                    isIng = true;
                                }
                                else if (lineText[j] == ']')
                                {
                                    isIng = false;
                                }
                                else if (!isIng)
                                {
                                    x += NGUIText.GetGlyphWidth(lineText[j], 0, 1f) + _desLabel.spacingX;
                                }
                            }
                            isIng = false;
                            // The "[u]" prefix of the name is inside brackets, so it adds no
                            // width.
                            for (int j = 0; j < info.name.Length; j++)
                            {
                                if (info.name[j] == '[')
                                {
                                    isIng = true;
                                }
                                else if (info.name[j] == ']')
                                {
                                    isIng = false;
                                }
                                else if (!isIng)
                                {
                                    width += NGUIText.GetGlyphWidth(info.name[j], 0, 1f) + _desLabel.spacingX;
                                }
                            }
                            clickWidget.width = (int)width;

                            clickWidget.transform.localPosition = new Vector3(x, -(line * lineInterval) + 7f, 0);
                            // If fewer characters remain on the line than the name holds, the link
                            // wrapped; for example, the name "[u]Shop" has 7 characters but the
                            // line ends with "[u]Sh", which has 5. A second widget is used only if
                            // a free one is left.
                            if (lineText.Length - foundIndex < info.name.Length && n < _clickList.Count)
                            {
                                var wrapWidget = _clickList[n];
                                wrapWidget.gameObject.SetActive(true);
                                UIEventListener.Get(wrapWidget.gameObject).parameter = info;
                                UIEventListener.Get(wrapWidget.gameObject).onClick -= OnGotoClick;
                                UIEventListener.Get(wrapWidget.gameObject).onClick += OnGotoClick;
                                n++;

                                float lineRestWidth = 0;
                                isIng = false;
                                for (int j = foundIndex; j < lineText.Length; j++)
                                {
                                    if (lineText[j] == '[')
                                    {
                                        isIng = true;
                                    }
                                    else if (lineText[j] == ']')
                                    {
                                        isIng = false;
                                    }
                                    else if (!isIng)
                                    {
                                        lineRestWidth += NGUIText.GetGlyphWidth(lineText[j], 0, 1f) + _desLabel.spacingX;
                                    }
                                }
                                // The first widget shrinks to the part on this line, and the wrap
                                // widget covers the rest at the start of the next line: a total
                                // width of 100 with 40 on this line gives 40 and 60.
                                clickWidget.width = (int)lineRestWidth;


                                wrapWidget.width = (int)(width - lineRestWidth);
                                wrapWidget.transform.localPosition = new Vector3(0,clickWidget.transform.localPosition.y - lineInterval,0);
                            }
                        }
                        idx++;
                    }
                }

                // Hides the widgets not used by this build.
                for (int i = n; i < _clickList.Count; i++)
                {
                    _clickList[i].gameObject.SetActive(false);
                }

                // Returns the scroll view to its start for the new text.
                _sv.ResetPosition();


                return;
            }

            // List tabs show the item and row columns and hide the strategy text.
            _group.SetActive(true);
            _sub1.SetActive(true);
            _sub2.SetActive(true);
            _desLabel.gameObject.SetActive(false);

            if (type == 0)
            {
                // Hides the pooled rows of the other kind; rows of this tab's kind are refilled by
                // RefrshSub.
                NGUITools.SetActiveChildren(_sub2, false);
                _groupDef = NewPlayerTipsDefined.GetInstance().GetGroupDefByType(1);
            }
            else
            {
                NGUITools.SetActiveChildren(_sub1, false);
                _groupDef = NewPlayerTipsDefined.GetInstance().GetGroupDefByType(2);
            }

            if (_groupDef != null && _groupDef.dict.Count > 0)
            {
                int n = 0;
                // Every definition gets an item in dictionary order, and the first one becomes
                // selected, so the group opens with its first item expanded.
                foreach (var kvp in _groupDef.dict)
                {
                    GetHelpDesItem(n).Init(kvp.Value);
                    n++;

                    if (_selectDef == null)
                    {
                        _selectDef = kvp.Value;
                    }
                }
                // Hides pooled items left over from a larger group.
                for (int i = n; i < _itemList.Count; i++)
                {
                    _itemList[i].gameObject.SetActive(false);
                }

                RefrshSub(0);
            }


        }

        /// <summary>
        /// The parameter was set during layout to the link's info, and a click passes its id to
        /// PanelGoToUtil with no source definition.
        /// </summary>
        private void OnGotoClick(GameObject go)
        {
            object clickParam = UIEventListener.Get(go).parameter;
            if (clickParam is HelpExplainClickInfo)
            {
                PanelGoToUtil.GoTo((clickParam as HelpExplainClickInfo).id, (SourceDataDefinition)null);
            }
        }

        /// <summary>
        /// The row kind is chosen from _tabBar.SelectIndex, not from the argument; selectIndex is
        /// only passed on to RefreshPos as the anchor item. One row is filled per sub-entry of
        /// _selectDef, and when _selectDef is null every pooled row is hidden, which collapses the
        /// list.
        /// </summary>
        private void RefrshSub(int selectIndex)
        {
            if (_tabBar.SelectIndex == 0)
            {
                int n = 0;
                if (_selectDef != null)
                {
                    for (int i = 0; i < _selectDef.subList.Count; i++)
                    {
                        GetHelpDesSub1(n).Init(_selectDef.subList[i]);
                        n++;
                    }
                }

                for (int i = n; i < _subList1.Count; i++)
                {
                    _subList1[i].gameObject.SetActive(false);
                }

                // RefreshPos must run after the rows are filled, because it reads subList by index
                // up to _selectDef.subList.Count.
                RefreshPos(_subList1, selectIndex, sub1Interval);
            }
            else
            {
                int n = 0;
                if (_selectDef != null)
                {
                    for (int i = 0; i < _selectDef.subList.Count; i++)
                    {
                        GetHelpDesSub2(n).Init(_selectDef.subList[i]);
                        n++;
                    }
                }

                for (int i = n; i < _subList2.Count; i++)
                {
                    _subList2[i].gameObject.SetActive(false);
                }

                RefreshPos(_subList2, selectIndex, sub2Interval);
            }


        }

        /// <summary>
        /// Keeps the selected item where it is, stacks the items above it upward, and then stacks
        /// its rows and the later items downward. Each step copies the previous world position and
        /// then shifts local y, which carries positions across the Group and Sub parents. topY and
        /// bottomY are the content edges in scroll view space.
        /// </summary>
        private void RefreshPos(List<HelpExplainHelpDesSub> subList, int select, int other)
        {
            float topY = 0;
            float bottomY = 0;

            var selectItem = _itemList[select];
            var lastPos = selectItem.transform.position;
            var interval = itemInterval;
            // With select 2, item 1 ends 50 above it and item 0 ends 100 above it, and topY is
            // item 0's y plus 25.
            for (int i = select - 1; i >= 0; i--)
            {
                var item = _itemList[i];
                var transObj = item.transform;
                transObj.position = lastPos;
                var itemPos = transObj.localPosition;
                itemPos.y += interval;
                transObj.localPosition = itemPos;
                lastPos = transObj.position;
                

                if (i == 0)
                {
                    Vector3 localPos = _sv.transform.InverseTransformPoint(transObj.TransformPoint(Vector3.zero));
                    topY = localPos.y + itemInterval / 2;
                }
            }


            lastPos = selectItem.transform.position;
            if (_selectDef != null)
            {
                // The first row sits other (60 or 55) below the item, and each later row sits the
                // previous row's height below it; Sub1 rows are 70.
                interval = other;
                for (int i = 0; i < _selectDef.subList.Count; i++)
                {
                    var item = subList[i];
                    var transObj = item.transform;

                    transObj.position = lastPos;
                    var itemPos = transObj.localPosition;
                    itemPos.y -= interval;
                    transObj.localPosition = itemPos;
                    lastPos = transObj.position;
                    // After the loop, interval holds the last row's height, so the next item sits
                    // that far below it. With no definition selected, interval stays itemInterval.
                    interval = item.height;

                    if (i == _selectDef.subList.Count - 1)
                    {
                        Vector3 localPos = _sv.transform.InverseTransformPoint(transObj.TransformPoint(Vector3.zero));
                        bottomY = localPos.y - item.height / 2;
                    }
                }
            }


            // Only the group's items are moved; extra pooled items were hidden earlier.
            for (int i = select + 1; i < _groupDef.dict.Count; i++)
            {
                var item = _itemList[i];
                var transObj = item.transform;
                transObj.position = lastPos;
                var itemPos = transObj.localPosition;
                itemPos.y -= interval;
                transObj.localPosition = itemPos;
                lastPos = transObj.position;
                interval = itemInterval;
                if (i == _groupDef.dict.Count - 1)
                {
                    Vector3 localPos = _sv.transform.InverseTransformPoint(transObj.TransformPoint(Vector3.zero));
                    bottomY = localPos.y - itemInterval / 2;
                }
            }

            // Selecting the first item always resets the scroll view; otherwise RefreshSv resets
            // it only when the bounds pass the computed edges.
            if (select == 0)
            {
                _sv.ResetPosition();
            }
            else
            {
                RefreshSv(topY, bottomY);
            }

        }

        private void RefreshSv(float topY,float bottomY)
        {
            // Resets when the content bounds reach above topY or below bottomY.
            var delta = _sv.bounds;
            if (delta.max.y > topY || delta.min.y < bottomY)
            {
                _sv.ResetPosition();
            }
        }

        private HelpExplainHelpDesItem GetHelpDesItem(int index)
        {
            // Reuses and reactivates a pooled item, or clones the prefab under Group. The
            // HotfixItem's panel holds the logic object and is created by name if the clone lacks
            // one. The click handler is attached only at creation; OnEnable covers later enables.
            if (index < _itemList.Count)
            {
                var item = _itemList[index];
                item.gameObject.SetActive(true);
                return item;
            }

            HotfixItem panel = NGUITools.AddChild(_group, HelpExplainHelpDesItem).GetComponent<HotfixItem>();
            if (panel.panel == null)
            {
                panel.InitWithHotfixName(typeof(HelpExplainHelpDesItem).Name);
            }

            var cache = panel.panel as HelpExplainHelpDesItem;
            _itemList.Add(cache);

            UIEventListener.Get(cache.gameObject).onClick -= OnItemClick;
            UIEventListener.Get(cache.gameObject).onClick += OnItemClick;

            return cache;
        }

        private HelpExplainHelpDesSub GetHelpDesSub1(int index)
        {
            // Same pooling as for items, under Sub1, with no click handler, because each row
            // handles its own button.
            if (index < _subList1.Count)
            {
                var item = _subList1[index];
                item.gameObject.SetActive(true);
                return item;
            }

            HotfixItem panel = NGUITools.AddChild(_sub1, HelpExplainHelpDesSub1).GetComponent<HotfixItem>();
            if (panel.panel == null)
            {
                panel.InitWithHotfixName(typeof(HelpExplainHelpDesSub1).Name);
            }

            var cache = panel.panel as HelpExplainHelpDesSub1;
            _subList1.Add(cache);

            return cache;
        }

        private HelpExplainHelpDesSub GetHelpDesSub2(int index)
        {
            if (index < _subList2.Count)
            {
                var item = _subList2[index];
                item.gameObject.SetActive(true);
                return item;
            }

            HotfixItem panel = NGUITools.AddChild(_sub2, HelpExplainHelpDesSub2).GetComponent<HotfixItem>();
            if (panel.panel == null)
            {
                panel.InitWithHotfixName(typeof(HelpExplainHelpDesSub2).Name);
            }

            var cache = panel.panel as HelpExplainHelpDesSub2;
            _subList2.Add(cache);

            return cache;
        }

        private void OnItemClick(GameObject go)
        {
            HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
            HelpExplainHelpDesItem item = hotfixItem.panel as HelpExplainHelpDesItem;
            if (item != null)
            {
                // Clicking a different item selects it, and clicking the selected item sets
                // _selectDef to null and collapses its rows; either way the list restacks around
                // the clicked item's index.
                if (_selectDef != item.def)
                {
                    _selectDef = item.def;
                    int selectIndex = 0;
                    for (int i = 0; i < _itemList.Count; i++)
                    {
                        if (item == _itemList[i])
                        {
                            selectIndex = i;
                        }
                    }
                    RefrshSub(selectIndex);
                }
                else
                {
                    _selectDef = null;
                    int selectIndex = 0;
                    for (int i = 0; i < _itemList.Count; i++)
                    {
                        if (item == _itemList[i])
                        {
                            selectIndex = i;
                        }
                    }
                    RefrshSub(selectIndex);
                }
            }
        }

        public override void Start()
        {

        }
    }
}
