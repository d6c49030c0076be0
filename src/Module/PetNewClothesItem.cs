/*
 * List entry for one skin: Init reads the entry's data from the loop info's extended dictionary,
 * where the key "info" marks an owned skin and "def" a definition with no owned copy. RefreshUI
 * then draws the card, name and level for whichever one was found. Owned entries also show a lock
 * toggle and a worn flag. While the entry is enabled, both follow PetSkinManager's lock, wear and
 * take-off events.
 */
using Qingame.Sproto;
using UnityEngine;

using Dalnoro.App;
using Dalnoro.App.Pet;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class PetNewClothesItem : IGameHotFixLoopItemInterface
    {
        private GameObject _useFlag;
        private IconLoad _card;
        private GameObject _chooseSprite;
        private UILabel _nameLabel;
        private GameObject _lockSprite;
        private UILabel _levelLabel;
        private GameObject _selectSprite;
        private ToggleButton _lockButton;

        /// <summary>
        /// The group panel's selection handler reads these two fields to decide what the detail
        /// area shows. Init sets at most one of them.
        /// </summary>
        public PetSkinInfo petSkinInfo;
        public PetSkinDefinition petSkinDef;
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        
        public override void Awake()
        {
            Transform trans = gameObject.transform;
            _useFlag = trans.Find("UseFlag").gameObject;
            _card = trans.Find("Card").AddComponent<IconLoad>();
            _chooseSprite = trans.Find("ChooseSprite").gameObject;
            _nameLabel = trans.Find("NameLabel").GetComponent<UILabel>();
            _lockSprite = trans.Find("LockSprite").gameObject;
            _levelLabel = trans.Find("LevelLabel").GetComponent<UILabel>();
            _selectSprite = trans.Find("SelectSprite").gameObject;
            _lockButton = trans.Find("LockButton").AddComponent<ToggleButton>();
        }

        public override void Init(object obj)
        {
            // Both fields are reset first, so data from an earlier Init does not carry over.
            // "info" is checked before "def". A dictionary with neither key, or no dictionary,
            // leaves both fields null, and RefreshUI then changes nothing.
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            petSkinInfo = null;
            petSkinDef = null;
            if (_baseInfo.hotfixExtendedDict != null)
            {
                if (_baseInfo.hotfixExtendedDict.TryGetValue("info",out object info))
                {
                    petSkinInfo = info as PetSkinInfo;
                }
                else if (_baseInfo.hotfixExtendedDict.TryGetValue("def",out object def))
                {
                    petSkinDef = def as PetSkinDefinition;
                }
            }
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            // Removes exactly the handlers attached in OnEnable, so a disabled entry no longer
            // sends lock requests or reacts to skin events.
            UIEventListener.Get(_lockButton).onClick -= OnLockClick;
            PetSkinManager.OnSkinLock -= OnSkinLock;
            PetSkinManager.OnPetSkinDown -= OnPetSkinDown;
            PetSkinManager.OnPetSkinWaer -= OnPetSkinWaer;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_lockButton).onClick += OnLockClick;
            PetSkinManager.OnSkinLock += OnSkinLock;
            PetSkinManager.OnPetSkinDown += OnPetSkinDown;
            PetSkinManager.OnPetSkinWaer += OnPetSkinWaer;
        }

        private void OnPetSkinWaer(PetNewInfo arg1, PetSkinInfo info)
        {
            // Every wear event refreshes the flag from this entry's own skin, whichever skin the
            // event names. Take-off events, by contrast, only refresh the entry whose skin
            // matches.
            if (petSkinInfo != null)
            {
                _useFlag.SetActive(petSkinInfo.petUid != 0u);
            }
        }

        private void OnPetSkinDown(PetNewInfo arg1, PetSkinInfo info)
        {
            if (petSkinInfo != null && info == petSkinInfo)
            {
                _useFlag.SetActive(petSkinInfo.petUid != 0u);
            }
        }

        private void OnSkinLock(PetSkinInfo info)
        {
            // The event is matched against this entry's skin, and the toggle is then read from
            // that skin's own isLock.
            if (petSkinInfo != null && info == petSkinInfo)
            {
                _lockButton.selected = petSkinInfo.isLock;
            }
        }

        private void OnLockClick(GameObject go)
        {
            // Entries with no owned copy hide the lock button in RefreshUI, and this null check
            // also stops a request for them.
            if (petSkinInfo != null)
            {
                PetSkinManager.ReqLock(petSkinInfo);
            }
        }

        public override void OnItemSelected(bool flag)
        {
            _selectSprite.SetActive(flag);
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        /// <summary>
        /// Entries with no owned copy show the lock sprite, hide the lock button, display level 1
        /// and never show the worn flag. Both kinds load the card icon from the "Icon/UnitCard"
        /// path using the definition's card field.
        /// </summary>
        public override void RefreshUI()
        {
            PetSkinDefinition def = null;
            if (petSkinInfo != null)
            {
                def = petSkinInfo.def;
                _lockSprite.SetActive(false);
                _levelLabel.text = petSkinInfo.level.ToString();
                _lockButton.gameObject.SetActive(true);
                _lockButton.selected = petSkinInfo.isLock;
                // The worn flag shows whenever any pet wears this skin, not only the pet shown in
                // the panel.
                _useFlag.SetActive(petSkinInfo.petUid != 0);
            }
            else if (petSkinDef != null)
            {
                def = petSkinDef;
                _lockSprite.SetActive(true);
                _lockButton.gameObject.SetActive(false);
                _levelLabel.text = "1";
                _useFlag.SetActive(false);
            }

            if (def != null)
            {
                _nameLabel.text = def.name;
                _card.Init("Icon/UnitCard", def.card);
            }
        }

        public override void Start()
        {
            
        }
    }
}
