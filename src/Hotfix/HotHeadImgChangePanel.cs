/*
 * Lets the player pick and equip a head image, head border, model, title, honor or faeries entry
 * by replacing methods of the panel at runtime. The panel's private fields hold the state, and
 * this code reads and writes them by name through ClassPrivateTool. Awake builds the widgets and
 * stores them in those fields. A main tab change runs RefreshSubTab and then HotfixRefreshSelect,
 * which fills a list, stores the chosen definition in _selectDef and ends in RefreshUI. Models,
 * titles, honors and faeries use the HeadImgChangePanelExtend window on the Extend child, while
 * heads and borders use the panel's own list. Between OnEnable and OnDisable, the static _panel
 * lets update, sub-tab and item events refresh the panel.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.Util;
using Dalnoro.App.UI;
using UnityEngine;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Enums;
using Dalnoro.App.Faeries;
using Dalnoro.App.Loader;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Each [ReplaceFunction] method below takes the place of the panel method with the same name
    /// and receives the panel as its first argument.
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.HeadImgChangePanel))]
    class HotHeadImgChangePanel
    {
        /// <summary>
        /// The enabled panel, set in OnEnable and cleared in OnDisable. The static handlers below
        /// reach the panel through it and do nothing while it is null. One field means one tracked
        /// panel at a time.
        /// </summary>
        private static Dalnoro.Module.HeadImgChangePanel _panel;

        /// <summary>
        /// Handles to the panel's replaced methods. Init, RefreshUI, ToUse, OnEnable and OnDisable
        /// invoke theirs to run the panel's own behaviour from inside the replacement.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_RefreshUI;
        private static wxb.Hotfix __Hotfix_OnSelectIndexChanged;
        private static wxb.Hotfix __Hotfix_ToUse;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        private static void Awake(Dalnoro.Module.HeadImgChangePanel source)
        {
            Transform root = source.transform;
            // Runs the private BaseAwake of BaseAdaptiveMaskPanel on this panel before any child
            // widget is looked up or built.
            ClassPrivateTool.CallPrivateMethod(source, typeof(BaseAdaptiveMaskPanel), "BaseAwake");
            // The PrefabMount supplies prefabs by name, for the list item here and for the Extend
            // window's four item prefabs in HotfixGetExtend.
            PrefabMount mount = root.GetComponent<PrefabMount>();
            Dalnoro.Module.HeadImgChangeList _list = root.Find("ScrollView").AddComponent<Dalnoro.Module.HeadImgChangeList>();
            GameObject itemPrefab = mount.GetGameObject("HeadImgChangeItem");
            // First scroll view configuration. The same list is configured again at the end of
            // Awake, with the last-but-one argument 5 in place of 4.
            _list.ConfigScrollView(itemPrefab, ArrangeDirection.Vertical, 108f, 118f, 0f, 4, false);
            PlayerHeadIcon _icon = AssetManager.AddUIComponent<PlayerHeadIcon>((root.Find("Icon") as Transform).gameObject);
            TabBar _tabBar = root.Find("TabBar").AddComponent<TabBar>();
            _tabBar.Initialize("item");
            _tabBar.SelectIndex = 0;
            GameObject _useBtn = root.Find("BtnGrid/Btn1/UseBtn").gameObject;
            GameObject _inUse = root.Find("BtnGrid/Btn1/InUse").gameObject;
            UILabel _nameLabel = root.Find("NameLabel").GetComponent<UILabel>();
            // Leaves the main tab bar at -1, so no tab is selected when Awake ends. Init assigns a
            // real index when it is given a byte.
            _tabBar.SelectIndex = -1;
            // Writes each built widget into the panel's private field of that name. This file and
            // the panel's own methods read them back from there, so these names must match the
            // panel class.
            ClassPrivateTool.SetPrivateField(source, "_prefabMount", mount);
            ClassPrivateTool.SetPrivateField(source, "_list", _list);
            ClassPrivateTool.SetPrivateField(source, "_icon", _icon);
            ClassPrivateTool.SetPrivateField(source, "_tabBar", _tabBar);
            ClassPrivateTool.SetPrivateField(source, "_useBtn", _useBtn);
            ClassPrivateTool.SetPrivateField(source, "_inUse", _inUse);
            ClassPrivateTool.SetPrivateField(source, "_nameLabel", _nameLabel);

            // The second button row, Btn2, is wired only here. Its click goes to OnClickUseItem2.
            // The panel is stored as the listener parameter, because that static handler receives
            // only the button GameObject.
            GameObject goBtn2 = source.transform.Find("BtnGrid/Btn2/UseBtn").gameObject;
            UIEventListener.Get(goBtn2).onClick += OnClickUseItem2;
            UIEventListener.Get(goBtn2).parameter = source;
            // Reads the list back from the field just written and reconfigures it with its own
            // item prefab and the argument 5. This is the last configuration applied in Awake.
            Dalnoro.Module.HeadImgChangeList l = ClassPrivateTool.GetPrivateField(source, "_list") as Dalnoro.Module.HeadImgChangeList;
            l.ConfigScrollView(l.itemPrefab, ArrangeDirection.Vertical, 108f, 118f, 0f, 5, false);
            // RefreshSubTab shows, hides and selects this sub tab bar, and OnEnable subscribes to
            // its selection changes.
            source.transform.Find("SubTabBar").AddComponent<TabBar>().Initialize("item");
        }

        /// <summary>
        /// A byte argument is taken as a main tab index to open directly. The selection is cleared
        /// and the tab bar index is set, so (byte)2 selects the third tab, which RefreshSubTab maps
        /// to flag type value 3. Any other argument, including null, runs the panel's own Init.
        /// </summary>
        [ReplaceFunction]
        private static void Init(Dalnoro.Module.HeadImgChangePanel source, object obj = null, bool isResume = false)
        {
            // A boxed int is not a byte, so an int tab index falls through to the panel's own
            // Init.
            if (obj != null && obj is byte)
            {
                // Clears the old selection so nothing from an earlier visit stays selected while
                // the new tab index is applied.
                ClassPrivateTool.SetPrivateField(source, "_selectDef", null);
                var _tabBar = (ClassPrivateTool.GetPrivateField(source, "_tabBar") as TabBar);
                _tabBar.SelectIndex = (byte)obj;
            }
            else
            {
                __Hotfix_Init.Invoke(source, obj, isResume);
            }
        }

        /// <summary>
        /// Redraws the detail area for _selectDef: labels, icon, name label, the button states and
        /// the expiry line. Model, faeries, title and honor selections are handled here with the
        /// Extend window. Any other type, meaning a head image or border, shows the icon, runs the
        /// panel's own RefreshUI and then sets the name and button. With no selection, only the
        /// button grid is repositioned.
        /// </summary>
        [ReplaceFunction]
        private static void RefreshUI(Dalnoro.Module.HeadImgChangePanel source)
        {
            // Btn2 is hidden on every refresh and shown again only in the Title branch, which
            // needs two equip buttons.
            source.transform.Find("BtnGrid/Btn2").gameObject.SetActive(false);
            // Both button rows share the Unlock object. In the Title branch the second
            // HotfixRefreshButton call sets it last, so the Btn2 state decides whether it shows.
            GameObject _unLock = source.transform.Find("Unlock").gameObject;
            CustomizeShowDefinition _selectDef = ClassPrivateTool.GetPrivateField(source, "_selectDef") as CustomizeShowDefinition;
            if (_selectDef != null)
            {
                UILabel _leftLabel = source.transform.Find("LeftLabel").GetComponent<UILabel>();
                UILabel _titleLabel = source.transform.Find("TitleLabel").GetComponent<UILabel>();
                PlayerHeadIcon _icon = ClassPrivateTool.GetPrivateField(source, "_icon") as PlayerHeadIcon;
                _icon.Clear();
                // Model: the head icon and name label are hidden, the Extend window shows the
                // chosen skin, and the in-use check compares with HotfixUserManager.modelId.
                if (_selectDef.type == (byte)CustomizeShowType.Model)
                {
                    _icon.gameObject.SetActive(false);
                    _leftLabel.text = LangDefined.GetText("我的形象");
                    _titleLabel.text = LangDefined.GetText("选择形象");
                    GameObject _useBtn = ClassPrivateTool.GetPrivateField(source, "_useBtn") as GameObject;
                    GameObject _inUse = ClassPrivateTool.GetPrivateField(source, "_inUse") as GameObject;
                    (ClassPrivateTool.GetPrivateField(source, "_nameLabel") as UILabel).gameObject.SetActive(false);
                    HotfixRefreshButton(_selectDef, HotfixUserManager.modelId, _unLock, _useBtn, _inUse);

                    Dalnoro.Module.HeadImgChangePanelExtend _window = HotfixGetExtend(source);
                    // HotfixGetExtend returns null when the panel has no Extend child. In that
                    // case only the labels and buttons change.
                    if (_window != null)
                    {
                        _window.RefreshSelectModel(_selectDef);
                    }

                }
                else if (_selectDef.type == (byte)CustomizeShowType.Faeries)
                {
                    // Faeries: same layout as the model branch, with the in-use check against
                    // faeriesId.
                    _icon.gameObject.SetActive(false);
                    _leftLabel.text = LangDefined.GetText("我的仙灵");
                    _titleLabel.text = LangDefined.GetText("选择仙灵");
                    GameObject _useBtn = ClassPrivateTool.GetPrivateField(source, "_useBtn") as GameObject;
                    GameObject _inUse = ClassPrivateTool.GetPrivateField(source, "_inUse") as GameObject;
                    (ClassPrivateTool.GetPrivateField(source, "_nameLabel") as UILabel).gameObject.SetActive(false);
                    HotfixRefreshButton(_selectDef, HotfixUserManager.faeriesId, _unLock, _useBtn, _inUse);

                    Dalnoro.Module.HeadImgChangePanelExtend _window = HotfixGetExtend(source);
                    if (_window != null)
                    {
                        _window.RefreshSelectFaeries(_selectDef);
                    }

                }
                else if (_selectDef.type == (byte)CustomizeShowType.Title)
                {
                    // A title has two equip slots. Btn1 compares with AttrTitle, and ToUse sends
                    // it as slot 2. Btn2 compares with titleId, and OnClickUseItem2 sends it as
                    // slot 1.
                    _icon.gameObject.SetActive(false);
                    _leftLabel.text = LangDefined.GetText("我的称号");
                    _titleLabel.text = LangDefined.GetText("选择称号");
                    GameObject _useBtn = ClassPrivateTool.GetPrivateField(source, "_useBtn") as GameObject;
                    GameObject _inUse = ClassPrivateTool.GetPrivateField(source, "_inUse") as GameObject;
                    (ClassPrivateTool.GetPrivateField(source, "_nameLabel") as UILabel).gameObject.SetActive(false);
                    HotfixRefreshButton(_selectDef, HotfixUserManager.AttrTitle, _unLock, _useBtn, _inUse);

                    Dalnoro.Module.HeadImgChangePanelExtend _window = HotfixGetExtend(source);
                    if (_window != null)
                    {
                        _window.RefreshSelectTitle(_selectDef);
                    }

                    // Shows the Btn2 row again for titles and sets its state from the same
                    // selection, with titleId as the equipped value.
                    source.transform.Find("BtnGrid/Btn2").gameObject.SetActive(true);
                    GameObject _useBtn2 = source.transform.Find("BtnGrid/Btn2/UseBtn").gameObject;
                    GameObject _inUse2 = source.transform.Find("BtnGrid/Btn2/InUse").gameObject;
                    HotfixRefreshButton(_selectDef, HotfixUserManager.titleId, _unLock, _useBtn2, _inUse2);
                }
                else if (_selectDef.type == (byte)CustomizeShowType.Honor)
                {
                    // Honor: the Extend window's RefreshSelectTitle receives the honor definition,
                    // and the in-use check compares with honorId.
                    _icon.gameObject.SetActive(false);
                    _leftLabel.text = LangDefined.GetText("我的荣誉");
                    _titleLabel.text = LangDefined.GetText("选择荣誉");
                    GameObject _useBtn = ClassPrivateTool.GetPrivateField(source, "_useBtn") as GameObject;
                    GameObject _inUse = ClassPrivateTool.GetPrivateField(source, "_inUse") as GameObject;
                    (ClassPrivateTool.GetPrivateField(source, "_nameLabel") as UILabel).gameObject.SetActive(false);
                    HotfixRefreshButton(_selectDef, HotfixUserManager.honorId, _unLock, _useBtn, _inUse);

                    Dalnoro.Module.HeadImgChangePanelExtend _window = HotfixGetExtend(source);
                    if (_window != null)
                    {
                        _window.RefreshSelectTitle(_selectDef);
                    }
                }
                else
                {
                    {
                        // Head image or border: any title display in the Extend window is hidden
                        // before the head icon is shown.
                        Dalnoro.Module.HeadImgChangePanelExtend _window = HotfixGetExtend(source);
                        if (_window != null)
                        {
                            _window.HideTitle();
                        }
                    }

                    _icon.gameObject.SetActive(true);
                    // HeadBorder gets the border label texts. Every other type reaching here gets
                    // the head image texts.
                    if (_selectDef.type == (byte)CustomizeShowType.HeadBorder)
                    {
                        _leftLabel.text = LangDefined.GetText("我的头像框");
                        _titleLabel.text = LangDefined.GetText("选择头像框");
                    }
                    else
                    {
                        _leftLabel.text = LangDefined.GetText("我的头像");
                        _titleLabel.text = LangDefined.GetText("选择头像");
                    }

                    // The panel's own RefreshUI runs after the labels are set. The name label and
                    // button states are set after it, so those values are the ones left on screen.
                    __Hotfix_RefreshUI.Invoke(source);

                    UILabel _nameLabel = ClassPrivateTool.GetPrivateField(source, "_nameLabel") as UILabel;
                    _nameLabel.gameObject.SetActive(true);
                    // The name shown is the item name looked up by the selection's itemId.
                    _nameLabel.text = ItemDefined.GetInstance().GetItemName(_selectDef.itemId);
                    GameObject _useBtn = ClassPrivateTool.GetPrivateField(source, "_useBtn") as GameObject;
                    GameObject _inUse = ClassPrivateTool.GetPrivateField(source, "_inUse") as GameObject;
                    // HeadInfo compares with the equipped head image. Every other type reaching
                    // this branch, head borders included, compares with the equipped border.
                    if (_selectDef.type == (byte)CustomizeShowType.HeadInfo)
                    {
                        HotfixRefreshButton(_selectDef, UserManager.HeadImgId, _unLock, _useBtn, _inUse);
                    }
                    else
                    {
                        HotfixRefreshButton(_selectDef, UserManager.HeadBorderId, _unLock, _useBtn, _inUse);
                    }
                }
                // The expiry line starts hidden for every type. It is turned on only for the
                // border, title and honor cases below.
                var _expireLabel = source.transform.Find("ExpireLabel").GetComponent<UILabel>();
                _expireLabel.gameObject.SetActive(false);
                // spDes is the description text shown for every selected type.
                source.transform.Find("DesLabel").GetComponent<UILabel>().text = _selectDef.spDes;
                // Only these three types can show an end time or a time limit text.
                if (_selectDef.type == (byte)CustomizeShowType.HeadBorder || _selectDef.type == (byte)CustomizeShowType.Title || _selectDef.type == (byte)CustomizeShowType.Honor)
                {

                    ItemInfo item = ItemManager.GetItemInfo(_selectDef.itemId);

                    // DateTime.MaxValue and DateTime.MinValue both mean no end time. Only a real
                    // end time of the owned item is printed, as year-month-day hour:minute.
                    if (item != null && item.endTime != DateTime.MaxValue && item.endTime != DateTime.MinValue)
                    {
                        _expireLabel.gameObject.SetActive(true);
                        _expireLabel.text = item.endTime.ToString("yyyy-MM-dd HH:mm");
                    }
                    else
                    {
                        // Without a printable end time, the definition's optional timeLimitDes
                        // text from passHotData is shown if it is non-empty. Otherwise the label
                        // stays hidden.
                        string timeLimitDes;
                        if (_selectDef.passHotData.TryGetValue("timeLimitDes", out timeLimitDes) && !string.IsNullOrEmpty(timeLimitDes))
                        {
                            _expireLabel.gameObject.SetActive(true);
                            _expireLabel.text = timeLimitDes;
                        }
                    }
                }
            }
            (source.transform.Find("BtnGrid") as Transform)?.GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// Shows exactly one of three states on a button row: in use when the selected item equals
        /// setId, locked when GetIsOpen reports it unavailable, and otherwise the use button. For
        /// example, selecting item 7 while setId is 7 shows the in-use mark and hides both the use
        /// button and unlock.
        /// </summary>
        private static void HotfixRefreshButton(CustomizeShowDefinition _selectDef, uint setId, GameObject unlock, GameObject _useBtn, GameObject _inUse)
        {
            if (_selectDef.itemId == setId)
            {
                _useBtn.SetActive(false);
                unlock.SetActive(false);
                _inUse.SetActive(true);
            }
            else
            {
                // The availability check runs only for items that are not already equipped.
                if (!GetIsOpen(_selectDef))
                {
                    _useBtn.SetActive(false);
                    _inUse.SetActive(false);
                    unlock.SetActive(true);
                }
                else
                {
                    _inUse.SetActive(false);
                    unlock.SetActive(false);
                    _useBtn.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Finds the Extend child and returns the HeadImgChangePanelExtend window behind its
        /// HotfixItem, adding the component and initializing it by the window's type name on first
        /// use. Every call hands the window the four item prefabs from _prefabMount, so Awake must
        /// have set that field first. Returns null when there is no Extend child, and callers check
        /// for that.
        /// </summary>
        public static Dalnoro.Module.HeadImgChangePanelExtend HotfixGetExtend(Dalnoro.Module.HeadImgChangePanel source)
        {
            var _ext = source.transform.Find("Extend");
            if (_ext != null)
            {
                var _extHotfixItem = _ext.GetComponent<Dalnoro.Module.HotfixItem>();
                if (_extHotfixItem == null)
                {
                    _extHotfixItem = _ext.AddComponent<Dalnoro.Module.HotfixItem>();
                }

                // Initializes only while the HotfixItem has no panel. Later calls reuse the same
                // window.
                if (_extHotfixItem.panel == null)
                {
                    _extHotfixItem.InitWithHotfixName(typeof(Dalnoro.Module.HeadImgChangePanelExtend).Name);
                }

                var _window = (_extHotfixItem.panel as Dalnoro.Module.HeadImgChangePanelExtend);

                var _mount = ClassPrivateTool.GetPrivateField(source, "_prefabMount") as PrefabMount;

                _window.SetSv(
                    _mount.GetGameObject("HeadImgChangeTitleItem"),
                    _mount.GetGameObject("HeadImgChangeHonorItem"),
                    _mount.GetGameObject("HeadImgChangeModelItem"),
                    _mount.GetGameObject("HeadImgChangeFaeriesItem")
                    );

                return _window as Dalnoro.Module.HeadImgChangePanelExtend;
            }

            return null;
        }

        /// <summary>
        /// The sub tab bar is set up first because HotfixRefreshSelect reads its SelectIndex to
        /// choose which list to build.
        /// </summary>
        [ReplaceFunction]
        private static void OnSelectIndexChanged(Dalnoro.Module.HeadImgChangePanel source, int index)
        {
            RefreshSubTab(source, index);
            HotfixRefreshSelect(source, index);
        }

        private static void RefreshSubTab(Dalnoro.Module.HeadImgChangePanel source, int index)
        {
            TabBar _tabBar = source.transform.Find("SubTabBar").GetComponent<TabBar>();
            // Main tab index 0 maps to flag type value 1, so the main tab order must follow the
            // CustomizeFlagType values shifted by one.
            CustomizeFlagType _type = (CustomizeFlagType)(byte)(index + 1);
            if (_type == CustomizeFlagType.HeadInfo)
            {
                // HeadInfo: the sub tab bar is shown with index 0. Only the first tab is made
                // visible and given a label.
                _tabBar.gameObject.SetActive(true);
                _tabBar.ChangeIndex(0);
                for (int i = 0; i < _tabBar.items.Count; i++)
                {
                    var _tab = _tabBar.items[i];
                    if (i == 0)
                    {
                        _tab.target.SetActive(true);
                        _tab.target.transform.Find("NameLabel").GetComponent<UILabel>().text = LangDefined.GetText("英雄头像");
                    }
                    else
                    {
                        _tab.target.SetActive(false);
                    }
                }

            }
            else if (_type == CustomizeFlagType.Model)
            {
                _tabBar.gameObject.SetActive(true);
                // Model: the starting sub tab follows the equipped model's skin type. Type 3 gives
                // tab 0, type 4 gives tab 1, and an unknown skin or any other type gives tab 0.
                SkinDefinition def = SkinDefined.GetInstance().GetDefinition(HotfixUserManager.modelId);
                if (def != null)
                {
                    if (def.type == 3)
                    {
                        _tabBar.ChangeIndex(0);
                    }
                    else if (def.type == 4)
                    {
                        _tabBar.ChangeIndex(1);
                    }
                    else
                    {
                        _tabBar.ChangeIndex(0);
                    }
                }
                else
                {
                    _tabBar.ChangeIndex(0);
                }

                // Only the first sub tab is made visible and labeled, whatever index was chosen
                // above.
                for (int i = 0; i < _tabBar.items.Count; i++)
                {
                    var _tab = _tabBar.items[i];
                    if (i == 0)
                    {
                        _tab.target.SetActive(true);
                        _tab.target.transform.Find("NameLabel").GetComponent<UILabel>().text = LangDefined.GetText("基础形象");
                    }
                    else
                    {
                        _tab.target.SetActive(false);
                    }
                }
            }
            else
            {
                // Other categories have no sub tabs.
                _tabBar.gameObject.SetActive(false);
            }
            // Lays out the grid again after tabs are shown or hidden.
            _tabBar.GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// Builds the list for a main tab index and stores the resulting selection in _selectDef.
        /// For every category it ends by calling the panel's RefreshUI by name. Model, title, honor
        /// and faeries hide the panel's own list and use the Extend window, and if the window is
        /// missing, _selectDef is left as it was. Head borders and head images fill the panel's own
        /// list.
        /// </summary>
        private static void HotfixRefreshSelect(Dalnoro.Module.HeadImgChangePanel source, int index)
        {
            TabBar _tabBar = source.transform.Find("SubTabBar").GetComponent<TabBar>();
            Dalnoro.Module.HeadImgChangeList _list = ClassPrivateTool.GetPrivateField(source, "_list") as Dalnoro.Module.HeadImgChangeList;

            CustomizeFlagType _type = (CustomizeFlagType)(byte)(index + 1);
            if (_type == CustomizeFlagType.Model)
            {
                _list.gameObject.SetActive(false);
                Dalnoro.Module.HeadImgChangePanelExtend _window = HotfixGetExtend(source);
                if (_window != null)
                {
                    List<SkinDefinition> def = null;
                    if (_tabBar.SelectIndex == 0)
                    {
                        // Sub tab 0 lists skins of type 3 with parm at most 5. Any other sub tab
                        // lists type 4 skins.
                        def = SkinDefined.GetInstance().list.FindAll(p => p.type == 3 && p.parm <= 5);
                    }
                    else
                    {
                        def = SkinDefined.GetInstance().list.FindAll(p => p.type == 4);
                    }
                    // The window returns the definition it selects from the list, and that becomes
                    // the panel's selection.
                    CustomizeShowDefinition _selectDef = _window.RefreshModelList(def);
                    ClassPrivateTool.SetPrivateField(source, "_selectDef", _selectDef);
                }
            }
            else if (_type == CustomizeFlagType.Title)
            {
                _list.gameObject.SetActive(false);
                Dalnoro.Module.HeadImgChangePanelExtend _window = HotfixGetExtend(source);
                if (_window != null)
                {
                    List<CustomizeShowDefinition> showDefList = new List<CustomizeShowDefinition>();
                    List<CustomizeShowDefinition> customizeDef = CustomizeShowDefined.GetInstance().GetList(CustomizeShowType.Title);

                    // Titles are grouped by the groupType value in passHotData. A definition
                    // without that key goes to group 0.
                    Dictionary<byte, List<CustomizeShowDefinition>> dicGroupGefinition = new Dictionary<byte, List<CustomizeShowDefinition>>();

                    foreach (CustomizeShowDefinition @def in customizeDef)
                    {
                        byte groupType = 0;
                        string groupTypeStr;
                        if (@def.passHotData.TryGetValue("groupType", out groupTypeStr))
                        {
                            groupType = groupTypeStr.ToByte();
                        }

                        if (!dicGroupGefinition.ContainsKey(groupType))
                        {
                            dicGroupGefinition[groupType] = new List<CustomizeShowDefinition>();
                        }

                        dicGroupGefinition[groupType].Add(def);
                    }

                    foreach (KeyValuePair<byte, List<CustomizeShowDefinition>> kv in dicGroupGefinition)
                    {
                        byte groupType = kv.Key;
                        // Group 0: every title is listed as it is.
                        if (groupType == (byte)0)
                        {
                            foreach (CustomizeShowDefinition def in kv.Value)
                            {
                                showDefList.Add(def);      
                            }
                        }
                        else if(groupType == (byte)1)
                        {
                            // Group 1: only definitions with param 1 are listed, and the last one
                            // is a slot that is then replaced by the one definition chosen for the
                            // group. The search keeps cDef and distanceTime. An owned item wins
                            // and sets distanceTime to 0, which blocks every later change.
                            // Otherwise a param above seconds and below distanceTime takes over.
                            // The first definition seen is the fallback, and it sets distanceTime
                            // to its own param.
                            CustomizeShowDefinition cDef = null;
                            CustomizeShowDefinition selectDef = null;
                            // 2147483647 is int.MaxValue, held here as a uint starting value.
                            uint distanceTime = 2147483647;
                            // One is taken off the top champion count when IsSpecial is true, but
                            // only when the count is above zero, so a count of 0 stays 0 and
                            // cannot wrap.
                            uint seconds = HotfixUserManager.topChampionTimes;

                            if(seconds > 0 && HotfixUserManager.IsSpecial())
                            {
                                seconds--;
                            }

                            for (int i = 0; i < kv.Value.Count; i++)
                            {
                                CustomizeShowDefinition def = kv.Value[i];
                                string paramStr;
                                // Definitions without a param entry take no part in the group.
                                if (def.passHotData.TryGetValue("param", out paramStr))
                                {
                                    uint param = paramStr.ToUInt32();
                                    if (param == (byte)1)
                                    {
                                        showDefList.Add(def);      
                                        selectDef = def;                                 
                                    }

                                    // Trace with params 5, 3, 1 in that order, seconds 2 and
                                    // nothing owned: 5 is taken (2 < 5) with distance 5, then 3 (3
                                    // < 5 and 2 < 3) with distance 3, and 1 fails both tests, so
                                    // cDef is the param 3 definition. With the order 1, 3, 5, the
                                    // fallback takes 1 first and sets distance to 1, and no larger
                                    // param can replace it.
                                    if(distanceTime != 0 && ItemManager.GetItemCount(def.itemId) > 0)
                                    {
                                        cDef = def;
                                        distanceTime = 0;
                                    }
                                    else if(distanceTime > param && seconds < param)
                                    {
                                        cDef = def;
                                        distanceTime = param;
                                    }
                                    else if (cDef == null)
                                    {
                                        cDef = def;
                                        distanceTime = param;
                                    }
                                }
                            }

                            // The chosen definition replaces the param 1 slot. If the group had no
                            // param 1 definition, IndexOf finds no match and nothing from the
                            // group is listed.
                            if(cDef != null)
                            {
                                int selectIndex = showDefList.IndexOf(selectDef);

                                if (selectIndex != -1)
                                {
                                    showDefList[selectIndex] = cDef;    
                                }
                            }
                        }
                        else if(groupType >=2 && groupType <= 19)
                        {
                            // Groups 2 to 19 use the same search, but compare params with the rank
                            // time SixThroneManager gives for the group. The int time and the uint
                            // param compare as long, so a negative time is below every param.
                            byte group = kv.Key;

                            CustomizeShowDefinition cDef = null;
                            CustomizeShowDefinition selectDef = null;
                            uint distanceTime = 2147483647;


                            int time = SixThroneManager.GetRankTimeByGroupType(group);

                            for (int i = 0; i < kv.Value.Count; i++)
                            {
                                CustomizeShowDefinition def = kv.Value[i];
                                string paramStr;
                                if (def.passHotData.TryGetValue("param", out paramStr))
                                {
                                    uint param = paramStr.ToUInt32();
                                    if (param == (byte)1)
                                    {
                                        showDefList.Add(def);
                                        selectDef = def;
                                    }

                                    if (distanceTime != 0 && ItemManager.GetItemCount(def.itemId) > 0)
                                    {
                                        cDef = def;
                                        distanceTime = 0;
                                    }
                                    else if (distanceTime > param && time < param)
                                    {
                                        cDef = def;
                                        distanceTime = param;
                                    }
                                    else if (cDef == null)
                                    {
                                        cDef = def;
                                        distanceTime = param;
                                    }
                                }
                            }

                            if (cDef != null)
                            {
                                int selectIndex = showDefList.IndexOf(selectDef);

                                if (selectIndex != -1)
                                {
                                    showDefList[selectIndex] = cDef;
                                }
                            }

                        }
                        else
                        {
                            // Groups above 19 are listed whole, like group 0.
                            for (int i = 0; i < kv.Value.Count; i++)
                            {
                                CustomizeShowDefinition def = kv.Value[i];
                                showDefList.Add(def);
                            }
                        }
                    }
                    // The panel's private SortList receives the assembled list before the window
                    // gets it.
                    ClassPrivateTool.CallPrivateMethod(source, "SortList", new object[] { showDefList });
                    CustomizeShowDefinition _selectDef = _window.RefreshTitleList(showDefList);
                    ClassPrivateTool.SetPrivateField(source, "_selectDef", _selectDef);
                }
            }
            else if (_type == CustomizeFlagType.Honor)
            {
                _list.gameObject.SetActive(false);
                Dalnoro.Module.HeadImgChangePanelExtend _window = HotfixGetExtend(source);
                if (_window != null)
                {
                    // Honors are not filtered. SortList is skipped for a null list, which is still
                    // passed on to the window.
                    List<CustomizeShowDefinition> showDefList = CustomizeShowDefined.GetInstance().GetList(CustomizeShowType.Honor);

                    if (showDefList != null)
                    {
                        ClassPrivateTool.CallPrivateMethod(source, "SortList", new object[] { showDefList });
                    }

                    CustomizeShowDefinition _selectDef = _window.RefreshHonorIdList(showDefList);
                    ClassPrivateTool.SetPrivateField(source, "_selectDef", _selectDef);
                }
            }
            else if (_type == CustomizeFlagType.Faeries)
            {
                _list.gameObject.SetActive(false);
                Dalnoro.Module.HeadImgChangePanelExtend _window = HotfixGetExtend(source);
                if (_window != null)
                {
                    // Every faeries definition is passed on, and the window returns the
                    // CustomizeShowDefinition kept as the selection.
                    List<FaeriesDefinition> def = FaeriesDefined.GetInstance().list;
                    CustomizeShowDefinition _selectDef = _window.RefreshFaeriesList(def);
                    ClassPrivateTool.SetPrivateField(source, "_selectDef", _selectDef);
                }
            }
            else
            {
                {
                    // Head image or border: the Extend window's list is hidden and the panel's own
                    // list is shown.
                    Dalnoro.Module.HeadImgChangePanelExtend _window = HotfixGetExtend(source);
                    if (_window != null)
                    {
                        _window.HideTitleList();
                    }
                }

                _list.gameObject.SetActive(true);
                // The selection is cleared before the list is rebuilt and set again from it below.
                ClassPrivateTool.SetPrivateField(source, "_selectDef", null);

                List<CustomizeShowDefinition> toShowDefinition = null;
                // HeadBorder lists every border that is not hidden. Any other flag type reaching
                // here lists head images, filtered by sub tab: tab 0 keeps NoraHeadInfo entries,
                // and any other tab keeps WingHeadInfo entries.
                if (_type == CustomizeFlagType.HeadBorder)
                {
                    // The static selectId starts as the equipped id so the list opens on the item
                    // in use.
                    Dalnoro.Module.HeadImgChangePanel.selectId = UserManager.HeadBorderId;
                    toShowDefinition = CustomizeShowDefined.GetInstance().GetList(CustomizeShowType.HeadBorder).FindAll(p => !p.isHide);
                }
                else
                {
                    Dalnoro.Module.HeadImgChangePanel.selectId = UserManager.HeadImgId;
                    toShowDefinition = CustomizeShowDefined.GetInstance().GetList(CustomizeShowType.HeadInfo);
                    if (_tabBar.SelectIndex == 0)
                    {
                        toShowDefinition = toShowDefinition.FindAll(p => !p.isHide && p.flagType == (byte)CustomizeFlagType.NoraHeadInfo);
                    }
                    else
                    {
                        toShowDefinition = toShowDefinition.FindAll(p => !p.isHide && p.flagType == (byte)CustomizeFlagType.WingHeadInfo);
                    }
                }
                if (toShowDefinition != null)
                {
                    ClassPrivateTool.CallPrivateMethod(source, "SortList", new object[] { toShowDefinition });
                    // If the equipped id sits at position 3 after sorting, that entry becomes
                    // _selectDef and the list opens at 3. If it is not listed, entry 0 is chosen
                    // and selectId moves to that entry's itemId. An empty list keeps _selectDef
                    // null and is initialized with index 0.
                    int _choose = toShowDefinition.FindIndex((CustomizeShowDefinition p) => p.itemId == Dalnoro.Module.HeadImgChangePanel.selectId);
                    if (_choose == -1)
                    {
                        _choose = 0;
                        if (toShowDefinition.Count > 0)
                        {
                            ClassPrivateTool.SetPrivateField(source, "_selectDef", toShowDefinition[0]);
                            Dalnoro.Module.HeadImgChangePanel.selectId = (ClassPrivateTool.GetPrivateField(source, "_selectDef") as CustomizeShowDefinition).itemId;
                        }
                    }
                    else
                    {
                        ClassPrivateTool.SetPrivateField(source, "_selectDef", toShowDefinition[_choose]);
                    }

                    _list.Init(toShowDefinition, _choose);
                }
                else
                {
                    _list.Init(null, -1);
                }
            }
            // Runs once _selectDef is settled, whichever category was built.
            ClassPrivateTool.CallPrivateMethod(source, "RefreshUI");
        }

        /// <summary>
        /// Click handler for the Btn2 use button, with the panel taken from the listener parameter
        /// set in Awake. Sends the selection as title slot 1. The request is skipped only for a
        /// Title selection with a nonzero id that is already the equipped titleId, and any other
        /// selection is sent without that check.
        /// </summary>
        public static void OnClickUseItem2(GameObject go)
        {
            CustomizeShowDefinition _selectDef = ClassPrivateTool.GetPrivateField(UIEventListener.Get(go).parameter as Dalnoro.Module.HeadImgChangePanel, "_selectDef") as CustomizeShowDefinition;
            if (_selectDef.id != 0 && _selectDef.type == (byte)CustomizeShowType.Title)
            {
                if (_selectDef.itemId == HotfixUserManager.titleId)
                {
                    return;
                }
            }

            HotfixUserManager.ReqSetTitle(_selectDef.itemId, 1);
        }

        /// <summary>
        /// Equip action for the main use button. For a nonzero id of type Model, Title, Honor or
        /// Faeries, it returns early if the item is already in use, shows a floating tip if
        /// GetIsOpen is false, and otherwise sends the matching request. Model and Faeries return
        /// after their request. Title and Honor continue to the panel's own ToUse at the end, as
        /// does any other type or an id of 0.
        /// </summary>
        [ReplaceFunction]
        private static void ToUse(Dalnoro.Module.HeadImgChangePanel source)
        {
            CustomizeShowDefinition _selectDef = ClassPrivateTool.GetPrivateField(source, "_selectDef") as CustomizeShowDefinition;
            if (_selectDef.id != 0)
            {
                if (_selectDef.type == (byte)CustomizeShowType.Model)
                {
                    if (_selectDef.itemId == HotfixUserManager.modelId)
                    {
                        return;
                    }
                    if (!GetIsOpen(_selectDef))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("尚未解锁！"), 1f);
                        return;
                    }

                    HotfixUserManager.ReqSetModel(_selectDef.itemId);
                    return;
                }
                else if (_selectDef.type == (byte)CustomizeShowType.Title)
                {
                    // A title is compared with AttrTitle and sent as slot 2, matching the Btn1
                    // state in RefreshUI.
                    if (_selectDef.itemId == HotfixUserManager.AttrTitle)
                    {
                        return;
                    }
                    if (!GetIsOpen(_selectDef))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("尚未解锁！"), 1f);
                        return;
                    }
                    HotfixUserManager.ReqSetTitle(_selectDef.itemId, 2);
                }
                else if (_selectDef.type == (byte)CustomizeShowType.Honor)
                {
                    if (_selectDef.itemId == HotfixUserManager.honorId)
                    {
                        return;
                    }
                    if (!GetIsOpen(_selectDef))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("尚未解锁！"), 1f);
                        return;
                    }
                    HotfixUserManager.ReqSetHonor(_selectDef.itemId);
                }
                else if (_selectDef.type == (byte)CustomizeShowType.Faeries)
                {
                    if (_selectDef.itemId == HotfixUserManager.faeriesId)
                    {
                        return;
                    }
                    if (!GetIsOpen(_selectDef))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("尚未解锁！"), 1f);
                        return;
                    }
                    HotfixUserManager.ReqSetFaeries(_selectDef.itemId);
                    return;
                }
            }

            __Hotfix_ToUse.Invoke(source);
        }

        [ReplaceFunction]
        private static void OnEnable(Dalnoro.Module.HeadImgChangePanel source)
        {
            // _panel is set before anything else, including the panel's own OnEnable. Each enable
            // adds one subscription per event, and OnDisable removes one.
            _panel = source;
            __Hotfix_OnEnable.Invoke(source);

            // Both the title and the attribute title events refresh through OnTitleUpdate, since
            // Btn1 and Btn2 show those two values.
            HotfixUserManager.OnTitleUpdate += OnTitleUpdate;
            HotfixUserManager.OnAttrTitleUpdate += OnTitleUpdate;
            HotfixUserManager.OnHonorUpdate += OnHonorUpdate;
            HotfixUserManager.OnModelUpdate += OnModelUpdate;
            HotfixUserManager.OnFaeriesUpdate += OnFaeriesUpdate;

            // Item clicks inside the Extend window arrive through OnItemEvent.
            Dalnoro.Module.HeadImgChangePanelExtend _window = HotfixGetExtend(source);
            if (_window != null)
            {
                _window.OnItemEvent += OnItemEvent;
            }

            (source.transform.Find("SubTabBar").GetComponent<TabBar>()).OnSelectChanged += OnSubSelectChanged;
        }

        private static void OnFaeriesUpdate(uint obj)
        {
            // The changed id is not used, because RefreshUI reads the current value itself.
            if (_panel == null) { return; }

            ClassPrivateTool.CallPrivateMethod(_panel, "RefreshUI");
        }

        [ReplaceFunction]
        private static void OnDisable(Dalnoro.Module.HeadImgChangePanel source)
        {
            // Runs the panel's own OnDisable, then removes each subscription made in OnEnable. It
            // clears _panel so later events are ignored.
            __Hotfix_OnDisable.Invoke(source);

            HotfixUserManager.OnTitleUpdate -= OnTitleUpdate;
            HotfixUserManager.OnAttrTitleUpdate -= OnTitleUpdate;
            HotfixUserManager.OnHonorUpdate -= OnHonorUpdate;
            HotfixUserManager.OnModelUpdate -= OnModelUpdate;
            HotfixUserManager.OnFaeriesUpdate -= OnFaeriesUpdate;

            Dalnoro.Module.HeadImgChangePanelExtend _window = HotfixGetExtend(source);
            if (_window != null)
            {               
                _window.OnItemEvent -= OnItemEvent;
            }

            _panel = null;

            (source.transform.Find("SubTabBar").GetComponent<TabBar>()).OnSelectChanged -= OnSubSelectChanged;
        }

        /// <summary>
        /// The sub index argument is not used. The main tab index is read from the panel, and
        /// HotfixRefreshSelect reads the new sub tab index itself. RefreshSubTab is not run again,
        /// so the user's sub tab choice stays.
        /// </summary>
        private static void OnSubSelectChanged(int obj)
        {
            if (_panel != null)
            {
                TabBar _tabBar = ClassPrivateTool.GetPrivateField(_panel, "_tabBar") as TabBar;

                HotfixRefreshSelect(_panel, _tabBar.SelectIndex);
            }
        }

        private static void OnHonorUpdate(uint obj)
        {
            // Refreshes only while a panel is enabled.
            if (_panel == null) { return; }

            ClassPrivateTool.CallPrivateMethod(_panel, "RefreshUI");
        }

        private static void OnModelUpdate(uint obj)
        {
            // Refreshes only while a panel is enabled.
            if (_panel == null) { return; }

            ClassPrivateTool.CallPrivateMethod(_panel, "RefreshUI");
        }

        private static void OnTitleUpdate(uint obj)
        {
            // Handles both title events and refreshes only while a panel is enabled.
            if (_panel == null) { return; }

            ClassPrivateTool.CallPrivateMethod(_panel, "RefreshUI");
        }

        /// <summary>
        /// Availability check used for the button states and in ToUse. A model is available if its
        /// skin can be used, and a faeries entry if it is illustrated. Every other type, titles and
        /// honors included, goes through the head, border and background unlock check.
        /// </summary>
        private static bool GetIsOpen(CustomizeShowDefinition selectDef)
        {
            if (selectDef.type == (byte)CustomizeShowType.Model)
            {
                return UserUtil.IsCanUseSkin(selectDef.itemId);
            }
            else if (selectDef.type == (byte)CustomizeShowType.Faeries)
            {
                return FaeriesManager.HasFaeriesIllustrated(selectDef.itemId);
            }
            else
            {
                return UserManager.IsHeadOrBorderOrBackgroundUnLock(selectDef);
            }
        }

        /// <summary>
        /// Dispatches Extend window item events by runtime type. Any other object is ignored.
        /// </summary>
        private static void OnItemEvent(object obj)
        {
            if (obj is SkinDefinition)
            {
                SelectSkin(obj as SkinDefinition);
            }
            else if (obj is FaeriesDefinition)
            {
                SelectFaeries(obj as FaeriesDefinition);
            }
            else if (obj is CustomizeShowDefinition)
            {
                SelectTitle(obj as CustomizeShowDefinition);
            }
        }

        /// <summary>
        /// Takes a CustomizeShowDefinition picked in the window. The comparison is by reference, so
        /// picking the current selection again does not refresh.
        /// </summary>
        private static void SelectTitle(CustomizeShowDefinition def)
        {
            if (_panel == null || def == null)
            {
                return;
            }

            CustomizeShowDefinition _selectDef = ClassPrivateTool.GetPrivateField(_panel, "_selectDef") as CustomizeShowDefinition;

            if (def != _selectDef)
            {
                _selectDef = def;
                ClassPrivateTool.SetPrivateField(_panel, "_selectDef", _selectDef);
                // The static selectId follows the new selection, as in HotfixRefreshSelect.
                Dalnoro.Module.HeadImgChangePanel.selectId = _selectDef.itemId;
                ClassPrivateTool.CallPrivateMethod(_panel, "RefreshUI");
            }
        }

        private static void SelectSkin(SkinDefinition def)
        {
            if (_panel == null || def == null)
            {
                return;
            }

            CustomizeShowDefinition _selectDef = ClassPrivateTool.GetPrivateField(_panel, "_selectDef") as CustomizeShowDefinition;
            // A skin counts as a new selection when there is none, when its id differs from the
            // selection's itemId, or when the current selection is not a Model. GetSkinDef then
            // builds the definition that is stored.
            if (_selectDef == null || (def.id != _selectDef.itemId || _selectDef.type != (byte)CustomizeShowType.Model))
            {
                _selectDef = Dalnoro.Module.HeadImgChangePanelExtend.GetSkinDef(def);
                ClassPrivateTool.SetPrivateField(_panel, "_selectDef", _selectDef);
                Dalnoro.Module.HeadImgChangePanel.selectId = _selectDef.itemId;
                ClassPrivateTool.CallPrivateMethod(_panel, "RefreshUI");
            }
        }

        private static void SelectFaeries(FaeriesDefinition def)
        {
            if (_panel == null || def == null)
            {
                return;
            }

            CustomizeShowDefinition _selectDef = ClassPrivateTool.GetPrivateField(_panel, "_selectDef") as CustomizeShowDefinition;
            // Same rule as SelectSkin, for the Faeries type, with GetFaeriesDef building the
            // stored definition.
            if (_selectDef == null || (def.id != _selectDef.itemId || _selectDef.type != (byte)CustomizeShowType.Faeries))
            {
                _selectDef = Dalnoro.Module.HeadImgChangePanelExtend.GetFaeriesDef(def);
                ClassPrivateTool.SetPrivateField(_panel, "_selectDef", _selectDef);
                Dalnoro.Module.HeadImgChangePanel.selectId = _selectDef.itemId;
                ClassPrivateTool.CallPrivateMethod(_panel, "RefreshUI");
            }

        }
    }
}
