/*
 * One dependents slot of a pet: Init stores the slot position, the slot's dependent info and the
 * owning pet, then RefreshUI draws the slot. A slot with no info shows a lock, a slot with uid 0
 * shows an empty marker, and any other slot shows the dependent's model. Locked slots can also
 * show a red point, which RefreshRedPoint decides from the spouse level definition for the
 * position and the player's items. Item count changes and the pet's dependents upgrade event
 * recheck the red point, and take-off events for the same pet redraw the slot.
 */
using Qingame.Sproto;
using UnityEngine;

using Dalnoro.App;
using Dalnoro.App.Pet;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class PetNewDependentsItem : IGameHotFixItemInterface
    {
        private GameObject _lock;
        private GameObject _noPet;
        private GameObject _redPoint;
        private UIPetModelView _loader;

        private uint _pos;
        public uint pos
        {
            get { return _pos; }
        }
        private PetNewDependentsInfo _info;

        public PetNewDependentsInfo info
        {
            get { return _info; }
        }

        private PetNewInfo _petInfo;

        public override void Awake()
        {
            _lock = transform.Find("Lock").gameObject;
            _noPet = transform.Find("NoPet").gameObject;
            _loader = transform.Find("Model").AddComponent<UIPetModelView>();
            _redPoint = transform.Find("RedPoint").gameObject;
        }

        public void Init(uint pos, PetNewDependentsInfo info, PetNewInfo pet)
        {
            _pos = pos;
            _info = info;
            _petInfo = pet;
            RefreshUI();
        }

        private void RefreshUI()
        {
            // A null info means the slot is locked. The model is cleared, and the red point is the
            // only other thing updated.
            if (_info == null)
            {
                _lock.SetActive(true);
                _noPet.SetActive(false);
                _loader.Clear();
                RefreshRedPoint();
                return;
            }

            // A slot with info never shows the red point.
            _redPoint.SetActive(false);
            _lock.SetActive(false);
            if (_info.uid == 0)
            {
                _noPet.SetActive(true);
                _loader.Clear();
            }
            else
            {
                _noPet.SetActive(false);
                // With a non-zero uid but no inner info, the model is left as it was.
                if (_info.info != null)
                {
                    _loader.InitNew(_info.info.modelId,60f);
                }
            }
        }

        private void RefreshRedPoint()
        {
            _redPoint.SetActive(false);
            // The red point appears only for a locked slot of a pet whose mainPetId is 0, and only
            // when a level definition exists for the position.
            if (_info == null && _petInfo != null && _petInfo.mainPetId == 0u)
            {
                NewPetSpouseLevelDefintion levelDef = NewPetSpouseDefined.GetInstance().GetLevelDef(_pos);
                if (levelDef != null)
                {
                    // For a level type above 1, the dependent whose pos is type minus 1 has to
                    // exist, have a definition and have reached its maxLevel. For example, type 3
                    // needs the dependent at pos 2 at its max level, or the red point stays off.
                    if (levelDef.type > 1u)
                    {
                        PetNewDependentsInfo prePos = _petInfo.dependents.Find(p => p.pos == levelDef.type - 1u);
                        if (prePos == null || prePos.def == null || prePos.level < prePos.def.maxLevel)
                        {
                            return;
                        }
                    }
                    // Cost arrays that are missing, or whose lengths differ, leave the red point
                    // off. Otherwise every cost item has to be held in at least its paired amount,
                    // and one shortfall ends the check.
                    if (levelDef.costItems != null && levelDef.costNum != null
                        && levelDef.costItems.Length == levelDef.costNum.Length)
                    {
                        for (int i = 0; i < levelDef.costItems.Length; i++)
                        {
                            uint costItemId = levelDef.costItems[i];
                            uint needCount = levelDef.costNum[i];
                            if (ItemManager.GetItemCount(costItemId) < needCount)
                            {
                                return;
                            }
                        }

                        _redPoint.SetActive(true);
                    }
                }
            }
        }
        
        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            ItemManager.OnCountChange -= OnCountChange;
            PetNewManager.OnUpDependents -= OnUpDependents;
            PetSkinManager.OnPetSkinDown -= OnPetSkinDown;
        }

        public override void OnEnable()
        {
            ItemManager.OnCountChange += OnCountChange;
            PetNewManager.OnUpDependents += OnUpDependents;
            PetSkinManager.OnPetSkinDown += OnPetSkinDown;
        }

        private void OnPetSkinDown(PetNewInfo info,PetSkinInfo arg2)
        {
            // Reacts only when the event names the same pet uid. RefreshUI also rechecks the red
            // point for a locked slot.
            if (_petInfo != null && info != null && _petInfo.uid == info.uid)
            {
                RefreshUI();
            }
        }

        private void OnUpDependents(uint uid, uint arg2)
        {
            // Dependents upgrade events for other pets are ignored. Only the red point is
            // rechecked, not the slot's model.
            if (_petInfo != null && _petInfo.uid == uid)
            {
                RefreshRedPoint();
            }
        }

        private void OnCountChange(uint arg1, long arg2)
        {
            // Any item count change rechecks the red point, whichever item changed and by how
            // much.
            RefreshRedPoint();
        }

        public override void Start()
        {
        }
    }
}
