/*
 * Displays story chapters as tabs and each chapter's stories as rows, and plays a story's dialog
 * when an unlocked row is clicked. StoryNewPanel builds and reuses tab and row objects by index,
 * highlights the chosen chapter and hands each row its definition through StoryNewItem.Init. Each
 * row works out from level progress and read prerequisites whether it is locked, and shows its
 * rewards until the story is read. Each row also exposes isPassLevel and isViewPre so the panel
 * can decide whether to play it. After a dialog ends, the panel asks StoryManager to record a
 * first read, and when OnFirstReadStoryFinsh fires it rebuilds the rows of that story's chapter.
 */
namespace Dalnoro.Module
{

    using System.Collections.Generic;
    using UnityEngine;
    using Dalnoro.App.Cache;
    using Dalnoro.App.Dialog;
    using Dalnoro.App.Duplicate;
    using Dalnoro.App.Story;
    using Dalnoro.App.UI;
    using Dalnoro.Defined;
    using Dalnoro.Hotfix;
    using Dalnoro.Mount;

    /// <summary>
    /// One story row. Init must run after Awake, since every refresh writes to the labels, objects
    /// and grid that Awake looks up.
    /// </summary>
    class StoryNewItem : IGameHotFixItemInterface
    {
        private GameObject lockGameObject;
        private GameObject receiveGameObject;
        /// <summary>
        /// Prefab cloned once per reward slot in ShowItemList; slots are kept and reused, never
        /// destroyed here.
        /// </summary>
        private GameObject AwardGameObejctPrefab;
        private UILabel nameLabel;
        private UILabel lockDeslabel;
        private UIScrollView itemSv;
        private UIGrid itemGrid;

        public override void Awake()
        {
            PrefabMount Mount = gameObject.GetComponent<PrefabMount>();
            AwardGameObejctPrefab = Mount.GetGameObject("StroyAwardItem");
            nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            lockDeslabel = transform.Find("Lock/Label").GetComponent<UILabel>();
            lockGameObject = transform.Find("Lock").gameObject;
            receiveGameObject = transform.Find("Receive").gameObject;
            itemSv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            itemGrid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            // The reward scroll view's panel gets order 1 and the lock panel order 2, so the lock
            // has the higher order value of the two.
            UIUtil.UpdatePanelOrder(itemSv.GetComponent<UIPanel>(), 1);
            UIUtil.UpdatePanelOrder(lockGameObject.GetComponent<UIPanel>(), 2);
        }
        public override void OnDestory() { }
        public override void OnDisable()
        {
            _iconList.OnDisable();
        }
        public override void OnEnable() { }
        public override void Start() { }

        /// <summary>
        /// _iconList and _AwardList are only added to together in ShowItemList, so index i in one
        /// names the same reward slot as index i in the other.
        /// </summary>
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();
        private List<GameObject> _AwardList = new List<GameObject>();

        /// <summary>
        /// Def is stored first because RefreshState and ShowItemList both read it. RefreshRed runs
        /// again at the end because reward slots created in ShowItemList did not exist yet when
        /// RefreshState set the red points.
        /// </summary>
        public void Init(DialogPlaybackDefinition def)
        {
            Def = def;
            nameLabel.text = def.storyName;
            RefreshState();
            ShowItemList();
            RefreshRed();
        }

        /// <summary>
        /// The panel plays a story only when this row's isPassLevel and isViewPre are both true.
        /// </summary>
        public bool isPassLevel = false;
        public bool isViewPre = false;
        public bool isView = false;
        public DialogPlaybackDefinition Def;
        /// <summary>
        /// Recomputes the three flags, then shows the lock and its reason, checking the level lock
        /// before the prerequisite lock. Once the story is read, it swaps the reward list for the
        /// received marker.
        /// </summary>
        public void RefreshState()
        {
            // Each condition starts as met and is cleared only by a failing check, so a story with
            // no level unlock and no prerequisites is open.
            isPassLevel = true;
            isViewPre = true;
            isView = StoryManager.IsStoryRead(Def.id);
            DialogPlaybackDefinition preDef = null;
            LevelDefinition levelDef = null; ;

            if (Def != null)
            {
                if (Def.unlockType == Enums.StoryUnlockType.PASSLEVEL)
                {
                    // For a PASSLEVEL unlock the parameters are read as dungeon id, level
                    // (narrowed to a byte) and level id. levelDef is kept for the lock text.
                    uint dunId = Def.unlockParams[0];
                    byte level = (byte)Def.unlockParams[1];
                    uint levelId = Def.unlockParams[2];
                    levelDef = DuplicateDefined.GetInstance().GetLevelDefinition(dunId, levelId);
                    // This local shadows the field, which is why the field is written through
                    // this.
                    bool isPassLevel = DuplicateManager.adventureHandler.GetLevelIsPass(dunId, level, levelId);
                    if (!isPassLevel)
                    {
                        this.isPassLevel = false;
                    }
                }

                uint[] pre = HotDialogPlaybackDefinition.GetPerId(Def);
                if (pre != null)
                {
                    // Prerequisites are checked in order and the first unread one locks the row;
                    // the loop stops there, so later entries are not looked at.
                    for (int i = 0; i < pre.Length; i++)
                    {
                        if (!StoryManager.IsStoryRead(pre[i]))
                        {
                            // The prerequisite's definition is looked up only when the unread one
                            // is the first entry, so the lock text can name it. For a later entry
                            // preDef stays null.
                            if (i == 0)
                            {
                                // Reads the private _dialogMap of DialogPlaybackDefined by
                                // reflection and scans every chapter's list for the prerequisite
                                // id, leaving both loops on the first match.
                                var dialogMap = (Dictionary<uint, List<DialogPlaybackDefinition>>)ClassPrivateTool.GetPrivateField(DialogPlaybackDefined.GetInstance(), "_dialogMap");
                                bool isFind = false;
                                foreach (var chapterDefs in dialogMap.Values)
                                {
                                    foreach (var def in chapterDefs)
                                    {
                                        if (pre[i] == def.id)
                                        {
                                            isFind = true;
                                            preDef = def;
                                            break;
                                        }
                                    }

                                    if (isFind)
                                        break;
                                }

                            }
                            isViewPre = false;
                            break;
                        }
                    }
                }
            }

            // levelDef is only assigned on the PASSLEVEL path, which is also the only path that
            // clears isPassLevel.
            if (!this.isPassLevel)
            {
                lockGameObject.SetActive(true);
                lockDeslabel.text = string.Format(LangDefined.GetText("通关第{0}章 {1}后开放"), levelDef.sectionId, levelDef.name);
            }
            else if (!this.isViewPre)
            {
                lockGameObject.SetActive(true);
                // With no preDef the lock is shown but the label keeps whatever text it already
                // had.
                if (preDef != null)
                {
                    lockDeslabel.text = string.Format(LangDefined.GetText("观看{0}后解锁"), preDef.storyName);
                }
            }
            else
            {
                lockGameObject.SetActive(false);
            }

            // A read story shows the received marker in place of its reward list.
            if (isView)
            {
                receiveGameObject.SetActive(true);
                itemSv.gameObject.SetActive(false);
            }
            else
            {
                receiveGameObject.SetActive(false);
                itemSv.gameObject.SetActive(true);
            }
            RefreshRed();
        }

        /// <summary>
        /// Fills the reward list from the definition's parallel id, type and count arrays. It
        /// reuses slots from earlier calls and creates new ones only when more are needed.
        /// </summary>
        public void ShowItemList()
        {
            isView = StoryManager.IsStoryRead(Def.id);
            // For a read story the list is hidden and left untouched, so slots from an earlier
            // fill are not updated.
            if (isView)
            {
                itemSv.gameObject.SetActive(false);
                return;
            }
            itemSv.gameObject.SetActive(true);
            var itemIds = HotDialogPlaybackDefinition.GetItemIds(Def);
            var itemTypes = HotDialogPlaybackDefinition.GetItemTypes(Def);
            var itemCounts = HotDialogPlaybackDefinition.GetItemCounts(Def);
            // The three arrays are matched by index, so a null id array or any length mismatch
            // skips the fill and leaves the slots as they were.
            if (itemIds == null
                || itemIds.Length != itemTypes.Length
                || itemIds.Length != itemCounts.Length)
            {
                return;
            }

            // Example: after a fill of 3 rewards, a fill of 2 reuses slots 0 and 1, and the loop
            // below hides slot 2.
            for (var i = 0; i < itemIds.Length; ++i)
            {
                // Grows both pools by one slot so index i exists in each before it is read below.
                if (i >= _iconList.Count)
                {
                    var awardGo = GameObject.Instantiate(AwardGameObejctPrefab, itemGrid.transform);
                    var iconComponent = GameObjectPoolManager.iconCache.AddComponent(awardGo.gameObject);
                    _iconList.Add(iconComponent);
                    _AwardList.Add(awardGo);
                }
                _AwardList[i].gameObject.SetActive(true);
                var icon = _iconList[i];
                icon.gameObject.SetActive(true);
                // A reused icon keeps the TwoDragScrollView it was given on an earlier refresh.
                if (icon.gameObject.GetComponent<TwoDragScrollView>() == null)
                    icon.AddComponent<TwoDragScrollView>();
                icon.isTrigger = true;
                icon.SetSize(100, 100);
                // The type is narrowed to a byte for UpdateIconShow; the count is passed here and
                // again, widened to long, to SetGetNum.
                UIUtil.UpdateIconShow(icon, itemIds[i], (byte)itemTypes[i], itemCounts[i], false, icon.gameObject);
                icon.SetGetNum((long)itemCounts[i]);
            }

            for (int i = itemIds.Length; i < _AwardList.Count; i++)
            {
                _AwardList[i].gameObject.SetActive(false);
            }
            // Grid layout and scroll position are reset after slots are shown or hidden so the
            // list fits the new count.
            itemGrid.Reposition();
            itemSv.ResetPosition();
        }

        /// <summary>
        /// Sets the red point on every slot, hidden ones included, to whether the story is
        /// playable, meaning both isPassLevel and isViewPre hold. Each award object needs a child
        /// named RedPoint.
        /// </summary>
        public void RefreshRed()
        { 
            for (int i = 0; i < _AwardList.Count; i++)
            {
                GameObject redObj = _AwardList[i].transform.Find("RedPoint").gameObject;
                redObj.SetActive(isPassLevel && isViewPre);
            }
        }
    }


    /// <summary>
    /// Chapter tab list, plus the story rows of the selected chapter.
    /// </summary>
    class StoryNewPanel : IGameHotFixPanelInterface
    {
        private UIScrollView _storySectionSv;
        private UIGrid _storySectionGrid;
        private GameObject _storySectionPerfab;

        private UIScrollView _storyItemSv;
        private UIGrid _storyItemGrid;
        private GameObject _storyItemPerfab;
        private UIPanel _leftTabsPanel;
        private DialogPlaybackDefinition _curPlayDef;

        public override void Awake()
        {
            PrefabMount Mount = gameObject.GetComponent<PrefabMount>();
            _leftTabsPanel = transform.Find("LeftTween").GetComponent<UIPanel>();
            _storySectionPerfab = Mount.GetGameObject("StoryTabItem");
            _storySectionSv = transform.Find("LeftTween/Scroll View").GetComponent<UIScrollView>();
            _storySectionGrid = transform.Find("LeftTween/Scroll View/TabBar").GetComponent<UIGrid>();

            _storyItemPerfab = Mount.GetGameObject("StoryNewItem");
            _storyItemSv = transform.Find("DisplayDialogGroup/ScrollView").GetComponent<UIScrollView>();
            _storyItemGrid = transform.Find("DisplayDialogGroup/ScrollView/Grid").GetComponent<UIGrid>();
            // The left tab panel gets order 3 and its scroll view's panel order 4.
            UIUtil.UpdatePanelOrder(_leftTabsPanel, 3);
            UIUtil.UpdatePanelOrder(_storySectionSv.GetComponent<UIPanel>(), 4);
        }

        private List<StoryNewTabItem> _storySectionTabItems = new List<StoryNewTabItem>();
        private List<StoryNewItem> _storyItems = new List<StoryNewItem>();

        /// <summary>
        /// ShowTabList must run first, as it sets firstChapter to the first chapter id, which then
        /// selects the initial tab and fills its rows.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            ShowTabList();
            OnSeletTabChange(firstChapter);
            OnSeletTabChange(firstChapter);
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory() { }
        /// <summary>
        /// Mirrors OnEnable, removing the read-finished handler and every tab and row click handler
        /// so a disabled panel gets no callbacks.
        /// </summary>
        public override void OnDisable()
        {
            StoryManager.OnFirstReadStoryFinsh -= ReadCompleteReqCallback;
            for (int i = 0; i < _storySectionTabItems.Count; ++i)
            {
                UIEventListener.Get(_storySectionTabItems[i].gameObject).onClick -= OnClickTab;
            }

            for (int i = 0; i < _storyItems.Count; ++i)
            {
                UIEventListener.Get(_storyItems[i].gameObject).onClick -= OnClickItem;
            }

        }
        /// <summary>
        /// Re-attaches handlers to the objects already pooled; objects created later are wired in
        /// ShowTabList and ShowItems.
        /// </summary>
        public override void OnEnable()
        {
            StoryManager.OnFirstReadStoryFinsh += ReadCompleteReqCallback;
            for (int i = 0; i < _storySectionTabItems.Count; ++i)
            {
                UIEventListener.Get(_storySectionTabItems[i].gameObject).onClick += OnClickTab;
            }

            for (int i = 0; i < _storyItems.Count; ++i)
            {
                UIEventListener.Get(_storyItems[i].gameObject).onClick += OnClickItem;
            }

        }
        public override void Start() { }

        /// <summary>
        /// Creates or reuses one tab per chapter id, in the order GetChapters returns them, and
        /// hides tabs left over from a longer earlier list.
        /// </summary>
        public void ShowTabList()
        {
            var sectionIds = DialogPlaybackDefined.GetInstance().GetChapters();

            int index = 0;
            foreach (var sectionId in sectionIds)
            {
                // firstChapter is only set while it is still 0, so after the first fill it keeps
                // the first chapter id.
                if (firstChapter == 0)
                {
                    firstChapter = sectionId;
                }
                GameObject itemGo;
                StoryNewTabItem tabItem;
                if (index >= _storySectionTabItems.Count)
                {
                    // New tabs get a HotfixItem bound to StoryNewTabItem, and its panel is the tab
                    // object used from then on.
                    itemGo = GameObject.Instantiate(_storySectionPerfab, _storySectionGrid.transform);
                    HotfixItem hotfixItem = itemGo.GetComponent<HotfixItem>();
                    if (hotfixItem == null)
                    {
                        hotfixItem = itemGo.AddComponent<HotfixItem>();
                    }
                    hotfixItem.InitWithHotfixName("StoryNewTabItem");
                    tabItem = hotfixItem.panel as StoryNewTabItem;
                    _storySectionTabItems.Add(tabItem);
                }
                else
                {
                    tabItem = _storySectionTabItems[index];
                }
                var chapterList = DialogPlaybackDefined.GetInstance().GetDefinitionList(sectionId);
                // A chapter with no definitions keeps its tab slot but hides it. The tab name
                // comes from the chapter's first definition.
                if (chapterList != null && chapterList.Count > 0)
                {
                    string name = chapterList[0].chapterName;
                    tabItem.Init(name, sectionId);
                    tabItem.gameObject.SetActive(true);
                }
                else
                {
                    tabItem.gameObject.SetActive(false);
                }
                // Removing before adding leaves one OnClickTab per tab however often the list is
                // rebuilt.
                UIEventListener.Get(tabItem.gameObject).onClick -= OnClickTab;
                UIEventListener.Get(tabItem.gameObject).onClick += OnClickTab;
                ++index;
            }

            // Surplus tabs lose their click handler and are hidden, but they stay pooled for a
            // later rebuild.
            for (; index < _storySectionTabItems.Count; ++index)
            {
                UIEventListener.Get(_storySectionTabItems[index].gameObject).onClick -= OnClickTab;
                _storySectionTabItems[index].gameObject.SetActive(false);
            }

            _storySectionGrid.Reposition();
            _storySectionSv.ResetPosition();
        }

        /// <summary>
        /// Uses the same pooling as the tab list: row index matches definition index, and extra
        /// rows are unhooked and hidden. Each shown row is re-initialised with its definition.
        /// </summary>
        public void ShowItems(uint chapterId)
        {
            var defs = DialogPlaybackDefined.GetInstance().GetDefinitionList(chapterId);
            int index = 0;
            for (; index < defs.Count; ++index)
            {
                GameObject itemGo;
                StoryNewItem item;
                if (index >= _storyItems.Count)
                {
                    itemGo = GameObject.Instantiate(_storyItemPerfab, _storyItemGrid.transform);
                    HotfixItem hotfixItem = itemGo.GetComponent<HotfixItem>();
                    if (hotfixItem == null)
                    {
                        hotfixItem = itemGo.AddComponent<HotfixItem>();
                    }
                    hotfixItem.InitWithHotfixName("StoryNewItem");
                    item = hotfixItem.panel as StoryNewItem;
                    _storyItems.Add(item);
                }
                else
                {
                    item = _storyItems[index];
                }
                item.gameObject.SetActive(true);
                item.Init(defs[index]);
                UIEventListener.Get(item.gameObject).onClick -= OnClickItem;
                UIEventListener.Get(item.gameObject).onClick += OnClickItem;
            }

            for (; index < _storyItems.Count; ++index)
            {
                UIEventListener.Get(_storyItems[index].gameObject).onClick -= OnClickItem;
                _storyItems[index].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Marks the tab whose chapter id equals id as selected and clears all others, then fills
        /// the rows for that chapter.
        /// </summary>
        public void OnSeletTabChange(uint id)
        {
            for (int i = 0; i < _storySectionTabItems.Count; ++i)
            {
                _storySectionTabItems[i].ShowSelect(id == _storySectionTabItems[i]._chaperId);
            }

            ShowItems(id);
        }

        /// <summary>
        /// Maps the clicked GameObject back to its tab to get the chapter id.
        /// </summary>
        public void OnClickTab(GameObject tab)
        {
            for (int i = 0; i < _storySectionTabItems.Count; ++i)
            {
                if (_storySectionTabItems[i].gameObject == tab)
                {
                    OnSeletTabChange(_storySectionTabItems[i]._chaperId);
                    return;
                }
            }
        }

        /// <summary>
        /// A row plays only when it is unlocked on both conditions; clicks on locked rows do
        /// nothing. The played definition is kept in _curPlayDef for the callbacks.
        /// </summary>
        public void OnClickItem(GameObject item)
        {
            for (int i = 0; i < _storyItems.Count; ++i)
            {
                Debug.Log(gameObject.name);
                Debug.Log(_storyItems[i].gameObject.name);
                if (_storyItems[i].gameObject == item)
                {   
                    if (_storyItems[i].isViewPre && _storyItems[i].isPassLevel)
                    {
                        _curPlayDef = _storyItems[i].Def;
                        DialogManager.StartDialog(_curPlayDef.dialogId, OnReadComplete);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Passed to DialogManager.StartDialog as the completion callback. The first-read request
        /// is sent only for a story not yet recorded as read.
        /// </summary>
        public void OnReadComplete()
        {
            if (!StoryManager.IsStoryRead(_curPlayDef.id))
            {
                StoryManager.ReqFirstReadStoryFinsh(_curPlayDef.id);
            }
        }

        private uint firstChapter = 0;
        /// <summary>
        /// Subscribed to OnFirstReadStoryFinsh in OnEnable. It rebuilds the rows of the played
        /// story's chapter so its lock, rewards and red points reflect the new read, then clears
        /// _curPlayDef.
        /// </summary>
        public void ReadCompleteReqCallback()
        {
            ShowItems(_curPlayDef.chapter);
            _curPlayDef = null;
        }
    }
}
