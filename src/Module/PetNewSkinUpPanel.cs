/*
 * Lets the player upgrade one pet skin by spending other skins as material. Init fills the name,
 * description, quality, pet name and model for a PetSkinInfo and shows the current attributes. The
 * first press of the up button opens PetNewSkinSelectPanel with level-1 skins of the required id.
 * Its callback, OnConfirm, stores the picks in _cost and sets _lvNext, which switches the panel
 * into a preview of next-level values. A second press sends the upgrade. Any material skin with a
 * nonzero petUid is first sent a skin-down request, and _flag marks that OnPetSkinDown must send
 * the upgrade once all of them read zero. PetNewSkinUpAttr draws one attribute row with its
 * current and optional next value.
 */
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Pet;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class PetNewSkinUpPanel : IGameHotFixPanelInterface
    {
        private UILabel _petNameLabel;
        private UIPetModelView _loader;
        private UILabel _nameLabel;
        private UILabel _desLabel;
        private UILabel _qualityLabel;
        private UILabel _levelLabel;
        
        private UILabel _levelNextLabel;
        
        private UIGrid _attrGrid;
        /// <summary>
        /// One row per child already placed under AttrGrid; attributes beyond this count are not
        /// shown.
        /// </summary>
        private List<PetNewSkinUpAttr> _attrList = new List<PetNewSkinUpAttr>();
        
        private UIGrid _grid;
        private UnityEngine.GameObject _upButton;
        private UnityEngine.GameObject _cancelButton;
        private UnityEngine.GameObject _completeSprite;
        private ToggleButton _lockButton;

        private PetSkinInfo _info;
        /// <summary>
        /// Per-level attribute definitions for this skin id; its Count is the level cap used by
        /// RefreshAttr.
        /// </summary>
        private List<PetClothesAttrDefinition> _attrDefList;
        /// <summary>
        /// Next-level definition; non-null means the panel is in preview mode with materials
        /// chosen.
        /// </summary>
        private PetClothesAttrDefinition _lvNext;

        private List<PetSkinInfo> _cost;

        private PetNewSkinSelectInfo _selectInfo;

        /// <summary>
        /// True while skin-down requests are out and the upgrade is waiting on OnPetSkinDown.
        /// </summary>
        private bool _flag;
        public override void Awake()
        {
            _petNameLabel = transform.Find("PetNameLabel").GetComponent<UILabel>();
            _loader = transform.Find("ModelContainer").AddComponent<UIPetModelView>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _qualityLabel = transform.Find("QualityLabel").GetComponent<UILabel>();
            _levelLabel = transform.Find("LevelLabel/PreLabel").GetComponent<UILabel>();
            _levelNextLabel = transform.Find("LevelLabel/NextLabel").GetComponent<UILabel>();

            _attrGrid = transform.Find("AttrGrid").GetComponent<UIGrid>();
            for (int i = 0; i < _attrGrid.transform.childCount; i++)
            {
                var item = _attrGrid.transform.GetChild(i).gameObject.AddComponent<HotfixItem>();
                item.InitWithHotfixName(nameof(PetNewSkinUpAttr));
                var petNewAttr = item.panel as PetNewSkinUpAttr;
                _attrList.Add(petNewAttr);
            }

            _grid= transform.Find("Grid").GetComponent<UIGrid>();
            
            _upButton = (_grid.transform.Find("UpButton")).gameObject;
            _cancelButton = (_grid.transform.Find("CancelButton")).gameObject;
            _lockButton = transform.Find("LockButton").GetComponent<ToggleButton>();
            _completeSprite = transform.Find("CompleteSprite").gameObject;
        }

        /// <summary>
        /// Clears the preview state first; the labels and model are only filled when obj is a
        /// PetSkinInfo.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            _info = null;
            _attrDefList = null;
            _lvNext = null;
            if (obj is PetSkinInfo)
            {
                _info = obj as PetSkinInfo;
                _attrDefList = PetSkinDefined.GetInstance().GetAttrList(_info.id);
                _nameLabel.text = _info.def.name;
                _desLabel.text = _info.def.skinDes;
                _qualityLabel.text = HotNewPetQualityEnum.GetDesPetQuality(_info.def.quality);

                // The pet name shown is the pet definition for the skin's cultivate ids at
                // PetSkinDefined.MinQuality.
                var petDef = PetUpgradeDefined.GetInstance().GetPetDefByCultivateUidAndQuality(_info.def.cultivateUids, (uint)PetSkinDefined.MinQuality);
                if (petDef != null)
                {
                    _petNameLabel.text = petDef.name;
                }
                //模型加载
                _loader.InitNew(_info.def.modelId, 100f, 0, "idle");
                _lockButton.selected = _info.isLock;
                _grid.Reposition();
                RefreshAttr();
            }
        }

        /// <summary>
        /// Draws either the current attributes or the next-level preview, then hides unused rows.
        /// Example: 5 level definitions and level 5 counts as max level, so the complete sprite
        /// shows, any preview is dropped, and both buttons hide.
        /// </summary>
        private void RefreshAttr()
        {
            //满级判断
            if (_attrDefList.Count <= _info.level)
            {
                _completeSprite.SetActive(true);
                _lvNext = null;
            }
            else
            {
                _completeSprite.SetActive(false);
            }
            int j = 0;
            var _def = _info.attrDef;
            if (_lvNext == null)
            {
                _levelNextLabel.gameObject.SetActive(false);
                // Pairs are taken only where both arrays have an entry and a free row remains; j
                // counts rows used.
                for (int i = 0; i < _def.attrType.Length; i++)
                {
                    if (i < _def.attrValue.Length && j < _attrList.Count)
                    {
                        var comp = _attrList[j];
                        comp.gameObject.SetActive(true);
                        comp.Init(_def.attrType[i], _def.attrValue[i]);
                        j++;
                    }
                }
                if (_attrDefList.Count <= _info.level)
                {
                    _upButton.SetActive(false);
                    _cancelButton.SetActive(false);
                }
                else
                {
                    _upButton.SetActive(true);
                    _cancelButton.SetActive(false);
                }
            }
            else
            {
                _levelNextLabel.gameObject.SetActive(true);
                _levelNextLabel.text = _lvNext.level.ToString();
                for (int i = 0; i < _lvNext.attrType.Length; i++)
                {
                    if (i < _lvNext.attrValue.Length && j < _attrList.Count)
                    {
                        var comp = _attrList[j];
                        comp.gameObject.SetActive(true);
                        // When the next level adds an attribute index the current level lacks, the
                        // current value shows as 0.
                        if (i < _info.attrDef.attrValue.Length)
                        {
                            comp.Init(_lvNext.attrType[i], _info.attrDef.attrValue[i], _lvNext.attrValue[i]);
                        }
                        else
                        {
                            comp.Init(_lvNext.attrType[i], 0, _lvNext.attrValue[i]);
                        }
                        j++;
                    }
                }
                // In preview, cancel is offered next to up so the player can drop the chosen
                // materials.
                _upButton.SetActive(true);
                _cancelButton.SetActive(true);
            }
            _levelLabel.text = _info.level.ToString();
            
            //补全显示内容
            for (int i = j; i < _attrList.Count; i++)
            {
                var comp = _attrList[i];
                comp.gameObject.SetActive(false);
            }
            // Reposition runs after the active flags change so the grids lay out only the visible
            // rows.
            _attrGrid.Reposition();
            _grid.Reposition();
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {

        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_upButton).onClick -= OnUpClick;
            UIEventListener.Get(_cancelButton).onClick -= OnCancelClick;
            UIEventListener.Get(_lockButton.gameObject).onClick -= OnLockClick;
            if (_selectInfo != null)
            {
                _selectInfo.OnConfirm -= OnConfirm;
            }
            PetSkinManager.OnSkinLock -= OnSkinLock;
            PetSkinManager.OnSkinUp -= OnSkinUp;
            PetSkinManager.OnPetSkinDown -= OnPetSkinDown;
        }

        /// <summary>
        /// OnPetSkinDown is not subscribed here; OnUpClick adds it only while an upgrade waits on
        /// skin-down replies.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_upButton).onClick += OnUpClick;
            UIEventListener.Get(_cancelButton).onClick += OnCancelClick;
            UIEventListener.Get(_lockButton.gameObject).onClick += OnLockClick;
            PetSkinManager.OnSkinLock += OnSkinLock;
            PetSkinManager.OnSkinUp += OnSkinUp;
        }

        /// <summary>
        /// Matches by reference to the shown skin; a finished upgrade leaves preview mode and
        /// redraws at the new level.
        /// </summary>
        private void OnSkinUp(PetSkinInfo info)
        {
            if (_info != null && _info == info)
            {
                _lvNext = null;
                RefreshAttr();
            }
        }

        private void OnSkinLock(PetSkinInfo info)
        {
            if (_info != null && _info == info)
            {
                _lockButton.selected = _info.isLock;
            }
        }

        /// <summary>
        /// Only sends the request; the toggle is updated when OnSkinLock fires for this skin.
        /// </summary>
        private void OnLockClick(UnityEngine.GameObject go)
        {
            PetSkinManager.ReqLock(_info);
        }

        /// <summary>
        /// Leaves preview mode and forgets the chosen materials without any request.
        /// </summary>
        private void OnCancelClick(UnityEngine.GameObject go)
        {
            _flag = false;
            _lvNext = null;
            _cost = null;
            RefreshAttr();
        }

        /// <summary>
        /// Removes OnPetSkinDown at the start, so a press while _flag is set clears the flag and
        /// returns, dropping the pending upgrade. Outside preview mode the press opens material
        /// selection instead.
        /// </summary>
        private void OnUpClick(UnityEngine.GameObject go)
        {
            PetSkinManager.OnPetSkinDown -= OnPetSkinDown;
            if (_lvNext != null)
            {
                if (_flag)
                {
                    _flag = false;
                    return;
                }
                // Every material with a nonzero petUid gets a skin-down request for its pet. The
                // handler is re-added once, before the first request, and the upgrade then waits
                // for OnPetSkinDown.
                for (int i = 0; i < _cost.Count; i++)
                {
                    if (_cost[i].petUid != 0)
                    {
                        if (!_flag)
                        {
                            PetSkinManager.OnPetSkinDown -= OnPetSkinDown;
                            PetSkinManager.OnPetSkinDown += OnPetSkinDown;
                            
                        }
                        PetSkinManager.ReqSkinDown(_cost[i], PetNewManager.GetPetInfoByUid(_cost[i].petUid));
                        _flag = true;
                    }
                }
                // With no material needing a skin-down, the upgrade is requested at once.
                if (!_flag)
                {
                    PetSkinManager.ReqSkinUp(_info, _cost);
                }
            }
            else
            {
                _flag = false;
                // _selectInfo is created once and reused. The -= before += keeps OnConfirm
                // subscribed only once across repeated opens.
                if (_selectInfo == null)
                {
                    _selectInfo = new PetNewSkinSelectInfo();
                    _selectInfo.maxTips = LangDefined.GetText("装束选择数量已满足条件");
                }
                _selectInfo.max = 0;
                var skinDef = _info.attrDef;
                _selectInfo.max = skinDef.num;
                var costId = skinDef.cost;
                _selectInfo.OnConfirm -= OnConfirm;
                _selectInfo.OnConfirm += OnConfirm;
                // Candidates are level-1 skins whose id equals the level's cost id, minus the skin
                // being upgraded. Example: cost 7 and num 2 lists every level-1 skin of id 7 and
                // needs 2 picks.
                _selectInfo.selectList = PetSkinManager.list.FindAll(p => p.id == costId && (p.level == 1));
                _selectInfo.selectList.Remove(_info);
                UIManager.ShowModule("PetNewSkinSelectPanel", _selectInfo);
            }
        }

        /// <summary>
        /// Ignores its arguments and rechecks all materials. It returns while any still has a
        /// nonzero petUid, and on the reply where none do, it requests the upgrade and
        /// unsubscribes.
        /// </summary>
        private void OnPetSkinDown(Dalnoro.App.PetNewInfo arg1, PetSkinInfo arg2)
        {
            if (_flag && _lvNext != null && _cost != null)
            {
                for (int i = 0; i < _cost.Count; i++)
                {
                    if (_cost[i].petUid != 0)
                    {
                        return;
                    }
                }
                PetSkinManager.ReqSkinUp(_info, _cost);
                _flag = false;
                PetSkinManager.OnPetSkinDown -= OnPetSkinDown;
            }
        }
        /// <summary>
        /// _cost is stored even when too few skins were picked, but preview starts only when the
        /// count reaches max and a definition for level + 1 exists. Example: level 2 looks up level
        /// 3.
        /// </summary>
        private void OnConfirm(List<PetSkinInfo> cost)
        {
            _cost = cost;
            if (_cost != null && _cost.Count >= _selectInfo.max)
            {
                _lvNext = PetSkinDefined.GetInstance().GetAttrDef(_info.id, (byte)(_info.level + 1));
                if (_lvNext != null)
                {
                    RefreshAttr();
                }
            }
        }
        public override void Start()
        {
        }
    }

    /// <summary>
    /// One attribute row: the name from the attribute definition, the current value, and an
    /// optional next value.
    /// </summary>
    public class PetNewSkinUpAttr : IGameHotFixItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _preLabel;
        private UILabel _nextLabel;
        public override void Awake()
        {
             _nameLabel = transform.Find("Label").GetComponent<UILabel>();
             _preLabel = transform.Find("PreLabel").GetComponent<UILabel>();
             _nextLabel = transform.Find("NextLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Values are formatted by AttributeDefined.GetShowValue. A next of 0, the default, hides
        /// the next label, so a real next value of 0 cannot be shown.
        /// </summary>
        public void Init(string type, float value, float next = 0)
        {
            var attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(type);
            _nameLabel.text = attrDef.typeName;
            _preLabel.text = AttributeDefined.GetInstance().GetShowValue(attrDef, value);
            if (next != 0)
            {
                _nextLabel.gameObject.SetActive(true);
                _nextLabel.text = AttributeDefined.GetInstance().GetShowValue(attrDef, next);
            }
            else
            {
                _nextLabel.gameObject.SetActive(false);
            }
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            
        }

        public override void OnEnable()
        {
            
        }

        public override void Start()
        {
            
        }
    }
}
