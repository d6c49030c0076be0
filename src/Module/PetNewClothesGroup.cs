/*
 * Panel for a pet's skins: a scrolling list built from the pet definition's cultivate uids, and a
 * detail area for the selected entry with wear, take-off and upgrade buttons and attribute rows.
 * Init stores the pet and builds the list through RefreshList. Selecting a list item sets either
 * _petSkinInfo (an owned skin) or _petSkinDef (a skin with no owned copy), and RefreshUI redraws
 * the detail area from whichever one is set. Button clicks send requests to PetSkinManager, and
 * its wear, take-off and upgrade events redraw the detail area when they concern the selected
 * skin. OnEnable attaches every handler and OnDisable removes them.
 */
using System;
using System.Collections.Generic;

using Qingame.Sproto;
using UnityEngine;

using Dalnoro.App;
using Dalnoro.App.Pet;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class PetNewClothesGroup : IGameHotFixItemInterface
    {
        
        public Action<uint> OnSkinDefClick;

        /// <summary>
        /// Item template handed to the scroll view when Init configures it. It has to be assigned
        /// before the first Init.
        /// </summary>
        public GameObject PetNewClothesItem;

        private GameObject _noSprite;
        private GameObject _container;
        private UILabel _nameLabel;
        private UILabel _desLabel;
        private GameObject _wearDownButton;
        private GameObject _upgradeButton;
        private GameObject _wearUpButton;
        private GameObject _weared;
        private UILabel _wearedLabel;
        private UIGrid _grid;
        private UIGrid _attrGrid;

        private HotfixCurrencyLoopScrollView _listSV;

        private PetNewInfo _currentPetInfo; //当前宠物信息
        private PetSkinInfo _petSkinInfo; //选中的皮肤信息 
        private PetSkinDefinition _petSkinDef; //选中的皮肤定义

        /// <summary>
        /// One wrapper for each child already placed under AttrGrid. Their count caps how many
        /// attributes RefreshUI can show.
        /// </summary>
        private List<PetNewClothesAttr> _attrList =new List<PetNewClothesAttr>();

       
        public override void Awake()
        {
            _noSprite = transform.Find("NoSprite").gameObject;
            _container = transform.Find("Container").gameObject;
            _nameLabel = _container.transform.Find("NameLabel").GetComponent<UILabel>();
            _desLabel = _container.transform.Find("DesLabel").GetComponent<UILabel>();
            _attrGrid = _container.transform.Find("AttrGrid").GetComponent<UIGrid>();
            // Each existing child of AttrGrid gets a HotfixItem that loads PetNewClothesAttr by
            // its type name. The number of rows is fixed by the scene layout, not by data.
            for (int i = 0; i < _attrGrid.transform.childCount; i++)
            {
                HotfixItem item = _attrGrid.transform.GetChild(i).AddComponent<HotfixItem>();
                _attrList.Add(item.InitWithHotfixName(typeof(PetNewClothesAttr).Name).panel as PetNewClothesAttr);
            }
            _wearDownButton = _container.transform.Find("WearDownButton").gameObject;
            _upgradeButton = _container.transform.Find("UpgradeButton").gameObject;
            _grid = _container.transform.Find("Grid").GetComponent<UIGrid>();
            _wearUpButton = _grid.transform.Find("WearUpButton").gameObject;
            _weared = _grid.transform.Find("Weared").gameObject;
            _wearedLabel = _weared.transform.Find("WearedLabel").GetComponent<UILabel>();
            _listSV = _container.transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _listSV.GetComponent<UIPanel>().addOrder = 1;
            // Places the scroll view's panel one depth above the nearest parent UIPanel, so the
            // list renders above that panel. A parent UIPanel has to exist when Awake runs.
            _listSV.GetComponent<UIPanel>().depth = gameObject.GetComponentInParent<UIPanel>().depth + 1;
        }

        /// <summary>
        /// 实际进行的初始化
        /// </summary>
        public void Init(PetNewInfo info)
        {
            // The selection is cleared on every Init, so a skin selected for a previous pet does
            // not remain the selection.
            _petSkinInfo = null;
            _petSkinDef = null;
            // The scroll view is configured only once, while itemPrefab is still unset. Later
            // calls to Init reuse that layout and only rebuild the data.
            if (_listSV.itemPrefab == null)
            {
                //初始化列表
                UIGrid grid = _listSV.transform.Find("Grid").GetComponent<UIGrid>();
                if (grid != null)
                {
                    // A grid with maxPerLine 0 gets three entries per line, otherwise its own
                    // maxPerLine; both cases use the grid's cell size. Without a Grid component,
                    // the list falls back to 200 by 100 cells, three per line.
                    if (grid.maxPerLine == 0)
                    {
                        _listSV.ConfigScrollView(PetNewClothesItem, ArrangeDirection.VERTICAL, grid.cellWidth,grid.cellHeight,0,3,true);
                    }
                    else
                    {
                        _listSV.ConfigScrollView(PetNewClothesItem, ArrangeDirection.VERTICAL, grid.cellWidth,grid.cellHeight,0,grid.maxPerLine,true);
                    }
                }
                else
                {
                    _listSV.ConfigScrollView(PetNewClothesItem, ArrangeDirection.VERTICAL, 200,100,0,3,true);
                }
                
            }
            _currentPetInfo = info;
            RefreshList();
        }

        /// <summary>
        /// Builds the list order. Owned skins come first, grouped in the order the definitions are
        /// returned and sorted by level within each definition, and any skin worn by this pet is
        /// inserted at the front. Definitions with no owned copy follow as not-owned entries.
        /// Example: def1 owns A (level 3) and B (level 1), def2 owns nothing, and def3 owns C
        /// (level 2), which this pet wears. skinInfos is [A, B, C], loopInfos becomes [C, A, B],
        /// and def2 is then appended.
        /// </summary>
        private void RefreshList(PetSkinInfo selectInfo = null)
        {
            // With no pet, the panel shows the NoSprite placeholder in place of the container.
            if (_currentPetInfo == null)
            {
                _container.SetActive(false);
                _noSprite.SetActive(true);
                return;
            }
            List<PetSkinDefinition> cultivateSkinDefs = PetSkinDefined.GetInstance().GetDefListByCultivateUids(_currentPetInfo.definition.cultivateUids);
            // An empty skin list for the pet's cultivate uids also shows the placeholder in place
            // of the container.
            if (cultivateSkinDefs.Count > 0)
            {
                _container.SetActive(true);
                _noSprite.SetActive(false);
                List<HotfixCurrencyLoopBaseInfo> loopInfos = new List<HotfixCurrencyLoopBaseInfo>();
                List<PetSkinInfo> skinInfos = new List<PetSkinInfo>();
                List<PetSkinDefinition> skinDefs = new List<PetSkinDefinition>();
                int selectIndex = 0;
                for (int i = 0; i < cultivateSkinDefs.Count; i++)
                {
                    PetSkinDefinition def = cultivateSkinDefs[i];
                    List<PetSkinInfo> infos = PetSkinManager.GetListById(def.id);
                    // A definition with at least one owned copy adds all its copies. A definition
                    // with none is kept in skinDefs, to be appended after the owned entries.
                    if (infos.Count > 0)
                    {
                        infos.Sort(SkinSort);
                        skinInfos.AddRange(infos);
                    }
                    else
                    {
                        skinDefs.Add(def);
                    }
                }
                for (int i = 0; i < skinInfos.Count; i++)
                {
                    HotfixCurrencyLoopBaseInfo loopInfo = new HotfixCurrencyLoopBaseInfo();
                    loopInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    loopInfo.hotfixExtendedDict["info"] = skinInfos[i];
                    // The loop uid is the skin uid, which the selection lookup below matches
                    // against.
                    loopInfo.uid = skinInfos[i].uid;
                    if (skinInfos[i].petUid == _currentPetInfo.uid)
                    {
                        loopInfos.Insert(0,loopInfo);
                    }
                    else
                    {
                        loopInfos.Add(loopInfo);
                    }
                }
                
                // The lookup runs before the not-owned entries are appended, so it can only land
                // on an owned skin. A missing or zero-uid selectInfo, or a uid no longer in the
                // list, selects index 0.
                if (selectInfo != null && selectInfo.uid != 0)
                {
                    selectIndex = loopInfos.FindIndex((HotfixCurrencyLoopBaseInfo p) => p.uid == selectInfo.uid);
                    if (selectIndex < 0)
                    {
                        selectIndex = 0;
                    }
                }
                for (int i = 0; i < skinDefs.Count; i++)
                {
                    HotfixCurrencyLoopBaseInfo loopInfo = new HotfixCurrencyLoopBaseInfo();
                    loopInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    // Not-owned entries carry only the definition under the "def" key, and their
                    // uid is not set.
                    loopInfo.hotfixExtendedDict["def"] = skinDefs[i];
                    loopInfos.Add(loopInfo);
                }
                _listSV.Init(loopInfos, selectIndex);
            }
            else
            {
                _container.SetActive(false);
                _noSprite.SetActive(true);
            }
        }

        /// <summary>
        /// Comparer for List.Sort that puts higher levels first: level 5 against level 2 returns
        /// -1, so the level 5 skin comes earlier. Equal levels return 0, and List.Sort does not
        /// keep their original order.
        /// </summary>
        private int SkinSort(PetSkinInfo x, PetSkinInfo y)
        {
            if (x.level < y.level)
            {
                return 1;
            }
            if (x.level > y.level)
            {
                return -1;
            }
            return 0;
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            // Removes every handler attached in OnEnable, so a disabled panel does not react to
            // clicks or to PetSkinManager events.
            _listSV.OnItemSelectEvent -= OnItemSelectEvent;
            UIEventListener.Get(_wearUpButton).onClick -= OnWearClick;
            UIEventListener.Get(_wearDownButton).onClick -= OnDownClick;
            UIEventListener.Get(_upgradeButton).onClick -= OnUpClick;
            PetSkinManager.OnPetSkinWaer -= OnPetSkinWaer;
            PetSkinManager.OnPetSkinDown -= OnPetSkinDown;
            PetSkinManager.OnSkinUp -= OnSkinUp;
        }

        public override void OnEnable()
        {
            _listSV.OnItemSelectEvent += OnItemSelectEvent;
            UIEventListener.Get(_wearUpButton).onClick += OnWearClick;
            UIEventListener.Get(_wearDownButton).onClick += OnDownClick;
            UIEventListener.Get(_upgradeButton).onClick += OnUpClick;
            PetSkinManager.OnPetSkinWaer += OnPetSkinWaer;
            PetSkinManager.OnPetSkinDown += OnPetSkinDown;
            PetSkinManager.OnSkinUp += OnSkinUp;
        }

        private void OnUpClick(GameObject go)
        {
            // Opens PetNewSkinUpPanel by type name with the selected owned skin. RefreshUI shows
            // this button only when an owned skin is selected.
            UIManager.ShowModule(typeof(PetNewSkinUpPanel).Name,_petSkinInfo);
        }

        private void OnSkinUp(PetSkinInfo info)
        {
            // Only an upgrade of the selected skin is handled. The list is rebuilt with that skin
            // passed in, so it stays selected after re-sorting, because its level can move it
            // within its group.
            if (info == _petSkinInfo)
            {
                RefreshList(_petSkinInfo);
                RefreshUI();
            }
        }

        private void OnPetSkinDown(PetNewInfo arg1, PetSkinInfo info)
        {
            // Take-off and wear events redraw only the detail area, and only when the event names
            // the selected skin. The list is not rebuilt.
            if (info == _petSkinInfo)
            {
                RefreshUI();
            }
        }

        private void OnPetSkinWaer(PetNewInfo arg1, PetSkinInfo info)
        {
            if (info == _petSkinInfo)
            {
                RefreshUI();
            }
        }

        private void OnDownClick(GameObject go)
        {
            // Takes the selected skin off the current pet. RefreshUI shows this button only when
            // the selected skin is worn by this pet.
            PetSkinManager.ReqSkinDown(_petSkinInfo, _currentPetInfo);
        }

        private void OnWearClick(GameObject go)
        {
            // A pet whose definition quality is below PetSkinDefined.MinQuality gets a floating
            // tip naming that minimum quality, and no request is sent.
            if (_currentPetInfo.definition.quality < PetSkinDefined.MinQuality)
            {
                //{0}及以上品质才能穿戴
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}及以上品质才能穿戴"),
                    HotNewPetQualityEnum.GetDesPetQuality(PetSkinDefined.MinQuality)));
                return;
            }
            // A skin already worn by another pet is first taken off that pet. The wear request for
            // the current pet is sent from the take-off request's callback, so the two requests go
            // out in that order.
            if (_petSkinInfo.petUid != 0u)
            {
                PetSkinManager.ReqSkinDown(_petSkinInfo, PetNewManager.GetPetInfoByUid(_petSkinInfo.petUid), () =>
                {
                    PetSkinManager.ReqSkinWear(_currentPetInfo, _petSkinInfo);
                });
            }
            else
            {
                PetSkinManager.ReqSkinWear(_currentPetInfo, _petSkinInfo);
            }
        }

        /// <summary>
        /// item点击事件
        /// </summary>
        /// <param name="go"></param>
        /// <param name="arg2"></param>
        private void OnItemSelectEvent(GameObject go, bool arg2)
        {
            HotfixCurrencyLoopBaseItem item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            // Only items whose loaded panel is a PetNewClothesItem are handled. Clicking the entry
            // that is already shown changes nothing. Switching between an owned and a not-owned
            // entry clears the other field, so RefreshUI takes the matching branch. The second
            // argument is not read.
            if (item != null && item.panel is PetNewClothesItem)
            {
                PetNewClothesItem petNewClothesItem = item.panel as PetNewClothesItem;
                if (petNewClothesItem.petSkinInfo != null && petNewClothesItem.petSkinInfo != _petSkinInfo)
                {
                    _petSkinInfo = petNewClothesItem.petSkinInfo;
                    _petSkinDef = null;
                    RefreshUI();
                }
                else if (petNewClothesItem.petSkinDef != null && petNewClothesItem.petSkinDef != _petSkinDef)
                {
                    _petSkinInfo = null;
                    _petSkinDef = petNewClothesItem.petSkinDef;
                    RefreshUI();
                }
            }
        }

        /// <summary>
        /// 刷新ui
        /// </summary>
        private void RefreshUI()
        {
            // An owned skin takes precedence over a definition. With neither set, only the button
            // grid is repositioned and the labels keep their previous text.
            if (_petSkinInfo != null)
            {
                PetSkinDefinition def = _petSkinInfo.def;
                _desLabel.text = def.skinDes;
                _nameLabel.text = def.name;
                // Three states for an owned skin. If this pet wears it, the panel shows take-off
                // and upgrade. If another pet wears it, the panel shows wear, upgrade and the
                // Weared note. If no pet wears it, the panel shows wear and upgrade.
                if (_petSkinInfo.petUid == _currentPetInfo.uid)
                {
                    _wearDownButton.SetActive(true);
                    _upgradeButton.SetActive(true);
                    _wearUpButton.SetActive(false);
                    _weared.SetActive(false);
                }
                else if (_petSkinInfo.petUid != 0u)
                {
                    _wearDownButton.SetActive(false);
                    _upgradeButton.SetActive(true);
                    _wearUpButton.SetActive(true);
                    _weared.SetActive(true);
                    PetNewInfo petNewInfo = PetNewManager.GetPetInfoByUid(_petSkinInfo.petUid);
                    // If the other pet is not found, the note keeps its previous text.
                    if (petNewInfo != null)
                    {
                        _wearedLabel.text = string.Format(LangDefined.GetText("已装备给{0} Lv.{1}"), petNewInfo.definition.name, petNewInfo.level);
                    }
                }
                else
                {
                    _wearDownButton.SetActive(false);
                    _upgradeButton.SetActive(true);
                    _wearUpButton.SetActive(true);
                    _weared.SetActive(false);
                }

                PetClothesAttrDefinition attrDef = _petSkinInfo.attrDef;
                int attrIndex = 0;
                if (attrDef != null)
                {
                    // Attribute types and values are paired by index. Entries beyond the shorter
                    // array, or beyond the number of rows in _attrList, are skipped. Example: 4
                    // types, 3 values and 5 rows fill 3 rows, and the loop after this hides the
                    // other 2.
                    for (int i = 0; i < attrDef.attrType.Length; i++)
                    {
                        if (i<attrDef.attrValue.Length && attrIndex < _attrList.Count)
                        {
                            PetNewClothesAttr item = _attrList[attrIndex];
                            item.gameObject.SetActive(true);
                            item.Init(attrDef.attrType[i],attrDef.attrValue[i]);
                            attrIndex++;
                        }
                    }
                    
                }
                // Rows left over from a skin with more attributes are hidden here. Without this,
                // they would keep showing stale values.
                for (int i = attrIndex; i < _attrList.Count; i++)
                {
                    _attrList[i].gameObject.SetActive(false);
                }
                // Lays the attribute rows out again after some were shown or hidden.
                _attrGrid.Reposition();
            }
            else if (_petSkinDef != null)
            {
                // A skin with no owned copy shows its name and description, with every action
                // button and the Weared note hidden.
                _desLabel.text = _petSkinDef.skinDes;
                _nameLabel.text = _petSkinDef.name;
                _wearDownButton.SetActive(false);
                _upgradeButton.SetActive(false);
                _wearUpButton.SetActive(false);
                _weared.SetActive(false);
                // The preview attributes come from PetSkinDefined.GetAttrDef with the definition
                // id and 1, the same level the list entry displays for such skins.
                PetClothesAttrDefinition attrDef = PetSkinDefined.GetInstance().GetAttrDef(_petSkinDef.id, 1);
                int attrIndex = 0;
                if (attrDef != null)
                {
                    for (int i = 0; i < attrDef.attrType.Length; i++)
                    {
                        if (i<attrDef.attrValue.Length && attrIndex < _attrList.Count)
                        {
                            PetNewClothesAttr item = _attrList[attrIndex];
                            item.gameObject.SetActive(true);
                            item.Init(attrDef.attrType[i],attrDef.attrValue[i]);
                            attrIndex++;
                        }
                    }
                }
                for (int i = attrIndex; i < _attrList.Count; i++)
                {
                    _attrList[i].gameObject.SetActive(false);
                }
                _attrGrid.Reposition();
            }
            // _grid holds the wear button and the Weared note, so it is laid out again after their
            // visibility changes in either branch.
            _grid.Reposition();
        }
        
        public override void Start()
        {
        }
    }
}
