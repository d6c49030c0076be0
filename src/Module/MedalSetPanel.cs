/*
 * Shows the player's medal collection and worn medals in two recycled scroll lists. Awake wires
 * both lists to their item prefabs and caches the two labels. Init then fills the upper selection
 * list with every medal definition, ordered worn, owned, then locked, and fills the lower list
 * with one empty entry per worn-medal slot. A tap on a selection cell puts that medal on, takes it
 * off or opens its item info, and a tap on a slot takes off the medal in it. Medal updates from
 * HotfixUserManager redraw the existing cells of both lists but do not rebuild the ordering or the
 * counts.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class MedalSetPanel : IGameHotFixPanelInterface
    {
        private PrefabMount _mount;
        private GameObject MedalSetSelectItem;
        private GameObject MedalSetItem;
        private HotfixCurrencyLoopScrollView _selectSv;
        private HotfixCurrencyLoopScrollView _sv;
        private UILabel _heroLabel;
        private UILabel _taskLabel;

        public override void Awake()
        {
            maskClickClose = false;
            _mount = transform.GetComponent<PrefabMount>();
            MedalSetSelectItem = _mount.GetGameObject("MedalSetSelectItem");
            // Each prefab gets a loop base item, reusing one the prefab already carries, so
            // setting up again never stacks a second component.
            HotfixCurrencyLoopBaseItem baseItem = MedalSetSelectItem.GetComponent<HotfixCurrencyLoopBaseItem>();
            if(baseItem == null)
            {
                baseItem = MedalSetSelectItem.AddComponent<HotfixCurrencyLoopBaseItem>();
            }
            // nameof on the field yields the plain text "MedalSetSelectItem".
            baseItem.hotfixName = nameof(MedalSetSelectItem);
            MedalSetItem = _mount.GetGameObject("MedalSetItem");
            baseItem = MedalSetItem.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (baseItem == null)
            {
                baseItem = MedalSetItem.AddComponent<HotfixCurrencyLoopBaseItem>();
            }
            // Qualified so that nameof refers to the MedalSetItem class rather than the field of
            // the same name; either way the value is "MedalSetItem".
            baseItem.hotfixName = nameof(Dalnoro.Module.MedalSetItem);
            _selectSv = transform.Find("SelectScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _selectSv.isImmediately = true;
            _selectSv.immediatelyNum = 20;
            UIGrid grid = _selectSv.transform.Find("Grid").GetComponent<UIGrid>();
            // Cell size and column count come from the UIGrid under the scroll view when there is
            // one. Otherwise fixed 100 by 100 cells, five per row, are used.
            if (grid != null)
            {
                _selectSv.ConfigScrollView(MedalSetSelectItem, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine);
            }
            else
            {
                _selectSv.ConfigScrollView(MedalSetSelectItem, ArrangeDirection.Vertical, 100, 100, 0, 5);
            }
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _sv.isImmediately = true;
            _sv.immediatelyNum = 12;
            grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            if (grid != null)
            {
                _sv.ConfigScrollView(MedalSetItem, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine);
            }
            else
            {
                // Fallback for the slot list: 100 by 100 cells, three per row.
                _sv.ConfigScrollView(MedalSetItem, ArrangeDirection.Vertical, 100, 100, 0, 3);
            }
            _heroLabel = transform.Find("HeroLabel").GetComponent<UILabel>();
            _taskLabel = transform.Find("TaskLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Both lists are rebuilt on every Init, including a resume. Awake must have run first
            // because it creates the two scroll views.
            RefreshSelectList();
            RefreshList();
        }

        private void RefreshList()
        {
            // The slot entries carry no data. A slot cell is known only by its index, which
            // OnItemEvent turns into a medal id through HotfixUserManager.GetMedal.
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            for(uint i = 0; i < HotProjectDefined.medalNum; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                infos.Add(info);
            }
            _sv.Init(infos);
        }

        private void RefreshSelectList()
        {
            // In each pair, the first counter counts worn or owned medals and the second also
            // counts locked ones, giving the have/total values of the two labels.
            uint totalHero = 0;
            uint totalHeroTotal = 0;
            uint totalTask = 0;
            uint totalTaskTotal = 0;
            List<HotfixCurrencyLoopBaseInfo> wornInfos = new List<HotfixCurrencyLoopBaseInfo>();
            List<HotfixCurrencyLoopBaseInfo> ownedInfos = new List<HotfixCurrencyLoopBaseInfo>();
            List<HotfixCurrencyLoopBaseInfo> lockedInfos = new List<HotfixCurrencyLoopBaseInfo>();
            var Medallist = ItemDefined.GetInstance().GetItemListBySection(ItemSection.Medal);
            for(int i = 0;i < Medallist.Count; i++)
            {
                var def = Medallist[i];
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                // Stored under the key "def", which MedalSetSelectItem.Init reads back to find its
                // definition.
                info.hotfixExtendedDict[nameof(def)] = def;
                bool isTask = false;
                var showDef = CustomizeShowDefined.GetInstance().GetDefinitionByItemId(CustomizeShowType.Medal, def.id);
                // A medal counts toward the task label only when its customize-show entry has a
                // "flag" of exactly "1". A missing entry, a missing flag or any other value counts
                // toward the hero label.
                if (showDef != null && showDef.passHotData.TryGetValue("flag", out var value) &&
                    value == "1")
                {
                    isTask = true;
                }
                // Worn is checked first, so a worn medal that is also in the bag lands only in the
                // worn group.
                if (HotfixUserManager.IsMedal(def.id))
                {
                    wornInfos.Add(info);
                    if (isTask)
                    {
                        totalTask++;
                        totalTaskTotal++;
                    }
                    else
                    {
                        totalHero++;
                        totalHeroTotal++;
                    }
                }
                else if(ItemManager.GetItemCount(def.id) > 0)
                {
                    ownedInfos.Add(info);
                    if (isTask)
                    {
                        totalTask++;
                        totalTaskTotal++;
                    }
                    else
                    {
                        totalHero++;
                        totalHeroTotal++;
                    }
                }
                else if(!def.isShowHide)
                {
                    lockedInfos.Add(info);
                    if (isTask)
                    {
                        totalTaskTotal++;
                    }
                    else
                    {
                        totalHeroTotal++;
                    }
                }
            }
            // Appended in place so the order is worn, then owned, then locked, with each group
            // keeping the definition order.
            wornInfos.AddRange(ownedInfos);
            wornInfos.AddRange(lockedInfos);
            _selectSv.Init(wornInfos);
            _heroLabel.text = string.Format(LangDefined.GetText("英雄勋章: {0}/{1}"), totalHero, totalHeroTotal);
            _taskLabel.text = string.Format(LangDefined.GetText("成就勋章: {0}/{1}"), totalTask, totalTaskTotal);
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Mirrors OnEnable, so none of the three handlers stays attached while the panel is
            // inactive.
            _selectSv.OnItemSelectEvent -= OnItemSelectEvent;
            _sv.OnItemSelectEvent -= OnItemEvent;
            HotfixUserManager.OnMedalUpdate -= OnMedalUpdate;
        }

        public override void OnEnable()
        {
            _selectSv.OnItemSelectEvent += OnItemSelectEvent;
            _sv.OnItemSelectEvent += OnItemEvent;
            HotfixUserManager.OnMedalUpdate += OnMedalUpdate;
        }

        /// <summary>
        /// Handles taps on the slot list. The tapped cell's index is looked up as a worn medal id.
        /// An id of 0 means the slot is empty and nothing is sent; otherwise ReqGetMedal is called
        /// with false, as it is for a worn medal in the selection list.
        /// </summary>
        private void OnItemEvent(GameObject go, bool arg2)
        {
            HotfixCurrencyLoopBaseItem baseItem = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            if(baseItem.panel is MedalSetItem)
            {
                MedalSetItem item = baseItem.panel as MedalSetItem;
                if(item != null)
                {
                    uint id = HotfixUserManager.GetMedal(item.dataIndex);
                    if (id != 0)
                    {
                        HotfixUserManager.ReqGetMedal(id, false);
                    }
                }
            }
        }

        /// <summary>
        /// The medal id argument is ignored and both lists redraw their current cells. The
        /// worn/owned/locked order and the label counts stay as RefreshSelectList last computed
        /// them.
        /// </summary>
        private void OnMedalUpdate(uint obj)
        {
            _selectSv.UpdateAllItem();
            _sv.UpdateAllItem();
        }

        /// <summary>
        /// Handles taps on the selection list. A worn medal is sent with false. An owned one is
        /// sent with true, unless the wall is full, in which case a float tip is shown instead. A
        /// medal the player has none of opens its item info.
        /// </summary>
        private void OnItemSelectEvent(GameObject go, bool flag)
        {
            HotfixCurrencyLoopBaseItem baseItem = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (baseItem.panel is MedalSetSelectItem)
            {
                MedalSetSelectItem item = baseItem.panel as MedalSetSelectItem;
                if (item.def != null)
                {
                    if (HotfixUserManager.IsMedal(item.def.id))
                    {
                        HotfixUserManager.ReqGetMedal(item.def.id, false);
                    }
                    else if (ItemManager.GetItemCount(item.def.id) > 0)
                    {
                        if (HotfixUserManager.isMedalFull)
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("勋章墙已满"));
                        }
                        else
                        {
                            HotfixUserManager.ReqGetMedal(item.def.id, true);
                        }
                    }
                    else
                    {
                        UIManager.ShowModule("BagInformationPanel", new ItemInfo() { itemId = item.def.id });
                    }
                }
            }
        }

        public override void Start()
        {

        }

    }
}
