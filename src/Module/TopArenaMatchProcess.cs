/*
 * Draws a tournament bracket panel with three views: a round of sixteen split across two tabs, a
 * round of eight, and a final stage. Selecting a tab through the nested TabBar calls Select, which
 * rebuilds the round lists from HotfixArenaManager.topArenaHandler. It then shows one view and
 * feeds grouped entries to the fight-group widgets that Awake collected. OnEnable must run before
 * Init for the first Refresh to draw anything, because the redraw only happens through the
 * OnSelected handler. Time resets and the handler's OnTime event re-run Refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class TopArenaMatchProcess : IGameHotFixItemInterface
    {
        /// <summary>
        /// Copied onto every fight-group widget just before each Init call in Set.
        /// </summary>
        public GameObject likeItemPrefab;

        private GameObject node16;
        private GameObject node8;
        private GameObject nodeChamp;
        private TabBar tabBar;

        /// <summary>
        /// Fight-group widgets in the order Awake adds them; that order is the slot index Set uses.
        /// Awake adds four to each "_16"/"_8_8" list, two to each "_8", "_4" and "_5_8" list, and
        /// one to each remaining list.
        /// </summary>
        List<TopArenaMatchProcessFightGroup> node16_16 = new List<TopArenaMatchProcessFightGroup>();
        List<TopArenaMatchProcessFightGroup> node16_8 = new List<TopArenaMatchProcessFightGroup>();
        List<TopArenaMatchProcessFightGroup> node8_8 = new List<TopArenaMatchProcessFightGroup>();
        List<TopArenaMatchProcessFightGroup> node8_4 = new List<TopArenaMatchProcessFightGroup>();
        List<TopArenaMatchProcessFightGroup> node8_5_8 = new List<TopArenaMatchProcessFightGroup>();
        List<TopArenaMatchProcessFightGroup> nodeChamp_4 = new List<TopArenaMatchProcessFightGroup>();
        List<TopArenaMatchProcessFightGroup> nodeChamp_2 = new List<TopArenaMatchProcessFightGroup>();
        List<TopArenaMatchProcessFightGroup> nodeChamp_34 = new List<TopArenaMatchProcessFightGroup>();
        List<TopArenaMatchProcessFightGroup> nodeChamp_56 = new List<TopArenaMatchProcessFightGroup>();
        List<TopArenaMatchProcessFightGroup> nodeChamp_78 = new List<TopArenaMatchProcessFightGroup>();

        /// <summary>
        /// Per-round entries, rebuilt by Select on every tab change and then read by the Refresh*
        /// methods.
        /// </summary>
        List<TopArenaChampionInfo> infos16 = new List<TopArenaChampionInfo>();
        List<TopArenaChampionInfo> infos8 = new List<TopArenaChampionInfo>();
        List<TopArenaChampionInfo> infos4 = new List<TopArenaChampionInfo>();
        List<TopArenaChampionInfo> infos2 = new List<TopArenaChampionInfo>();

        /// <summary>
        /// One-shot flag: when set, the next Refresh jumps to tab 0 and clears it.
        /// </summary>
        private bool setIndex;
        public override void Awake()
        {
            node16 = transform.Find("16").gameObject;
            node8 = transform.Find("8").gameObject;
            nodeChamp = transform.Find("Championship").gameObject;

            // Each path must exist under this transform; the order of these calls fixes which
            // bracket slot each widget fills.
            FindPath(node16_16, "16/Root/Group1/FightGroup1");
            FindPath(node16_16, "16/Root/Group1/FightGroup2");
            FindPath(node16_16, "16/Root/Group2/FightGroup1");
            FindPath(node16_16, "16/Root/Group2/FightGroup2");
            FindPath(node16_8, "16/Root/Group1/FightGroup3");
            FindPath(node16_8, "16/Root/Group2/FightGroup3");

            FindPath(node8_8, "8/Root/Group1/FightGroup1");
            FindPath(node8_8, "8/Root/Group1/FightGroup2");
            FindPath(node8_8, "8/Root/Group2/FightGroup1");
            FindPath(node8_8, "8/Root/Group2/FightGroup2");
            FindPath(node8_4, "8/Root/Group1/FightGroup3");
            FindPath(node8_4, "8/Root/Group2/FightGroup3");
            FindPath(node8_5_8, "8/Root/FightGroup3");
            FindPath(node8_5_8, "8/Root/FightGroup4");

            FindPath(nodeChamp_4, "Championship/Group1/FightGroup1");
            FindPath(nodeChamp_4, "Championship/Group1/FightGroup2");
            FindPath(nodeChamp_2, "Championship/Group1/FightGroup3");
            FindPath(nodeChamp_34, "Championship/FightGroup2");
            FindPath(nodeChamp_56, "Championship/FightGroup3");
            FindPath(nodeChamp_78, "Championship/FightGroup4");

            tabBar = new TabBar();
            tabBar.Awake(transform.Find("TabBar").gameObject);
        }

        private void FindRoot(List<TopArenaMatchProcessFightGroup> list, string root)
        {
            // Adds a fight-group widget for every direct child of root, in child order.
            Transform tran = transform.Find(root);
            for (int i = 0; i < tran.childCount; i++)
            {
                var hotfix = tran.GetChild(i).AddComponent<HotfixItem>();
                hotfix.hotfixName = typeof(TopArenaMatchProcessFightGroup).Name;
                hotfix.InitAwake();
                TopArenaMatchProcessFightGroup item = hotfix.panel as TopArenaMatchProcessFightGroup;
                list.Add(item);
            }
        }

        private void FindPath(List<TopArenaMatchProcessFightGroup> list, string path)
        {
            var hotfix = transform.Find(path).AddComponent<HotfixItem>();
            hotfix.hotfixName = typeof(TopArenaMatchProcessFightGroup).Name;
            hotfix.InitAwake();
            TopArenaMatchProcessFightGroup item = hotfix.panel as TopArenaMatchProcessFightGroup;
            list.Add(item);
        }

        /// <summary>
        /// Stores the tab-reset flag, hooks tab clicks to the one-argument TabBarCheck (the
        /// overload a Func&lt;int, bool&gt; binds to), and draws.
        /// </summary>
        public void Init(bool setindex)
        {
            setIndex = setindex;
            tabBar.Init(TabBarCheck);
            Refresh();
        }

        /// <summary>
        /// ForceSelect bypasses the click check and always fires OnSelected, even for the tab
        /// already selected, so this redraws the current view with fresh data. A curIndex of -1
        /// means no tab was ever chosen.
        /// </summary>
        private void Refresh()
        {
            if (setIndex || tabBar.curIndex < 0)
            {
                setIndex = false;
                tabBar.ForceSelect(0);
            }
            else
            {
                tabBar.ForceSelect(tabBar.curIndex);
            }
            // Greys each locked tab without showing the tip; the selected sprite is left as is.
            for (int i = 0; i < tabBar.buttons.Count; i++)
            {
                tabBar.buttons[i].NormalSetGray(!TabBarCheck(i, false));
            }
        }
        /// <summary>
        /// Hides all three views so that Select leaves only one visible.
        /// </summary>
        private void SetDefault()
        {
            node16.SetActive(false);
            node8.SetActive(false);
            nodeChamp.SetActive(false);
        }
        /// <summary>
        /// First half of the round of sixteen: entries 0-7 of the sixteen list and 0-3 of the eight
        /// list.
        /// </summary>
        private void Refresh16A()
        {
            node16.SetActive(true);
            SetIcon(16, infos16, 0, 8, node16_16);
            SetIcon(8, infos8, 0, 4, node16_8);
        }
        /// <summary>
        /// Second half: entries 8-15 of the sixteen list and 4-7 of the eight list.
        /// </summary>
        private void Refresh16B()
        {
            node16.SetActive(true);
            SetIcon(16, infos16, 8, 8, node16_16);
            SetIcon(8, infos8, 4, 4, node16_8);
        }
        private void Refresh8()
        {
            node8.SetActive(true);
            SetIcon(8, infos8, node8_8);
            SetIcon(4, infos4, node8_4);
            // Uses the handler's list for round 8 with fail value 1, not the winner-ordered
            // infos8.
            SetIconFail(8, node8_5_8, 1);
        }
        private void RefreshChamp()
        {
            nodeChamp.SetActive(true);
            SetIcon(4, infos4, nodeChamp_4);
            SetIcon(2, infos2, nodeChamp_2);

            SetIconFail(4, nodeChamp_34, 1);
            SetIconFail(8, nodeChamp_56, 2);
            SetIconFail(8, nodeChamp_78, 3);
        }

        /// <summary>
        /// Asks the handler for the list matching this round and fail value and passes all of it,
        /// unsliced, to the widgets.
        /// </summary>
        private void SetIconFail(int type, List<TopArenaMatchProcessFightGroup> itemList, int fail = 0)
        {
            List<TopArenaChampionInfo> new_list = HotfixArenaManager.topArenaHandler.GetChamInfoList(type, fail);
            SetIcon(type, new_list, 0, new_list.Count, itemList, fail);
        }

        private void SetIcon(int type, List<TopArenaChampionInfo> infolist, List<TopArenaMatchProcessFightGroup> itemList, int fail = 0)
        {
            SetIcon(type, infolist, 0, infolist.Count, itemList, fail);
        }

        private void SetIcon(int type, List<TopArenaChampionInfo> infolist, int start, int count, List<TopArenaMatchProcessFightGroup> itemList, int fail = 0)
        {
            // The slice is taken only when the list is long enough. For example, with 12 entries,
            // start 8 and count 8, 16 > 12, so all 12 entries go to GetGroup unsliced.
            if (infolist != null && infolist.Count >= start + count)
            {
                infolist = infolist.GetRange(start, count);
            }
            List<TopArenaChampionGroupInfo> groups = TopArenaUtil.GetGroup(infolist);
            Set(type, groups, itemList, fail);
        }

        /// <summary>
        /// Fills widgets slot by slot only when the group count equals the widget count. Any
        /// mismatch or null clears every widget with Init(null) rather than drawing a partial
        /// bracket.
        /// </summary>
        private void Set(int type, List<TopArenaChampionGroupInfo> list, List<TopArenaMatchProcessFightGroup> itemList, int fail = 0)
        {
            if (Check(list, itemList))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    itemList[i].likeItemPrefab = likeItemPrefab;
                    itemList[i].Init(list[i]);
                }
            }
            else
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    itemList[i].likeItemPrefab = likeItemPrefab;
                    itemList[i].Init(null);
                }
            }
        }

        private bool Check(List<TopArenaChampionGroupInfo> infos, List<TopArenaMatchProcessFightGroup> items)
        {
            // A mismatch is logged; a null is not.
            if (infos == null || items == null) return false;
            if (infos.Count != items.Count)
            {
                Debug.Log($"infos.Count:{infos.Count},items.Count:{items.Count}");
                return false;
            }
            return true;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Removes exactly the three subscriptions OnEnable adds, so repeated enable/disable
            // cycles don't stack handlers.
            TimeManager.RemoveTimeResetListener(OnTimeReset);
            HotfixArenaManager.topArenaHandler.OnTime -= OnTimeReset;
            tabBar.OnSelected -= TabBar_OnSelectChanged;
        }

        public override void OnEnable()
        {
            TimeManager.AddTimeResetListener(OnTimeReset);
            HotfixArenaManager.topArenaHandler.OnTime += OnTimeReset;

            tabBar.OnSelected += TabBar_OnSelectChanged;
        }

        private bool TabBarCheck(int index)
        {
            return TabBarCheck(index, true);
        }

        /// <summary>
        /// Maps the tournament step to how many tabs are open. Sixteen steps open tabs 0-1, eight
        /// steps open 0-2, and semifinal or final steps open 0-3. Over opens every tab, and any
        /// other step opens none. For example, in EightGuess, index 3 returns false and, with
        /// showTips, a floating tip appears.
        /// </summary>
        private bool TabBarCheck(int index, bool showTips = false)
        {
            TopArenaDetailStep step = HotfixArenaManager.topArenaHandler.GetDetailStep();
            bool isUnlocked = false;
            switch (step)
            {
                case TopArenaDetailStep.SixteenPrepare:
                case TopArenaDetailStep.SixteenGuess:
                    if (index <= 1)
                    {
                        isUnlocked = true;
                    }
                    break;
                case TopArenaDetailStep.EightPrepare:
                case TopArenaDetailStep.EightGuess:
                    if (index <= 2)
                    {
                        isUnlocked = true;
                    }
                    break;
                case TopArenaDetailStep.SemifinalPrepare:
                case TopArenaDetailStep.SemifinalGuess:
                case TopArenaDetailStep.FinalPrepare:
                case TopArenaDetailStep.FinalGuess:
                    if (index <= 3)
                    {
                        isUnlocked = true;
                    }
                    break;
                case TopArenaDetailStep.Over:
                    isUnlocked = true;
                    break;
                default:
                    isUnlocked = false;
                    break;
            }
            if (showTips && !isUnlocked)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("时间未到，赛事尚未开始"), 1);
            }
            return isUnlocked;
        }

        private void TabBar_OnSelectChanged(TabBar.Button btn, int index)
        {
            Select(index);
        }

        /// <summary>
        /// All four round lists are rebuilt before any view is drawn, because the views read
        /// several of them. An unknown index falls through to the first sixteen view.
        /// </summary>
        private void Select(int index)
        {
            SetDefault();
            // When both sizes are equal, the list comes straight from the handler; otherwise it
            // holds winners of the earlier round, see SetInfo.
            SetInfo(16, 16, out infos16);
            SetInfo(16, 8, out infos8);
            SetInfo(8, 4, out infos4);
            SetInfo(4, 2, out infos2);
            switch (index)
            {
                default:
                case 0:
                    Refresh16A();
                    break;
                case 1:
                    Refresh16B();
                    break;
                case 2:
                    Refresh8();
                    break;
                case 3:
                    RefreshChamp();
                    break;
            }
        }

        private void OnTimeReset(TimeResetType type)
        {
            // Only the Zero reset type triggers a redraw; other reset types are ignored.
            if (type == TimeResetType.Zero)
            {
                Refresh();
            }
        }
        /// <summary>
        /// Any OnTime event from the arena handler redraws.
        /// </summary>
        private void OnTimeReset(int time)
        {
            Refresh();
        }
        public override void Start()
        {
        }

        /// <summary>
        /// For two different sizes, keeps the entries of round `type` whose IsWin is true. It then
        /// swaps each one for the matching round-`type2` entry by UserId, keeping the winners'
        /// order.
        /// </summary>
        public void SetInfo(int type, int type2, out List<TopArenaChampionInfo> infoList)
        {
            if (type == type2)
            {
                infoList = HotfixArenaManager.topArenaHandler.GetChamInfoList(type, 0);
                return;
            }

            List<TopArenaChampionInfo> winners = HotfixArenaManager.topArenaHandler.GetChamInfoList(type, 0);
            winners = winners.FindAll(info => info.IsWin);
            List<TopArenaChampionInfo> nextRoundInfos = HotfixArenaManager.topArenaHandler.GetChamInfoList(type2, 0);
            infoList = Sort(winners, nextRoundInfos);
        }

        /// <summary>
        /// Returns entries of list2 in the order their UserId appears in list; ids with no match in
        /// list2 are dropped. For example, list [A, C] and list2 [C', B', A'] give [A', C']. A null
        /// input logs and returns null.
        /// </summary>
        public List<TopArenaChampionInfo> Sort(List<TopArenaChampionInfo> list, List<TopArenaChampionInfo> list2)
        {
            if (list == null || list2 == null || list.Count != list.Count)
            {
                Debug.LogWarning($"{list == null},{list2 == null},{list?.Count},{list2?.Count}");
                return null;
            }
            List<TopArenaChampionInfo> sortedInfos = new List<TopArenaChampionInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                TopArenaChampionInfo match = list2.Find(t => t.UserId == list[i].UserId);
                if (match != null)
                {
                    sortedInfos.Add(match);
                }
            }
            return sortedInfos;
        }


        /// <summary>
        /// Tab strip built from the children of one GameObject; a button's index is its child
        /// position.
        /// </summary>
        public class TabBar
        {
            public List<Button> buttons = new List<Button>();
            /// <summary>
            /// -1 until something is selected, and again after Clear.
            /// </summary>
            public int curIndex;
            public Action<Button, int> OnSelected;
            /// <summary>
            /// Called before a click changes the selection; a false result blocks the click.
            /// </summary>
            private Func<int, bool> ClickCheck;

            public void Awake(GameObject tabbar)
            {
                int buttonCount = tabbar.transform.childCount;
                buttons.Clear();
                for (int i = 0; i < buttonCount; i++)
                {
                    Button b = new Button(tabbar.transform.GetChild(i));
                    buttons.Add(b);
                }
                curIndex = -1;
            }

            public void Init(Func<int, bool> check)
            {
                // A null check keeps any earlier ClickCheck instead of removing it.
                if (check != null)
                {
                    ClickCheck = check;
                }
                for (int i = 0; i < buttons.Count; i++)
                {
                    // Removing before adding keeps one handler per button even if Init runs more
                    // than once.
                    UIEventListener.Get(buttons[i].target).onClick -= OnClick;
                    UIEventListener.Get(buttons[i].target).onClick += OnClick;
                }
            }


            /// <summary>
            /// Detaches click handlers and resets all state; Init must run again after a new Awake
            /// before clicks work.
            /// </summary>
            public void Clear()
            {
                for (int i = 0; i < buttons.Count; i++)
                {
                    UIEventListener.Get(buttons[i].target).onClick -= OnClick;
                }
                buttons.Clear();
                curIndex = -1;
                ClickCheck = null;
            }

            /// <summary>
            /// Finds the clicked button by comparing GameObjects; a click on something not in the
            /// list does nothing.
            /// </summary>
            private void OnClick(GameObject go)
            {
                for (int i = 0; i < buttons.Count; i++)
                {
                    if (buttons[i].target == go)
                    {
                        ClickItem(i);
                        return;
                    }
                }
            }

            /// <summary>
            /// Changes the selection without consulting ClickCheck; out-of-range indexes are
            /// ignored without firing anything.
            /// </summary>
            public void ForceSelect(int index)
            {
                if (index >= 0 && index < buttons.Count)
                {
                    // The old button is only deselected when it differs, so reselecting the same
                    // index keeps it selected and still fires OnSelected.
                    if (curIndex >= 0 && curIndex < buttons.Count && index != curIndex)
                    {
                        buttons[curIndex].CancelSelect();
                    }
                    curIndex = index;
                    buttons[curIndex].Select();
                    OnSelected?.Invoke(buttons[curIndex], curIndex);
                }
            }

            private void ClickItem(int index)
            {
                if (index >= 0 && index < buttons.Count)
                {
                    // With no check set, every in-range click is accepted.
                    if (ClickCheck == null || (ClickCheck != null && ClickCheck(index)))
                    {
                        if (curIndex >= 0 && curIndex < buttons.Count && index != curIndex)
                        {
                            buttons[curIndex].CancelSelect();
                        }
                        curIndex = index;
                        buttons[curIndex].Select();
                        OnSelected?.Invoke(buttons[curIndex], curIndex);
                    }
                }
            }


            /// <summary>
            /// Wraps one tab child that must contain "NormalSprite" and "SelectSprite" children
            /// with UIWidget components.
            /// </summary>
            public class Button
            {
                public GameObject target;

                private UIWidget normal;
                private UIWidget selected;


                public Button(Transform trans)
                {
                    target = trans.gameObject;
                    normal = trans.Find("NormalSprite").GetComponent<UIWidget>();
                    selected = trans.Find("SelectSprite").GetComponent<UIWidget>();
                    // Starts with the selected sprite hidden; the normal sprite's visibility is
                    // not touched here.
                    selected.gameObject.SetActive(false);
                }


                /// <summary>
                /// Shows the selected sprite and hides the normal one; CancelSelect does the
                /// reverse.
                /// </summary>
                public void Select()
                {
                    selected.gameObject.SetActive(true);
                    normal.gameObject.SetActive(false);
                }

                public void CancelSelect()
                {
                    selected.gameObject.SetActive(false);
                    normal.gameObject.SetActive(true);
                }

                /// <summary>
                /// Greys only the normal sprite, so the grey state is visible while the tab is not
                /// selected.
                /// </summary>
                public void NormalSetGray(bool flag)
                {
                    normal.SetGray(flag);
                }

                public void SelectSetGray(bool flag)
                {
                    selected.SetGray(flag);
                }
            }
        }
    }
}
