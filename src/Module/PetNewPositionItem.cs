/*
 * Drives one pit of a pet formation. Awake finds the Model and Name children and the optional
 * NameLabel and SelectBg children. Init with a PetNewInfo stores the pet and shows its model,
 * level and name. Init with null calls Clear. Both paths set the _hasUnit flag, which drag and
 * drop code reads through HasUnit. While the object is enabled, a click on the pit is raised again
 * as OnItemClick with the item itself.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.App.Fight;
using Dalnoro.App.UI;
using System;

namespace Dalnoro.Module{
    public class PetNewPositionItem : IGameHotFixItemInterface {
        public event Action<PetNewPositionItem> OnItemClick;
        private GameObject _back;
        public int index;

        public PetNewInfo petInfo;
        private UIPetModelView _model;
        private UILabel _levelLabel;
        private UILabel _nameLabel;
        private GameObject _nameObject;
        private GameObject _selectBg;

        /// <summary>
        /// True after InitWithParams shows a model and false after Clear. The ShowHeroInfo path
        /// sets it without setting petInfo, so the two can disagree.
        /// </summary>
        private bool _hasUnit;

        /// <summary>
        /// Write-only toggle for the SelectBg highlight. It does nothing when the prefab has no
        /// SelectBg child.
        /// </summary>
        public bool IsSelect {
            set {
                if(_selectBg != null) {
                    _selectBg.SetActive(value);
                }
            }
        }

        public override void Awake() {
            _model = gameObject.transform.Find("Model").AddComponent<UIPetModelView>();
            _nameObject = gameObject.transform.Find("Name").gameObject;
            _levelLabel = _nameObject.transform.Find("LevelLabel").GetComponent<UILabel>();
            // NameLabel and SelectBg are optional children, so their fields may stay null, and
            // later code checks for that.
            if(_nameObject.transform.Find("NameLabel") != null) {
                _nameLabel = _nameObject.transform.Find("NameLabel").GetComponent<UILabel>();
            }

            if(gameObject.transform.Find("SelectBg") != null) {
                _selectBg = gameObject.transform.Find("SelectBg").gameObject;
                _selectBg.SetActive(false);
            }
        }

        public void Init(PetNewInfo info) {
            if (info == null) {
                Clear();
                return;
            }

            petInfo = info;
            RefreshUIWithPetInfo();
        }

        public void Init(ShowHeroInfo info) {
            InitWithParams(info.unitId, 70, info.suitModelId, info.level);
        }

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps one click handler for each enable
        /// cycle.
        /// </summary>
        public override void OnEnable() {
            UIEventListener.Get(gameObject).onClick += OnPetItemClick;
        }

        public override void OnDisable() {
            UIEventListener.Get(gameObject).onClick -= OnPetItemClick;
        }

        private void RefreshUIWithPetInfo() {
            if(petInfo != null) {
                _model.InitNew(petInfo.modelId, 100);
                InitWithParams(petInfo.modelId, 100, 0, petInfo.level);
            }
        }

        private void InitWithParams(uint unitId, float scale = 100, uint suitModelId = 0, uint level = 0) {
            _hasUnit = true;
            _nameObject.SetActive(true);
            _model.InitNew(unitId, scale, suitModelId);
            // Level 12, for example, is shown as ":12".
            _levelLabel.text = string.Format(":{0}", level);
            if (_nameLabel != null)
            {
                // The name is read from petInfo, not from the parameters. A pit filled through the
                // ShowHeroInfo overload therefore shows the name of whatever petInfo it still
                // holds, or an empty name.
                if (petInfo != null && petInfo.definition != null)
                {
                    _nameLabel.text = petInfo.definition.name;
                } else
                {
                    _nameLabel.text = string.Empty;
                }
            }
        }

        private void OnPetItemClick(GameObject go) {
            DispatchPetClick(this);
        }

        private void DispatchPetClick(PetNewPositionItem item) {
            if(OnItemClick != null) {
                OnItemClick(item);
            }
        }
        
        public override void Start() {
            
        }

        public void Clear() {
            petInfo = null;
            _model.Clear();
            _nameObject.SetActive(false);
            _hasUnit = false;
        }

        public bool HasUnit() {
            return _hasUnit;
        }

        public GameObject GetModel() {
            return _model.gameObject;
        }
        
        public override void OnDestory() {
            
        }
    }
}
