/*
 * Draws one cell of the medal selection list. Init takes the medal definition from the info's
 * "def" entry, and RefreshUI draws the icon, grays it and shows the lock when the player holds
 * none, and shows the select marker when the medal is worn. A long press opens the item info
 * panel; the owning panel handles plain taps, reading the def property.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class MedalSetSelectItem : IGameHotFixLoopItemInterface
    {
        private GameObject _lock;
        private GameObject _select;
        private ItemIconLoad _icon;
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private ItemDefinition _def;

        public ItemDefinition def { get { return _def; } }

        public override void Awake()
        {
            _icon = gameObject.transform.Find("Icon").AddComponent<ItemIconLoad>();
            _lock = gameObject.transform.Find("Lock").gameObject;
            _select = gameObject.transform.Find("Select").gameObject;
        }


        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // Cleared first so that a recycled cell whose new info has no "def" does not keep the
            // previous medal.
            _def = null;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("def", out object def))
            {
                _def = def as ItemDefinition;
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onLongPress -= OnInfoClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onLongPress += OnInfoClick;
        }

        private void OnInfoClick(GameObject go, bool state)
        {
            // Acts only when the long-press state is true and a definition is set.
            if(_def != null && state)
            {
                UIManager.ShowModule("BagInformationPanel", new ItemInfo() { itemId = _def.id });
            }
        }

        public override void OnItemSelected(bool flag)
        {
            
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            // With no definition, the cell's icon, lock and marker are left as they were.
            if(_def != null)
            {
                _icon.Init(_def.id);
                // True when the bag count is zero or below, and that single value drives both the
                // gray icon and the lock marker.
                bool isUnlock = ItemManager.GetItemCount(_def.id) <= 0;
                _icon.SetGray(isUnlock);
                _lock.SetActive(isUnlock);
                _select.SetActive(HotfixUserManager.IsMedal(_def.id));
            }
        }

        public override void Start()
        {
        }
    }
}
