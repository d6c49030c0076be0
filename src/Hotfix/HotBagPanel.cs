/*
 * Replaces selected methods of BagPanel so that the bag can show a FaeriesBag page, a gem page
 * that also lists gems set on heroes, and a god-weapon page that also lists equipped artifacts and
 * splits inscribed copies. Each replacement reads and writes the panel's private fields by
 * reflection, then either does the whole job itself or calls the matching __Hotfix_ field to run
 * the panel's own version with the same arguments. OnEnable stores the panel in a static field and
 * subscribes static click and gemstone handlers, and OnDisable clears it and unsubscribes them.
 * The handlers check that field, so they act only while an enabled panel is stored. The player's
 * show-used choices live in HotfixPlayerPrefsUtil and decide whether hero gems and hero artifacts
 * are merged into the lists.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using Dalnoro.Defined;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.Utils;
using Dalnoro.Mount;
using Dalnoro.Module;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// All members are static and act on whichever BagPanel instance is passed in, or on the one
    /// stored in _panel for event handlers that get no panel argument.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(BagPanel))]
    class HotBagPanel
    {
        /// <summary>
        /// Set in OnEnable and cleared at the start of OnDisable; the static gemstone and button
        /// handlers use it to find the panel and do nothing while it is null or inactive.
        /// </summary>
        static BagPanel _panel;

        /// <summary>
        /// Each field below is invoked with the same arguments as the replaced method of the same
        /// name, which lets a replacement fall back to or extend the panel's own behavior.
        /// </summary>
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_RefreshItem;
        static wxb.Hotfix __Hotfix_OnTabSelect;
        static wxb.Hotfix __Hotfix_TabSelect;
        static wxb.Hotfix __Hotfix_OnClickSwitchBtn;
        static wxb.Hotfix __Hotfix_EquipListFilter;
        static wxb.Hotfix __Hotfix_OnQualitySelect;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_OnShowItemInfo;
        static wxb.Hotfix __Hotfix_RemoveEquip;
        static wxb.Hotfix __Hotfix_AddEquip;

        [ReplaceFunction]
        static void Awake(BagPanel panel)
        {
            // The panel's own Awake runs first, so its private fields and children exist before
            // the extra setup below reads them.
            __Hotfix_Awake.Invoke(panel);

            var prefabMount = panel.GetComponent<PrefabMount>();

            // The FaeriesBag page is added at runtime as a HotfixItem on an existing child, and
            // GetFaeriesBag later finds it again through this same path.
            var faeriesBag = panel.transform.Find("Center/FaeriesBag").AddComponent<HotfixItem>();
            faeriesBag.InitWithHotfixName(typeof(FaeriesBag).Name);
            (faeriesBag.panel as FaeriesBag).FaeriesBagItem = prefabMount.GetGameObject("FaeriesBagItem");

            // Exceptions in this block are discarded, so a missing tab target or TweenScale does
            // not undo the FaeriesBag setup above.
            try
            {
                HotfixAddRedPoint(panel);

                // Both the tween's start value and the current scale are set to 0.01, so the
                // Center node starts almost invisible and grows from there instead of flashing at
                // full size first.
                var tmpScale = panel.transform.Find("Center").GetComponent<TweenScale>();
                tmpScale.from = new Vector3(0.01f, 0.01f, 0.01f);
                tmpScale.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Looks the page up by path each time instead of caching it; it relies on Awake having
        /// added the HotfixItem, otherwise GetComponent returns null and the property access
        /// throws.
        /// </summary>
        static FaeriesBag GetFaeriesBag(BagPanel panel)
        {
            return panel.transform.Find("Center/FaeriesBag").GetComponent<HotfixItem>().panel as FaeriesBag;
        }

        /// <summary>
        /// Attaches a round notification tip of the GemstoneBag notify type to the "Notify" child
        /// of the tab at index 7 of the panel's tab bar.
        /// </summary>
        static void HotfixAddRedPoint(BagPanel panel)
        {
            NotifyInfo data = new NotifyInfo();
            var type = (int)(HotfixNotifyType.GemstoneBag);
            var tab = panel.GetPrivateField("_tab") as TabBar;
            data.attachObject = tab.GetTabTarget(7).transform.Find("Notify").gameObject;
            if (data.attachObject != null)
            {
                data.type = type;
                // The widget key combines the numeric notify type with "BagPanel", so each notify
                // type gets its own tip instance for this panel.
                UIManager.ShowWidget("NotifyRoundTip", type + "BagPanel", data);
            }
        }

        /// <summary>
        /// Called with an item id and its new count; it inserts, refreshes or removes that item's
        /// cell in place instead of rebuilding the whole scroll view.
        /// </summary>
        [ReplaceFunction]
        static void RefreshItem(BagPanel panel, uint id, long count)
        {
            var _bagScrollView = panel.GetPrivateField("_bagScrollView") as BagScrollView;
            // Items whose panelFlag differs from the current tab are ignored below, so an item
            // changing type does not show up on the wrong tab.
            BagPanelFlag _currentFlag =  (BagPanelFlag)panel.GetPrivateField("_currentFlag");
            bool isShow = false;

            // 更新或添加道具
            ItemInfo info = ItemManager.GetItemInfo(id);
            if (info != null)
            {
                // 如果道具类型变了就直接不管了(重铸之后替换背包里道具)
                if (info.definition.panelFlag == _currentFlag)
                {
                    // HotCode: 需要更改道具品质的添加过滤 根据选中的品质的过滤
                    var _tabQuality = panel.GetPrivateField("_tabQuality") as TabBar;
                    if (_currentFlag == BagPanelFlag.HeroGem)
                    {
                        // On the gem tab, quality index 0 shows all qualities; with any other
                        // index an item of a different quality is not added at all.
                        if (_tabQuality.SelectIndex !=  0 && info.definition.quality != _tabQuality.SelectIndex)
                        {
                            return;
                        }
                    }

                    // HotCode: 做了一个bug修复 熔炼好像会出现sv没有的数量和需要替换添加的时候已经有了
                    if (_bagScrollView.datasList != null && _bagScrollView.datasList.Find(p => p.DataId() == id) == null)
                    {
                        // 找出插入的数据坐标
                        int startIndex = -1;
                        // The loop does not break, so startIndex ends at the last position whose
                        // entry sorts after the new item, or stays -1 when none does; with
                        // positive comparisons at indices 2 and 4, startIndex becomes 4.
                        for (var i = 0; i < _bagScrollView.datasList.Count; i++)
                        {
                            if (EquipSortUtil.ItemIdSortUp(_bagScrollView.datasList[i] as ItemInfo, info) > 0)
                            {
                                startIndex = i;
                            }
                        }

                        // isShow marks that a new entry was added, which is the only case where
                        // the empty-slot repair further down runs.
                        isShow = true;
                        _bagScrollView.AddIntoNoInit(info, startIndex);

                        // Fills a visible slot that may still be empty after the insert without a
                        // full Init.
                        HotfixRefreshSvItemAdd(_bagScrollView);
                    }
                    else
                    {
                        // The item is already listed, so only its cell is redrawn to show the new
                        // count or state.
                        var item = _bagScrollView.GetItem(info);
                        if (item != null)
                        {
                            item.CallPublicMethod(typeof(BagItem), "RefreshUI");
                        }
                    }
                }
            }
            else
            {
                // A null info means the item no longer exists in ItemManager, so any cell still
                // holding that id is removed from the list.
                info = _bagScrollView.datasList.Find(p => p.DataId() == id) as ItemInfo;
                if (info != null)
                {
                    _bagScrollView.RemoveIntoNoInit(info);
                }
            }

            // Walks the cell grid looking for the first unbound slot (dataIndex -1) that sits
            // right after the next-to-last data entry, and binds it to the last entry.
            if (isShow && _bagScrollView.datasList != null)
            {
                // dataIndex tracks the index of the last bound cell seen; for example with 10
                // entries and the previous cell at index 8, 8 equals 10 - 2, so the empty slot
                // gets index 9.
                var dataIndex = 1;
                for (var i = 0; i < _bagScrollView.itemsList.Count; i++)
                {
                    for (var j = 0; j < _bagScrollView.itemsList[i].Count; j++)
                    {
                        var item = _bagScrollView.itemsList[i][j];
                        if (item.dataIndex == -1)
                        {
                            if (dataIndex != _bagScrollView.datasList.Count - 2)
                            {
                                // This break leaves only the inner row loop, so later rows are
                                // still scanned.
                                break;
                            }

                            item.dataIndex = (dataIndex + 1);
                            _bagScrollView.UpdateAllItemInfo();
                            break;
                        }
                        else
                        {
                            dataIndex = item.dataIndex;
                        }
                    }
                }
            }

            // Lets the panel update its empty-bag hint after the list has changed.
            panel.CallPrivateMethod("NoItemTip");
        }

        /// <summary>
        /// Binds the first empty cell of the last visible group to the last data entry when the
        /// entry just added landed right after the last bound cell.
        /// </summary>
        static void HotfixRefreshSvItemAdd(BagScrollView _bagScrollView)
        {
            try
            {
                List<ILoopItemInfo> infoList = _bagScrollView.datasList;
                List<BagItem> curList = _bagScrollView.GetPrivateField("_lastGroupItems") as List<BagItem>;
                var dataIndex = 0;

                if (curList != null)
                {
                    for (var i = 0; i < curList.Count; i++)
                    {
                        var item = curList[i];
                        // A cell pointing past the end of the data means the group is out of step
                        // with the list, so nothing is bound.
                        if (item.dataIndex >= infoList.Count)
                        {
                            break;
                        }

                        if (item.dataIndex == -1)
                        {
                            dataIndex += 1;

                            // Only the very last data entry is bound here; with 10 entries and the
                            // previous cell at index 8, dataIndex becomes 9, which equals 10 - 1,
                            // so cell and infoList[9] are joined.
                            if (dataIndex != infoList.Count - 1)
                            {
                                break;
                            }

                            var info = infoList[dataIndex];
                            item.gameObject.SetActive(true);
                            item.Init(info);
                            item.RefreshUI();
                            break;
                        }
                        else
                        {
                            dataIndex = item.dataIndex;
                        }
                    }
                }
            }
            catch
            {
                // Any failure in the partial update falls back to a full Init with the current
                // data list.
                List<ILoopItemInfo> infoList = _bagScrollView.datasList;
                _bagScrollView.Init(infoList);
            }
        }

        [ReplaceFunction]
        static void OnTabSelect(BagPanel panel, int index)
        {
            // Tab index 8 is handled entirely here without the panel's own handler: the index is
            // stored as the current flag, the quality bar, synthesis button and scroll view are
            // hidden, and the FaeriesBag page is shown and initialized in their place.
            if (index == 8)
            {
                panel.SetPrivateField("_currentFlag", (BagPanelFlag)index);
                (panel.GetPrivateField("_tabQuality") as TabBar).gameObject.SetActive(false);
                (panel.GetPrivateField("_equipmentSynthesisBtn") as GameObject).SetActive(false);
                (panel.GetPrivateField("_bagScrollView") as BagScrollView).gameObject.SetActive(false);
                (panel.GetPrivateField("_titleLabel") as UILabel).text = LangDefined.GetText("仙灵");

                var faeriesBag = GetFaeriesBag(panel);
                faeriesBag.gameObject.SetActive(true);
                faeriesBag.Init();

                // The gem replace and used-filter buttons belong to other tabs, so they are hidden
                // while this page is open.
                var gemReplaceButton = panel.transform.Find($"Center/GemReplaceBtn");
                if (gemReplaceButton != null) gemReplaceButton.gameObject.SetActive(false);

                var usedButton = panel.transform.Find($"Center/UsedButton");
                if (usedButton != null) usedButton.gameObject.SetActive(false);
            }
            else
            {
                (panel.GetPrivateField("_bagScrollView") as BagScrollView).gameObject.SetActive(true);
                // The scroll view is re-enabled before the panel's own handler runs, because the
                // FaeriesBag branch may have hidden it.
                __Hotfix_OnTabSelect.Invoke(panel, index);

                GetFaeriesBag(panel).gameObject.SetActive(false);

                // 宝石页面显示重铸入口
                if (index == (int)BagPanelFlag.HeroGem)
                {
                    var gemReplaceButton = panel.transform.Find($"Center/GemReplaceBtn");
                    if (gemReplaceButton != null)
                    {
                        // The replace button only appears while the GemReplace activity with
                        // subtype "main" can be found; otherwise it stays hidden on the gem tab
                        // too.
                        if (ActivityManager.GetActivityInfoByteTypeAndSubType((HotfixActivityType.GemReplace), "main", true) != null)
                            gemReplaceButton.gameObject.SetActive(true);
                        else
                            gemReplaceButton.gameObject.SetActive(false);
                    }
                }
                else
                {
                    var gemReplaceButton = panel.transform.Find($"Center/GemReplaceBtn");
                    if (gemReplaceButton != null) gemReplaceButton.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Builds the list for the selected tab: the gem tab is built entirely here, the other tabs
        /// use the panel's own TabSelect after the used-filter button has been set up.
        /// </summary>
        [ReplaceFunction]
        static void TabSelect(BagPanel panel, int index)
        {
            var usedButton = panel.transform.Find($"Center/UsedButton");

            // HotCode：宝石页签切换时，将灰色英雄装备上的宝石合入背包
            if (index == (int)BagPanelFlag.HeroGem)
            {

                if (usedButton != null)
                {
                    usedButton.gameObject.SetActive(true);
                    // The toggle mirrors the stored choice of whether gems set on heroes are
                    // listed too.
                    usedButton.GetComponent<ToggleButton>().selected = HotfixPlayerPrefsUtil.isBagShowGemUsed;
                }

                (panel.GetPrivateField("_switchToggle") as ToggleButton).selected = false;
                var _tabQuality = panel.GetPrivateField("_tabQuality") as TabBar;
                (panel.GetPrivateField("_titleLabel") as UILabel).text = LangDefined.GetText("宝石");
                _tabQuality.gameObject.SetActive(false);
                (panel.GetPrivateField("_equipmentSynthesisBtn") as GameObject).SetActive(false);
                panel.SetPrivateField("_currentFlag", (BagPanelFlag)index);


                // Starts at 1 because quality index 0 is always shown; each valid gem quality from
                // index 1 up adds one.
                int showCount = 1;
                // 初始化标题
                var _switchBtn = panel.GetPrivateField("_switchBtn") as GameObject;

                // 初始化
                for (int i = 1; i < _tabQuality.items.Count; i++)
                {
                    if (GemstoneDefined.GetInstance().IsQuality((byte)i))
                    {
                        _tabQuality.items[i].target.SetActive(true);
                        showCount ++;
                    }
                    else
                    {
                        _tabQuality.items[i].target.SetActive(false);
                    }
                }

                var _closeShowBg = panel.GetPrivateField("_closeShowBg") as UIWidget;
                int _closeShowHight = (int)panel.GetPrivateField("_closeShowHight");
                // The dropdown background grows with the number of visible quality entries; with a
                // row height of 40 and two valid qualities, showCount is 3 and the height 120.
                _closeShowBg.height =  _closeShowHight * showCount;

                _switchBtn.SetActive(true);

                // Resets to quality index 0 each time the gem tab opens, so the label and sprite
                // below read the first ShowInfo entry.
                _tabQuality.ChangeIndex(0);
                _tabQuality.gameObject.SetActive(true);

                var _showLabel = panel.GetPrivateField("_showLabel") as UILabel;
                var _uiSprite = panel.GetPrivateField("_uiSprite") as UISprite;
                var _showListInfo = panel.GetPrivateField("_showListInfo") as List<BagPanel.ShowInfo>;
                _showLabel.text = _showListInfo[_tabQuality.SelectIndex].ShowName;
                _uiSprite.spriteName = _showListInfo[_tabQuality.SelectIndex].ShowSpriteName;

                var itemList = ItemManager.GetItemsByPanelFlag((BagPanelFlag)index);
                //HotCode 如果是宝石页需要额外添加头上的宝石
                AddHeroGem(itemList);

                // Sorting happens after hero gems are appended so that they take their place among
                // the owned gems instead of trailing at the end.
                itemList.Sort(EquipSortUtil.ItemIdSortUp);
                var _datasList = new List<ILoopItemInfo>();
                for (var i = 0; i < itemList.Count; i++)
                {
                    _datasList.Add(itemList[i]);
                }
                (panel.GetPrivateField("_bagScrollView") as BagScrollView).Init(_datasList);

            }
            else
            {
                // Only the god-weapon tab also gets the used-filter button, showing its own stored
                // choice; all other tabs hide it.
                if (index == (int)BagPanelFlag.GodWeapon)
                {
                    if (usedButton != null)
                    {
                        usedButton.gameObject.SetActive(true);
                        usedButton.GetComponent<ToggleButton>().selected = HotfixPlayerPrefsUtil.isBagShowGodWeaponUsed;
                    }
                }
                else
                {
                    if (usedButton != null) usedButton.gameObject.SetActive(false);
                }
                __Hotfix_TabSelect.Invoke(panel, index);
            }

            (panel.GetPrivateField("_tabGrid") as UIGrid).Reposition();
        }

        /// <summary>
        /// Appends one ItemInfo with count 1 for each nonzero gem id found in each hero's "Gem"
        /// entry, tagging it with the hero's uid; the passed list is changed in place and nothing
        /// is added while the stored show-used choice is off.
        /// </summary>
        static void AddHeroGem(List<ItemInfo> infoList)
        {
            //HotCode 如果是宝石页需要额外添加头上的宝石 并且显示按钮开启
            if (HotfixPlayerPrefsUtil.isBagShowGemUsed)
            {
                var heroList = HeroManager.GetList();
                for (int i = 0; i < heroList.Count; i++)
                {
                    var tempInfo = heroList[i];
                    // The gem data is only present when a hero's emptyHotObject is a dictionary
                    // with a "Gem" key holding a list of EquipGemstonePartInfo.
                    if ((Dictionary<string, object>)tempInfo.emptyHotObject != null && ((Dictionary<string, object>)tempInfo.emptyHotObject).TryGetValue("Gem", out var gemListObject))
                    {
                        var gemList = gemListObject as List<EquipGemstonePartInfo>;

                        for (var j = 0; j < gemList.Count; j++)
                        {
                            var tmpPart = gemList[j];
                            for (var k = 0; k < tmpPart.list.Count; k++)
                            {
                                var tmpGem = tmpPart.list[k];
                                if (tmpGem.id != 0)
                                {
                                    var itemInfo = new ItemInfo();
                                    itemInfo.itemId = tmpGem.id;
                                    itemInfo.count = 1;
                                    itemInfo.useUid = tempInfo.uid;
                                    infoList.Add(itemInfo);
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// On the gem tab the switch toggles between owned gems and a per-group gem catalogue; on
        /// other tabs the panel's own handler runs first.
        /// </summary>
        [ReplaceFunction]
        static void OnClickSwitchBtn(BagPanel panel, GameObject go)
        {

            var _currentFlag = (BagPanelFlag)panel.GetPrivateField("_currentFlag");

            if (_currentFlag == BagPanelFlag.HeroGem)
            {
                var _switchToggle = panel.GetPrivateField("_switchToggle") as ToggleButton;
                _switchToggle.Toggle();
                RefreshGemList(panel, _currentFlag, _switchToggle);
            }
            else
            {
                __Hotfix_OnClickSwitchBtn.Invoke(panel, go);
                Transform usedButton = panel.transform.Find($"Center/UsedButton");
                if (usedButton != null && _currentFlag == BagPanelFlag.GodWeapon)
                {
                    var _switchToggle = panel.GetPrivateField("_switchToggle") as ToggleButton;
                    // On the god-weapon tab the used-filter button is only visible while the
                    // switch is off, because that filter applies only to the owned-artifact view.
                    usedButton.gameObject.SetActive(!_switchToggle.selected);
                }
            }
        }

        /// <summary>
        /// Fills _equipList and _showInBagEqpList for the given flag; the god-weapon view with the
        /// switch off is built here, everything else comes from the panel's own filter.
        /// </summary>
        [ReplaceFunction]
        static void EquipListFilter(BagPanel panel, BagPanelFlag showFlag)
        {
            var swithToggle = panel.GetPrivateField("_switchToggle") as ToggleButton;

            // HotCode:英雄神器页面不会出现在丢弃window 
            if (showFlag == BagPanelFlag.GodWeapon && !swithToggle.selected)
            {
                var showInBagEqpList = panel.GetPrivateField("_showInBagEqpList") as List<ILoopItemInfo>;
                var _equipList = panel.GetPrivateField("_equipList") as List<EquipInfo>;

                // Both lists are panel fields shared with other methods, so they are cleared and
                // refilled in place instead of replaced.
                _equipList.Clear();
                showInBagEqpList.Clear();
                for (var i = 0; i < EquipManager.list.Count; i++)
                {
                    if (EquipManager.list[i].definition.panelFlag == showFlag)
                    {
                        _equipList.Add(EquipManager.list[i]);
                    }
                }

                AddHeroArtifact(_equipList);

                var _tabQuality = panel.GetPrivateField("_tabQuality") as TabBar;

                // HotCode: 按照品质排序
                _equipList.Sort(EquipSortUtil.SortQualityIdSortDown);

                // HotCode: 根据神兵位置的不同功能直接塞入不同的神兵显示
                List<EquipInfo> tmpEquipList = new List<EquipInfo>();
                tmpEquipList.AddRange(_equipList);
                _equipList.Clear();

                List<EquipInfo> exList = new List<EquipInfo>();
                // Equipment with inscriptions is split so that each inscribed piece gets its own
                // single-count entry in exList; the rest stay in _equipList.
                for (int i = 0; i < tmpEquipList.Count; i++)
                {
                    var equipInfo = tmpEquipList[i];
                    var groupInfo = equipInfo.GetEquipInscriptionGroupInfo();

                    // 拥有洗练属性需要额外判断
                    if (groupInfo != null && groupInfo.dict.Count > 0)
                    {
                        AddInscriptionArtifact(_equipList, exList, equipInfo, groupInfo);
                    }
                    else
                    {
                        _equipList.Add(equipInfo);
                    }
                }

                // Inscribed single copies are moved to the front of the list, ahead of all plain
                // entries.
                if(exList.Count > 0)
                    _equipList.InsertRange(0, exList);

                // HotCode: 需要更改道具品质的添加过滤 根据选中的品质的过滤
                if (_tabQuality.SelectIndex != 0)
                {
                    for (var i = 0; i < _equipList.Count; i++)
                    {
                        // HotCode: 需要更改道具品质的添加过滤 根据选中的品质的过滤
                        if (_equipList[i].quality == _tabQuality.SelectIndex)
                        {
                            showInBagEqpList.Add(_equipList[i]);
                        }

                    }
                }
                else
                {
                    for (var i = 0; i < _equipList.Count; i++)
                    {
                        showInBagEqpList.Add(_equipList[i]);
                    }
                }
                   
            }
            else
            {

                __Hotfix_EquipListFilter.Invoke(panel, showFlag);

                // HotCode:相当于更换了神兵显示的方式
                var _equipList = panel.GetPrivateField("_equipList") as List<EquipInfo>;
                // With the switch on, every listed artifact gets an "ArtifactBook" mark in its
                // passHotData after the panel's own filter has filled the list.
                if (showFlag == BagPanelFlag.GodWeapon && swithToggle.selected)
                {
                    for (int i = 0; i < _equipList.Count; i++)
                    {
                        _equipList[i].passHotData["ArtifactBook"] = "1";
                    }
                }
            }
        }

        /// <summary>
        /// Splits one stack: up to equipInfo.count copies with count 1 and one inscription each go
        /// to exList, and any remainder beyond the number of inscription groups goes to equipList
        /// as one copy.
        /// </summary>
        static void AddInscriptionArtifact(List<EquipInfo> equipList ,List<EquipInfo> exList, EquipInfo equipInfo, EquipInscriptionGroupInfo groupInfo)
        {
            // index stops the loop once one copy per owned piece has been made; with count 2 and
            // three inscriptions, only two copies are made.
            long index = 0;
            foreach (var item in groupInfo.GetListAndSort())
            {
                if (index >= equipInfo.count)
                    break;

                var newEquip = EquipInfo.CopyValueOnly(equipInfo);
                newEquip.count = 1;
                newEquip.SetEquipInscriptionInfo(item);

                exList.Add(newEquip);
                index ++;
            }  
            
            // With count 5 and three inscription groups, three single copies go to exList and one
            // copy with count 2 goes to equipList; with count 2 nothing is added here.
            if (equipInfo.count > groupInfo.dict.Count)
            {
                var newEquip = EquipInfo.CopyValueOnly(equipInfo);
                newEquip.count = equipInfo.count - groupInfo.dict.Count; 
                equipList.Add(newEquip);
            }
        }

        /// <summary>
        /// Adds one EquipInfo with count 1 for each hero's first equipped item whose definition
        /// part is 6, tagged with the hero's uid, only while the stored show-used choice for god
        /// weapons is on.
        /// </summary>
        static void AddHeroArtifact(List<EquipInfo> _equipList)
        {
            if (HotfixPlayerPrefsUtil.isBagShowGodWeaponUsed)
            {
                List<HeroInfo> heroList = HeroManager.GetList();
                for (int i = 0; i < heroList.Count; i++)
                {
                    var tempInfo = heroList[i];
                    if (tempInfo.equipTotalList != null)
                    {
                        var tmpEquip = tempInfo.equipTotalList.Find(p => p.definition.part == 6);
                        if (tmpEquip != null && tmpEquip is EquipInfo)
                        {
                            EquipInfo itemInfo = new EquipInfo();
                            itemInfo.equipId = tmpEquip.equipId;
                            itemInfo.count = 1;
                            itemInfo.useUid = tempInfo.uid;

                            // 洗练石属性需要额外复制，否则复制洗练石会额外出现一个
                            var inscriptionInfo = tmpEquip.GetEquipInscriptionInfo();
                            if (inscriptionInfo != null)
                            {
                                itemInfo.SetEquipInscriptionInfo(inscriptionInfo);
                            }

                            _equipList.Add(itemInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the gem tab's scroll view: with the switch on from item definitions, otherwise
        /// from owned gems plus hero gems; both paths apply the current quality filter.
        /// </summary>
        static void RefreshGemList(BagPanel panel,BagPanelFlag _currentFlag, ToggleButton _switchToggle)
        {
            var _tabQuality = panel.GetPrivateField("_tabQuality") as TabBar;
            if (_switchToggle.selected)
            {
                var itemList = ItemDefined.GetInstance().GetItemListBySection(ItemSection.Material);

                // HotCode:这边的材料有所不同 生成宝石的匹配列表 每个宝石组只取第一个
                var tmpItemList = new List<ItemDefinition>();
                // Used only as a set of gemstone groups already seen; the first material of each
                // group in the definition order is kept and the rest are skipped.
                var analysisIndex = new Dictionary<uint, uint>();
                for (var i = 0; i < itemList.Count; i++)
                {
                    var tmpItem = itemList[i];
                    var tmpGemDef = GemstoneDefined.GetInstance().GetGemstoneGroupDefinition(tmpItem.id);
                    if (!analysisIndex.ContainsKey(tmpGemDef.group))
                    {
                        analysisIndex[tmpGemDef.group] = 1;
                        tmpItemList.Add(tmpItem);
                    }
                }

                // HotCode: 需要更改道具品质的添加过滤 根据选中的品质的过滤
                if (_tabQuality.SelectIndex != 0)
                {
                    tmpItemList = tmpItemList.FindAll(p => p.quality == _tabQuality.SelectIndex);
                }

                // ItemDefSort puts higher qualities first and, within one quality, higher ids
                // first.
                tmpItemList.Sort(ItemDefSort);

                // HotCode：根据改动的信息来创建伪造的道具信息
                var _datasList = new List<ILoopItemInfo>();
                for (var i = 0; i < tmpItemList.Count; i++)
                {

                    // These are placeholder items built from definitions rather than owned items,
                    // so count and uid are left at their defaults.
                    var qItem = new ItemInfo();
                    qItem.itemId = tmpItemList[i].id;

                    // HotCode：添加宝石等级判断用于判定是否可以转换合成
                    qItem.passHotData["gemLvMax"] = "1";

                    // The "gem" flag in a new dictionary marks the entry as one of these
                    // placeholder gems.
                    qItem.emptyHotObject = new Dictionary<string, object>();
                    ((Dictionary<string, object>)qItem.emptyHotObject)["gem"] = true;

                    _datasList.Add(qItem);
                }

                (panel.GetPrivateField("_bagScrollView") as BagScrollView).Init(_datasList);

            }
            else
            {
                var itemList = ItemManager.GetItemsByPanelFlag(_currentFlag);
                // Hero gems are added before the quality filter, so they are filtered by the same
                // rule as owned gems.
                AddHeroGem(itemList);

                // HotCode: 需要更改道具品质的添加过滤 根据选中的品质的过滤
                if (_tabQuality.SelectIndex != 0)
                {
                    itemList = itemList.FindAll(p => p.definition.quality == _tabQuality.SelectIndex);
                }
                itemList.Sort(EquipSortUtil.ItemIdSortUp);
                var _datasList = new List<ILoopItemInfo>();
                for (var i = 0; i < itemList.Count; i++)
                {
                    _datasList.Add(itemList[i]);
                }
                (panel.GetPrivateField("_bagScrollView") as BagScrollView).Init(_datasList);
            }
        }

        /// <summary>
        /// On the gem tab, choosing a quality closes the dropdown, updates its label and sprite
        /// from the ShowInfo at that index and rebuilds the list; other tabs use the panel's own
        /// handler.
        /// </summary>
        [ReplaceFunction]
        static void OnQualitySelect(BagPanel panel, int index)
        {
            var _currentFlag = (BagPanelFlag)panel.GetPrivateField("_currentFlag");
            if (_currentFlag == BagPanelFlag.HeroGem)
            {
                var _tabGrid = panel.GetPrivateField("_tabGrid") as UIGrid;
                var _closeShowBtn = panel.GetPrivateField("_closeShowBtn") as GameObject;
                var _showLabel = panel.GetPrivateField("_showLabel") as UILabel;
                var _uiSprite = panel.GetPrivateField("_uiSprite") as UISprite;
                var _showListInfo = panel.GetPrivateField("_showListInfo") as List<BagPanel.ShowInfo>;
                _tabGrid.gameObject.SetActive(false);
                _closeShowBtn.gameObject.SetActive(false);

                _showLabel.text = _showListInfo[index].ShowName;
                _uiSprite.spriteName = _showListInfo[index].ShowSpriteName;

                var _switchToggle = panel.GetPrivateField("_switchToggle") as ToggleButton;
                RefreshGemList(panel, _currentFlag, _switchToggle);
            }
            else
            {
                 __Hotfix_OnQualitySelect.Invoke(panel, index);
            }
        }

        /// <summary>
        /// Comparison for List.Sort that orders by quality descending, then id descending; quality
        /// 3 against 2 returns -1, so the quality 3 definition comes first, and equal quality and
        /// id return 0.
        /// </summary>
        static int ItemDefSort(ItemDefinition x, ItemDefinition y)
        {
            if (x.quality < y.quality)
            {
                return 1;
            }
            else if (x.quality > y.quality)
            {
                return -1;
            }
            else
            {
                if (x.id < y.id)
                {
                    return 1;
                }
                else if (x.id > y.id)
                {
                    return -1;
                }
            }
            return 0;
        }

        [ReplaceFunction]
        static void OnEnable(BagPanel panel)
        {
            // The panel's own OnEnable runs before the extra handlers are attached.
            __Hotfix_OnEnable.Invoke(panel);

            var gemReplaceButton = panel.transform.Find($"Center/GemReplaceBtn");
            if (gemReplaceButton != null)
            {
                // Each += here is undone by a matching -= in OnDisable; without that pairing a
                // second enable would add the static handler again and it would fire twice per
                // click.
                UIEventListener.Get(gemReplaceButton.gameObject).onClick += OnGemReplaceClick;
                // The replace button starts hidden; OnTabSelect decides on each tab change whether
                // it is shown.
                gemReplaceButton.gameObject.SetActive(false);
            }

            var usedButton = panel.transform.Find($"Center/UsedButton");
            if (usedButton != null)
            {
                UIEventListener.Get(usedButton.gameObject).onClick += OnUsedSwitchClick;
            }

            //HotCode：监控宝石状态改变，从而刷新宝石满级状态
            GemstoneManager.OnLockGemstone += OnLockGemstone;

            // Stored last, after all subscriptions, so the handlers only find a panel once setup
            // has finished.
            _panel = panel;
        }

        [ReplaceFunction]
        static void OnDisable(BagPanel panel)
        {
            // Cleared before anything else so that events raised during the rest of the shutdown
            // see no panel and do nothing.
            _panel = null;
            __Hotfix_OnDisable.Invoke(panel);

            var gemReplaceButton = panel.transform.Find($"Center/GemReplaceBtn");
            if (gemReplaceButton != null)
            {
                UIEventListener.Get(gemReplaceButton.gameObject).onClick -= OnGemReplaceClick;
            }

            var usedButton = panel.transform.Find($"Center/UsedButton");
            if (usedButton != null)
            {
                UIEventListener.Get(usedButton.gameObject).onClick -= OnUsedSwitchClick;
            }

            GemstoneManager.OnLockGemstone -= OnLockGemstone;
        }

        /// <summary>
        /// Redraws only the cell of the gemstone whose lock state changed, and only when that item
        /// is currently in the active panel's list.
        /// </summary>
        static void OnLockGemstone(uint itemId)
        {
            if (_panel != null && _panel.gameObject.activeSelf)
            {
                var _bagScrollView = _panel.GetPrivateField("_bagScrollView") as BagScrollView;
                if (_bagScrollView != null)
                {
                    var item = ItemManager.GetItemInfo(itemId);
                    if (item != null)
                    {
                        var bagItem = _bagScrollView.GetItem(item);
                        if (bagItem != null)
                        {
                            bagItem.CallPublicMethod(typeof(BagItem), "RefreshUI");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flips the stored show-used choice for the current tab, syncs the button, and rebuilds
        /// the list only when the switch shows owned items, since the other view does not use that
        /// choice.
        /// </summary>
        static void OnUsedSwitchClick(GameObject go)
        {
            if (_panel != null && _panel.gameObject.activeSelf)
            {
                var topBtn = _panel.transform.Find($"Center/UsedButton");

                if (topBtn != null)
                {
                    var btn = topBtn.GetComponent<ToggleButton>();
                    BagPanelFlag _currentFlag = (BagPanelFlag)_panel.GetPrivateField("_currentFlag");
                    if (_currentFlag == BagPanelFlag.HeroGem)
                    {
                        HotfixPlayerPrefsUtil.isBagShowGemUsed = !HotfixPlayerPrefsUtil.isBagShowGemUsed;
                        btn.selected = HotfixPlayerPrefsUtil.isBagShowGemUsed;
                        var _switchToggle = _panel.GetPrivateField("_switchToggle") as ToggleButton;
                        if (!_switchToggle.selected)
                        {
                            RefreshGemList(_panel, _currentFlag, _switchToggle);
                        }
                    }
                    else if (_currentFlag == BagPanelFlag.GodWeapon)
                    {
                        HotfixPlayerPrefsUtil.isBagShowGodWeaponUsed = !HotfixPlayerPrefsUtil.isBagShowGodWeaponUsed;
                        btn.selected = HotfixPlayerPrefsUtil.isBagShowGodWeaponUsed;
                        var _switchToggle = _panel.GetPrivateField("_switchToggle") as ToggleButton;
                        if (!_switchToggle.selected)
                        {
                            // Calls this class's EquipListFilter directly to refill
                            // _showInBagEqpList with the new choice applied, then re-initializes
                            // the scroll view with that list.
                            EquipListFilter(_panel, BagPanelFlag.GodWeapon);
                            var _bagScrollView = _panel.GetPrivateField("_bagScrollView") as BagScrollView;
                            var showInBagEqpList = _panel.GetPrivateField("_showInBagEqpList") as List<ILoopItemInfo>;
                            _bagScrollView.Init(showInBagEqpList);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Opens the gem replace module with the activity info when the GemReplace activity can be
        /// found, otherwise shows a floating tip.
        /// </summary>
        static void OnGemReplaceClick(GameObject go)
        {
            var activityInfo = ActivityManager.GetActivityInfoByteTypeAndSubType((HotfixActivityType.GemReplace), "main", true);
            if (activityInfo != null)
            {
                UIManager.ShowModule("ActivityGemReplaceMainPanel", activityInfo);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("重铸功能已关闭"));
            }
        }

        /// <summary> HotCode: 打开道具的红点去除通讯 </summary>
        public static Action OnClickBagItem;

        /// <summary>
        /// After the panel's own handling, a bag item holding an ItemInfo has its GemUpgrade red
        /// point switched off in the stored prefs for its definition id and hidden on screen.
        /// </summary>
        [ReplaceFunction]
        static void OnShowItemInfo(BagPanel panel, GameObject go, bool isClick)
        {
            __Hotfix_OnShowItemInfo?.Invoke(panel, go, isClick);

            var item = go.GetComponent<BagItem>();
            if (item.Info is ItemInfo)
            {
                ItemInfo info = (item.Info as ItemInfo);

                // HotCode: 打开道具隐藏红点并且下次不生成
                HotfixPlayerPrefsUtil.SetBagItemRedShow((uint)BagTipsType.GemUpgrade, info.definition.id, false);

                var redPoint = item.GetPrivateField("_redPoint") as GameObject;
                if(redPoint != null)
                {
                    redPoint.gameObject.SetActive(false);
                    // Listeners are told only when the item has a red point object; a stored flag
                    // is still cleared when it has none.
                    OnClickBagItem?.Invoke();
                }
                
            }
        }

        /// <summary>
        /// Only an equip whose count has dropped to zero or below goes to the panel's removal; any
        /// other count keeps the entry and just redraws all cells.
        /// </summary>
        [ReplaceFunction]
        static void RemoveEquip(BagPanel panel, EquipInfo info)
        {
            var _bagScrollView = panel.GetPrivateField("_bagScrollView") as BagScrollView;
            if (info.count <= 0)
            {
                __Hotfix_RemoveEquip.Invoke(panel, info);
                return;
            }
            _bagScrollView.UpdateAllItem();
        }

        /// <summary>
        /// Equipment not yet in the list, or a list with no data, goes to the panel's own AddEquip;
        /// equipment already listed only triggers a redraw of all cells.
        /// </summary>
        [ReplaceFunction]
        static void AddEquip(BagPanel panel, EquipInfo info, bool isUnload)
        {
            try
            {
                var _bagScrollView = panel.GetPrivateField("_bagScrollView") as BagScrollView;
                if (_bagScrollView.datasList == null || _bagScrollView.GetInfo(info.equipId) == null)
                {
                     __Hotfix_AddEquip.Invoke(panel, info,isUnload);
                }
                else
                    _bagScrollView.UpdateAllItem();
            }
            catch
            {
                 // Any failure while checking the list falls back to the panel's own AddEquip.
                 __Hotfix_AddEquip.Invoke(panel, info, isUnload);
            }

        }
        
    }
}
