/*
 * Shows a homeworld garden's display slots: which faeries sit in each slot, which slots are empty
 * and which are still locked by garden level. ShowInfo stores a HomeworldFarmInfo, and RefreshInfo
 * and RefreshList push it into one HomeworldFarmShowItem per child of Farm/Container, where child
 * i is slot i+1. While enabled, the items' panels are re-sorted by height every frame, and a
 * server reply to a slot change triggers a full refresh. The set button is shown only to the
 * owner. It opens a selection panel whose callbacks assign slots locally and, on confirm, send one
 * request per changed slot.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App.Faeries;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Utils;
using Dalnoro.App.Loader;
using Dalnoro.App.Item;

namespace Dalnoro.Module
{
    public class HomeworldFarmShowGroup : IGameHotFixItemInterface
    {

        UILabel _limitCountLabel;

        /// <summary>
        /// One item per container child, in child order; the position in this list is the
        /// zero-based slot, matching the 1-based index used in HomeworldFearyShowInfo.
        /// </summary>
        List<HomeworldFarmShowItem> itemList = new List<HomeworldFarmShowItem>();
        /// <summary>
        /// Panel pairs of every item, re-ordered each frame by SortPanel.
        /// </summary>
        List<UnitUIPanelHandler> sortPanel = new List<UnitUIPanelHandler>();
        HomeworldFarmInfo info;
        GameObject setBtn;
        UITable table;

        public override void Awake()
        {
            table = transform.Find("Farm/Table").GetComponent<UITable>();
            _limitCountLabel = transform.Find("Farm/Table/LimitLabel").GetComponent<UILabel>();
            Transform container = transform.Find("Farm/Container");
            itemList.Clear();
            for (int i = 0; i < container.childCount; i++)
            {
                HomeworldFarmShowItem item = container.GetChild(i).GetOrAddHotfixItemComponent<HomeworldFarmShowItem>();
                sortPanel.Add(item.unitUIPanelHandler);
                item.index = i + 1;
                itemList.Add(item);
            }
            setBtn = transform.Find("Farm/Table/SetButton").gameObject;
        }
        /// <summary>
        /// Sorts the panels by ascending world y of the model panel, then gives each pair
        /// consecutive order values, with the UI panel one above its own model panel. Example:
        /// model y values 2, -1 and 0 sort to -1, 0, 2, so those pairs get (model 1, UI 2), (3, 4)
        /// and (5, 6); pairs higher on screen get higher values.
        /// </summary>
        public static void SortPanel(List<UnitUIPanelHandler> panels)
        {
            panels.Sort(SortY);
            for (int i = 0; i < panels.Count; i++)
            {
                UIUtil.UpdatePanelOrder(panels[i].uipanel, i * 2 + 2);
                UIUtil.UpdatePanelOrder(panels[i].modelPanel, i * 2 + 1);
            }
        }
        /// <summary>
        /// Comparer for List.Sort. It is negative when x is lower on screen; equal heights return
        /// 0, so their relative order is not fixed.
        /// </summary>
        private static int SortY(UnitUIPanelHandler x, UnitUIPanelHandler y)
        {
            if (x.modelPanel.transform.position.y < y.modelPanel.transform.position.y)
                return -1;
            else if (x.modelPanel.transform.position.y > y.modelPanel.transform.position.y)
                return 1;
            return 0;
        }

        public void ShowInfo(HomeworldFarmInfo info)
        {
            this.info = info;
            RefreshInfo();
        }

        /// <summary>
        /// Call only after ShowInfo has set info. The owner check decides the set button's
        /// visibility, and the table is repositioned after it because UITable lays out only active
        /// children.
        /// </summary>
        public void RefreshInfo()
        {
            var levelDef = HomeworldFarmDefined.GetInstance().GetGardenDefine(info.level);
            setBtn.gameObject.SetActive(info.roleId == UserManager.roleId);
            table.Reposition();

            // A slot counts as filled when it has a template id or an owned-faery uid; entries
            // with both zero are not counted. Example: entries with (id, uid) of (5,0), (0,0) and
            // (0,9) give 2, shown as "2/showPlace".
            int showCount = 0;
            if(info.showFaeies != null)
            {
                for (int i = 0; i < info.showFaeies.Count; i++)
                {
                    if(info.showFaeies[i].id != 0 || info.showFaeies[i].uid != 0)
                    {
                        showCount++;
                    }
                }
            }

            // The label is left unchanged when the level has no definition.
            if(levelDef != null)
                _limitCountLabel.text = string.Format("{0}/{1}",showCount, levelDef.showPlace);

            RefreshList();
        }

        /// <summary>
        /// Slots below showPlace are filled from showFaeies by their 1-based index, or shown as
        /// addable; the rest are locked.
        /// </summary>
        public void RefreshList()
        {
            var levelDef = HomeworldFarmDefined.GetInstance().GetGardenDefine(info.level);
            if (levelDef == null && info.level > 0)
            {
                levelDef = HomeworldFarmDefined.GetInstance().GetMaxDef();
                Debug.LogError("配置表 花园等级" + info.level.ToString() + "没有找到");
                return;
            }
            for (int i = 0; i < itemList.Count; i++)
            {
                
                // Example: showPlace 3 makes items 0..2 open slots 1..3, and item 3 onward locked.
                if(i < levelDef.showPlace)
                {
                    // The lookup is by slot number, not list position, so showFaeies may be in any
                    // order or have gaps.
                    var tempInfo = info.showFaeies.Find(p => p.index == (i + 1));
                    if(tempInfo != null)
                    {
                        //显示信息
                        itemList[i].Init(tempInfo, info.roleId == UserManager.roleId);
                    }
                    else
                    {
                        //显示添加
                        itemList[i].ShowAdd(info.roleId == UserManager.roleId);
                    }
                }
                else
                {
                    //找到下一个等级
                    uint minLevel = 0;
                    // The unlock level is the level of the first gardenDefines entry, in that
                    // collection's order, whose showPlace exceeds i and so includes this slot.
                    // Example: with entries (level 1, 2 places), (2, 3) and (3, 4), item i=3 skips
                    // the first two and gets level 3. If no entry qualifies, 0 is shown.
                    foreach (var item in HomeworldFarmDefined.GetInstance().gardenDefines)
                    {
                        if (item.showPlace > i)
                        {
                            minLevel = item.level;
                            break;
                        }
                    }
                    itemList[i].ShowLock(minLevel,info.roleId == UserManager.roleId);
                }
            }
        }

        public override void Start()
        {
        }
        public override void OnDestory()
        {
        }
        /// <summary>
        /// Unsubscribes exactly what OnEnable added, so repeated enable and disable does not stack
        /// handlers or keep sorting while hidden.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(setBtn).onClick -= OnClickSetFlaresShow;
            HomeworldFarmManager.OnReqFearyShowBack -= OnReqFearyShowBack;
            Tick.RemoveFrameInvoke(Update);
        }
        public override void OnEnable()
        {
            UIEventListener.Get(setBtn).onClick += OnClickSetFlaresShow;
            HomeworldFarmManager.OnReqFearyShowBack += OnReqFearyShowBack;
            // The per-frame sort keeps draw order matching the current model positions.
            Tick.AddFrameInvoke(Update);
        }
        void Update()
        {
            SortPanel(sortPanel);
        }
        /// <summary>
        /// Rebuilds the view from the stored info; the reply arguments are not used.
        /// </summary>
        void OnReqFearyShowBack(uint arg1, uint arg2)
        {
            RefreshInfo();
        }

        private void OnClickSetFlaresShow(GameObject go)
        {
            // Only the garden owner may edit. Each owned faery becomes a selectable entry, and
            // faeries already shown carry their slot number as selectIndex; any positive
            // selectIndex means selected.
            if(info.roleId == UserManager.roleId)
            {
                ShowFlareSelectPanelOpenParm openParm = new ShowFlareSelectPanelOpenParm();
                foreach (var item in FaeriesManager.list)
                {
                    ShowFlareSelectInfo selectInfo = new ShowFlareSelectInfo();
                    selectInfo.uid = item.uid;
                    var showInfo = info.showFaeies.Find(p => p.uid == item.uid);
                    if (showInfo != null)
                    {
                        selectInfo.selectIndex = (int)showInfo.index;
                    }
                    selectInfo.info = item;
                    openParm.selectSource.Add(selectInfo);
                }
                // The slot capacity of the current level caps the number of selections.
                var levelDef = HomeworldFarmDefined.GetInstance().GetGardenDefine(info.level);//最大仙灵数量
                openParm.AllCount = (int)levelDef.showPlace;
                openParm.OnClickItem = (ShowFlareSelectInfo selectInfo) =>
                {
                    // Clicking a selected entry deselects it, which frees its slot number.
                    if(selectInfo.selectIndex > 0)
                    {
                        selectInfo.selectIndex = -1;
                        return;
                    }
                    int selectCount = 0;
                    foreach (var item in openParm.selectSource)
                    {
                        if(item.selectIndex > 0)
                        {
                            selectCount++;
                        }
                    }
                    // When every slot is taken, the click is refused with a tip.
                    if(selectCount == openParm.AllCount)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("仙灵数量选择过多"), 1f);
                        return;
                    }
                    // Assigns the lowest slot number that no entry holds. Example: with showPlace
                    // 3 and slots 1 and 3 taken, the entry gets 2.
                    for (int i = 0; i < levelDef.showPlace; i++)
                    {
                        if (openParm.selectSource.Find(p => p.selectIndex == i + 1) == null)
                        {
                            selectInfo.selectIndex = i + 1;
                            return;
                        }
                    }
                };
                // Confirm re-checks the count, then compares each slot against showFaeies and
                // sends a request only where the uid changes; a slot that lost its faery is sent
                // uid 0. Requests go out per slot, and the panel is hidden without waiting for
                // replies.
                openParm.OnClickConfirm = () =>
                {
                    int selectCount = 0;
                    foreach (var item in openParm.selectSource)
                    {
                        if (item.selectIndex > 0)
                        {
                            selectCount++;
                        }
                    }
                    if(selectCount > openParm.AllCount)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("仙灵数量选择过多"), 1f);
                        return;
                    }
                    for (int i = 0; i < levelDef.showPlace; i++)
                    {
                        var selcetInfo = openParm.selectSource.Find(p => p.selectIndex == i + 1);
                        var lastInfo = info.showFaeies.Find(p => p.index == i + 1);
                        if(selcetInfo != null)
                        {
                            // Covers both a newly filled slot and a different faery replacing the
                            // old one.
                            if(lastInfo == null || lastInfo.uid != selcetInfo.info.uid)
                            {
                                //要修改
                                HomeworldFarmManager.ReqSetFearyShow((uint)(i + 1), selcetInfo.info.uid);
                            }
                        }
                        else
                        {
                            if (lastInfo != null)
                            {
                                //要修改
                                HomeworldFarmManager.ReqSetFearyShow((uint)(i + 1),0);
                            }
                        }
                    }
                    UIManager.HideModule(HotfixUIModuleName.ShowFlareSelectPanel, true);
                };
                UIManager.ShowModule(HotfixUIModuleName.ShowFlareSelectPanel, openParm);
            }
        }
    }
}
