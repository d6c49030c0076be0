/*
 * Shows a pet skin list in one of two modes, toggled by the book button: owned skins from
 * PetSkinManager, or every skin definition from PetSkinDefined. In either mode the tab bar can
 * narrow the list to one season. RefreshClothesList rebuilds _heroStateList and hands it to the
 * loop scroll view. Tab, book and attribute clicks all lead to that refresh, except that tab
 * changes are ignored while the attribute panel is open. InitSv supplies the row prefab and layout
 * that the scroll view uses when a refresh fills it.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Net;
using Dalnoro.App.Pet;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class DisplaySkinPetGroup : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        private List<HotfixCurrencyLoopBaseInfo> _heroStateList = new List<HotfixCurrencyLoopBaseInfo>();
        private TabBar _tabBar;
        private PetSkinAtlasAttrPanel _attrPanel;
        private HotfixCurrencyLoopScrollView _listSV;
        private ToggleButton _bookButton;
        private ToggleButton _attrButton;
        private GameObject _noSkinSprite;

        public override void Awake()
        {
            _bookButton = transform.Find("BookButton").GetComponent<ToggleButton>();
            _noSkinSprite = transform.Find("NoSkinSprite").gameObject;
            // The TabBar is attached at runtime. Index 0 is the all-seasons tab, and any other
            // index is matched against a season id.
            _tabBar = transform.Find("PetTabBar").AddComponent<TabBar>();
            _tabBar.Initialize("item");
            _listSV = transform.Find("PetScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _attrButton = transform.Find("AttrButton").GetComponent<ToggleButton>();
            // The attribute panel is created through a HotfixItem by type name and then taken from
            // item.panel, so _attrPanel is null if that panel is not a PetSkinAtlasAttrPanel.
            var item = transform.Find("AttrGroup").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(PetSkinAtlasAttrPanel).Name);
            _attrPanel = item.panel as PetSkinAtlasAttrPanel;
        }

        public void InitSv(GameObject go)
        {
            var grid = _listSV.transform.Find("Grid").GetComponent<UIGrid>();
            // Cell size and items per line are copied from the UIGrid under the scroll view, so
            // the layout follows the prefab's grid settings; go is the row prefab.
            _listSV.ConfigScrollView(go, ArrangeDirection.Down, grid.cellWidth, grid.cellHeight, maxPerLine: grid.maxPerLine, isNoLayout: false);
            _listSV.isImmediately = true;
            _listSV.immediatelyNum = 15;
        }

        public void Init()
        {
            // Resets to owned-skin mode with the attribute panel closed; the attribute button
            // stays hidden until a refresh in owned mode shows it.
            _attrPanel.gameObject.SetActive(false);
            _attrButton.gameObject.SetActive(false);
            _attrButton.selected = false;
            _bookButton.selected = false;
            // If the tab bar raises OnSelectChanged for this change, the list is rebuilt for all
            // seasons in the mode just set.
            _tabBar.SelectIndex = 0;
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            _tabBar.OnSelectChanged -= OnSelectChanged;
            // Reset after the handler is detached, so the -1 index never reaches OnSelectChanged
            // and the next Init sets a different index.
            _tabBar.SelectIndex = -1;
            UIEventListener.Get(_bookButton.gameObject).onClick -= OnBookButtonClick;
            _listSV.OnItemSelectEvent -= OnItemSelectEvent;
            UIEventListener.Get(_attrButton).onClick -= OnAttrClick;
        }

        public override void OnEnable()
        {
            _tabBar.OnSelectChanged += OnSelectChanged;
            UIEventListener.Get(_bookButton.gameObject).onClick += OnBookButtonClick;
            _listSV.OnItemSelectEvent += OnItemSelectEvent;
            UIEventListener.Get(_attrButton).onClick += OnAttrClick;
        }

        private void OnAttrClick(GameObject go)
        {
            // Toggles between the attribute panel and the skin list; this handler leaves only one
            // of them visible.
            _attrButton.selected = !_attrButton.selected;
            if (_attrButton.selected)
            {
                _listSV.gameObject.SetActive(false);
                _noSkinSprite.SetActive(false);
                _attrPanel.gameObject.SetActive(true);
                _attrPanel.Init();
            }
            else
            {
                _attrPanel.gameObject.SetActive(false);
                // Closing the panel rebuilds the list, which also reactivates the scroll view and
                // re-evaluates the empty-list sprite.
                RefreshClothesList();
            } 
        }

        private void OnItemSelectEvent(GameObject go, bool flag)
        {
            // A row with petInfo opens PetNewSkinUpPanel, otherwise a row with petDef opens
            // PetNewSkinDetailsPanel; a row with neither does nothing, and the selection flag is
            // not used.
            var item = go.GetComponent<HotfixCurrencyLoopBaseItem>().panel as DisplaySkinItem;
            if (item != null)
            {
                if (item.petInfo != null)
                {
                    UIManager.ShowModule("PetNewSkinUpPanel", item.petInfo);
                }
                else
                if (item.petDef != null)
                {
                    UIManager.ShowModule("PetNewSkinDetailsPanel", item.petDef);
                }
            }
        }

        private void OnBookButtonClick(GameObject go)
        {
            // Switching modes always closes the attribute panel, because book mode hides the
            // attribute button in RefreshClothesList.
            _bookButton.selected = !_bookButton.selected;
            _attrButton.selected = false;
            _attrPanel.gameObject.SetActive(false);
            RefreshClothesList();
        }

        private void OnSelectChanged(int obj)
        {
            // While the attribute panel is showing, tab changes only update SelectIndex; the list
            // is rebuilt for the new tab when the panel is closed.
            if (!_attrButton.selected)
            {
                RefreshClothesList();
            }
        }

        private void RefreshClothesList()
        {
            _listSV.gameObject.SetActive(true);
            _heroStateList.Clear();
            if (_bookButton.selected)
            {
                _attrButton.gameObject.SetActive(false);
                var dict = PetSkinDefined.GetInstance().dict;
                List<PetSkinDefinition> petSkinList = new List<PetSkinDefinition>();
                // Index 0 lists every definition; any other index keeps only definitions whose
                // season, as found by IsInSeason, equals that index.
                if (_tabBar.SelectIndex == 0)
                {
                    foreach (var item in dict)
                    {
                        petSkinList.Add(item.Value);
                    }
                }
                else
                {
                    foreach (var item in dict)
                    {
                        if (IsInSeason(_tabBar.SelectIndex, item.Value))
                        {
                            petSkinList.Add(item.Value);
                        }
                    }
                }
                petSkinList.Sort(SortClothesBook);
                for (int i = 0; i < petSkinList.Count; i++)
                {
                    var item = petSkinList[i];
                    var info = new HotfixCurrencyLoopBaseInfo();
                    info.type = 1;
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    // Book rows carry the PetSkinDefinition under "def", while owned rows below
                    // carry a PetSkinInfo under "info".
                    info.hotfixExtendedDict["def"] = item;
                    _heroStateList.Add(info);
                }
            }
            else
            {
                _attrButton.gameObject.SetActive(true);
                var petSkins = PetSkinManager.list;
                if (_tabBar.SelectIndex != 0)
                {
                    petSkins = petSkins.FindAll(p => IsInSeason(_tabBar.SelectIndex, p.def));
                }
                // Order: nonzero petUid first, then higher level, then the same quality and id
                // order used for the book.
                petSkins.Sort(SortClothesList);
                for (int i = 0; i < petSkins.Count; i++)
                {
                    PetSkinInfo item = petSkins[i];
                    var info = new HotfixCurrencyLoopBaseInfo();
                    info.type = 1;
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["info"] = item;
                    _heroStateList.Add(info);
                }
            }
            _noSkinSprite.SetActive(_heroStateList.Count <= 0);
            _listSV.Init(_heroStateList, -1, false);
        }

        private bool IsInSeason(int season, PetSkinDefinition def)
        {
            // A skin's season comes from the pet definition found by its cultivateUids at
            // PetSkinDefined.MinQuality; if none is found, the skin matches no season tab.
            var define = PetUpgradeDefined.GetInstance().GetPetDefByCultivateUidAndQuality(def.cultivateUids, (uint)PetSkinDefined.MinQuality);
            if (define != null && define.seasonId == season)
            {
                return true;
            }
            return false;
        }

        public int SortClothesList(PetSkinInfo a, PetSkinInfo b)
        {
            // A negative result puts a first. Example: a with petUid 7 and b with petUid 0 gives
            // -1, so a comes before b whatever their levels.
            if (a.petUid != 0 && b.petUid == 0)
            {
                return -1;
            }
            else
            if (a.petUid == 0 && b.petUid != 0)
            {
                return 1;
            }
            else
            {
                if (a.level > b.level)
                {
                    return -1;
                }
                else
                if (a.level < b.level)
                {
                    return 1;
                }
                else
                {
                    return SortClothesBook(a.def, b.def);
                }
            }
        }

        private int SortClothesBook(PetSkinDefinition a, PetSkinDefinition b)
        {
            // Higher quality sorts first, then lower id: quality 4 precedes quality 3, and at
            // equal quality id 12 precedes id 30. Returns 0 only when quality and id both match.
            if (a.quality > b.quality)
            {
                return -1;
            }
            else
            if (a.quality < b.quality)
            {
                return 1;
            }
            else
            {
                if (a.id > b.id)
                {
                    return 1;
                }
                else
                if (a.id < b.id)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }

        public override void Start()
        {

        }
    }
}
