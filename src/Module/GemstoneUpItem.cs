/*
 * Backs one selectable material slot in a gemstone upgrade list: it shows an item or equipment
 * icon with a "used/owned" count and lets the player raise or lower how many of that material are
 * allocated. Init takes the slot's GemstoneUpItemInfo out of the loop-list data, and RefreshUI
 * draws it. Add and remove clicks change useCount in place and raise the static OnChange. Holding
 * either button repeats the step on a Tick timer that speeds up the longer it is held.
 * Subscriptions to buttons and to item, equipment and lock events exist only between OnEnable and
 * OnDisable.
 */
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GemstoneUpItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Static and shared by every slot: subscribers hear one call each time any slot's useCount
        /// is changed by a click, a long-press step or a lock reset, with no slot identity passed
        /// along.
        /// </summary>
        public static Action OnChange;
        private static void DispatchChange()
        {
            if (OnChange != null)
            {
                OnChange();
            }
        }

        private CommonIcon _icon;
        private GameObject _removeButton;
        private GameObject _addButton;
        private GameObject _lockFlag;
        private GemstoneUpItemInfo _info;
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        public override void Awake()
        {
            _removeButton = gameObject.transform.Find("RemoveButton").gameObject;
            _addButton = gameObject.transform.Find("AddButton").gameObject;
            _lockFlag = gameObject.transform.Find("LockFlag").gameObject;
        }

        /// <summary>
        /// The icon component is added only on the first Init, so later Init calls on the same
        /// object reuse it. _info is replaced only when the extended dictionary exists; otherwise
        /// it keeps its earlier value.
        /// </summary>
        public override void Init(object obj)
        {
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(this.gameObject);
            }

            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            if (_baseInfo.hotfixExtendedDict != null)
            {
                _info = _baseInfo.hotfixExtendedDict["info"] as GemstoneUpItemInfo;
            }

            // Clears any long-press repeat left from earlier data, so a re-initialised slot does
            // not keep stepping a count that now belongs to a different info.
            _addState = false;
            _removeState = false;
            _addTime = 0;
            _removeTime = 0;
            Qingame.Utils.Tick.RemoveTimeoutInvoke(AddLongPress);
            Qingame.Utils.Tick.RemoveTimeoutInvoke(RemoveLongPress);
            // Long-press tips and quick-add share the add button's long press: tips are registered
            // only when quick-add is off, and OnAddLongPress returns early in that case, so one
            // gesture never does both.
            SetTips(!HotfixPlayerPrefsUtil.isGemUpQuickAdd);
        }

        /// <summary>
        /// Picks the tips skin from the info kind: an item takes priority over equipment, and with
        /// neither, or with isTips false, any earlier registration on the add button is removed.
        /// </summary>
        public void SetTips(bool isTips)
        {
            if (isTips&&_info!=null)
            {
                if(_info.itemInfo!=null)
                {
                    TipsManager.Register(Enums.TipsTriggerType.LongClick, "ItemTipsSkin", _addButton, 0, new object[] {_info.itemInfo,true  });
                }
                else if(_info.equipInfo!=null)
                {
                    TipsManager.Register(Enums.TipsTriggerType.LongClick, "EquipTipsSkin", _addButton, 0, _info.equipInfo);
                }
                else
                {
                    TipsManager.UnRegister(_addButton);
                }
            }
            else
            {
                TipsManager.UnRegister(_addButton);
            }
        }

        public override void OnDestory()
        {
            Qingame.Utils.Tick.RemoveTimeoutInvoke(AddLongPress);
            Qingame.Utils.Tick.RemoveTimeoutInvoke(RemoveLongPress);
        }

        /// <summary>
        /// Undoes every subscription made in OnEnable and cancels pending repeats, so a hidden slot
        /// neither reacts to global manager events nor keeps stepping.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_removeButton).onClick -= OnRemoveClick;
            UIEventListener.Get(_addButton).onClick -= OnAddClick;
            UIEventListener.Get(_addButton).onLongPress -= OnAddLongPress;
            UIEventListener.Get(_removeButton).onLongPress -= OnRemoveLongPress;
            ItemManager.OnCountChange -= OnCountChange;
            EquipManager.OnEquipAddEvent -= OnEquipAddEvent;
            EquipManager.OnEquipRemoveEvent -= OnEquipRemoveEvent;
            GemstoneManager.OnLockGemstone -= OnLockGemstone;
            Qingame.Utils.Tick.RemoveTimeoutInvoke(AddLongPress);
            Qingame.Utils.Tick.RemoveTimeoutInvoke(RemoveLongPress);
            _addState = false;
            _removeState = false;
            _addTime = 0;
            _removeTime = 0;
            TipsManager.UnRegister(_addButton);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_removeButton).onClick += OnRemoveClick;
            UIEventListener.Get(_addButton).onClick += OnAddClick;
            UIEventListener.Get(_addButton).onLongPress += OnAddLongPress;
            UIEventListener.Get(_removeButton).onLongPress += OnRemoveLongPress;
            ItemManager.OnCountChange += OnCountChange;
            EquipManager.OnEquipAddEvent += OnEquipAddEvent;
            EquipManager.OnEquipRemoveEvent += OnEquipRemoveEvent;
            GemstoneManager.OnLockGemstone += OnLockGemstone;
        }

        /// <summary>
        /// Locking an item that already has units allocated drops its allocation to zero and
        /// notifies listeners; the lock flag is redrawn whether or not the count changed.
        /// </summary>
        private void OnLockGemstone(uint itemId)
        {
            if (_info != null && _info.itemInfo != null && _info.itemInfo.itemId == itemId)
            {
                if (HotItemInfoEx.IsLock(_info.itemInfo) && _info.useCount > 0)
                {
                    _info.useCount = 0;
                    DispatchChange();
                }
                RefreshUI();
            }
        }
        private bool _addState;
        private bool _removeState;
        private float _addTime;
        private float _removeTime;
        /// <summary>
        /// Only the press edge (not pressed before, pressed now) starts the repeat chain; releasing
        /// clears the accumulated time and cancels the pending timeout.
        /// </summary>
        private void OnRemoveLongPress(GameObject go, bool state)
        {
            if (!_removeState && state)
            {
                //开始按检测已使用数
                RemoveLongPress();
            }
            _removeState = state;
            if (!_removeState)
            {
                _removeTime = 0;
                Qingame.Utils.Tick.RemoveTimeoutInvoke(RemoveLongPress);
            }
        }

        /// <summary>
        /// Each step removes one unit and schedules itself again; the chain stops once useCount
        /// reaches zero, which also resets the pressed state.
        /// </summary>
        private void RemoveLongPress()
        {
            if (_info.useCount <= 0)
            {
                _removeState = false;
                _removeTime = 0;
                return;
            }
            OnRemoveClick(null);
            // _addTime and _removeTime count steps in 0.15 units rather than real seconds: the
            // first repeats come every 0.13 s, and once the counter reaches 1.5, after about ten
            // steps, the interval drops to 0.05 s.
            _removeTime += 0.15f;
            if (_removeTime >= 1.5f)
            {
                Qingame.Utils.Tick.AddTimeoutInvoke(RemoveLongPress, 0.05f);
            }
            else
            {
                Qingame.Utils.Tick.AddTimeoutInvoke(RemoveLongPress, 0.13f);
            }
        }
        /// <summary>
        /// A press is ignored when quick-add is off or the item is locked, so no chain starts; a
        /// release is always handled and stops any running chain.
        /// </summary>
        private void OnAddLongPress(GameObject go, bool state)
        {
            if (state)
            {
                if (!HotfixPlayerPrefsUtil.isGemUpQuickAdd)
                {
                    return;
                }
                if (_info.itemInfo!=null&&HotItemInfoEx.IsLock(_info.itemInfo))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("已锁定,无法添加"), 1);
                    return;
                }
            }
            if (!_addState && state)
            {
                //开始按检测已使用数
                AddLongPress();
            }
            _addState = state;
            if (!_addState)
            {
                _addTime = 0;
                Qingame.Utils.Tick.RemoveTimeoutInvoke(AddLongPress);
            }
        }

        /// <summary>
        /// Stops the chain, with a tip, when the panel reports maximum experience, or silently once
        /// every owned unit is allocated (useCount equals count).
        /// </summary>
        private void AddLongPress()
        {
            if (GemstoneUpPanel.IsMax)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("经验已满"), 1);
                _addState = false;
                _addTime = 0;
                return;
            }
            if (_info.useCount >= _info.count)
            {
                _addState = false;
                _addTime = 0;
                return;
            }
            OnAddClick(null);
            _addTime += 0.15f;
            if (_addTime >= 1.5f)
            {
                Qingame.Utils.Tick.AddTimeoutInvoke(AddLongPress, 0.05f);
            }
            else
            {
                Qingame.Utils.Tick.AddTimeoutInvoke(AddLongPress, 0.13f);
            }
        }

        private void OnEquipRemoveEvent(EquipInfo info)
        {
            if (info == _info.equipInfo)
            {
                RefreshNum();
            }
        }

        private void OnEquipAddEvent(EquipInfo info, bool arg2)
        {
            if (info == _info.equipInfo)
            {
                RefreshNum();
            }
        }

        /// <summary>
        /// Refreshes only when the changed item id matches this slot; the new total is shown from
        /// _info.count, which this slot does not update itself.
        /// </summary>
        private void OnCountChange(uint id, long arg2)
        {
            if (id == _info.id)
            {
                RefreshNum();
            }
        }

        /// <summary>
        /// Checks run in order: locked item, then full experience, then no units left. For example,
        /// with count 3 and useCount 3 the click does nothing; with useCount 2 it becomes 3, the
        /// label reads "3/3" and listeners are told.
        /// </summary>
        private void OnAddClick(GameObject go)
        {
            if (_info.itemInfo != null && HotItemInfoEx.IsLock(_info.itemInfo))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已锁定,无法添加"), 1);
                return;
            }
            if (GemstoneUpPanel.IsMax)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("经验已满"), 1);
                return;
            }
            if (_info.useCount >= _info.count)
            {
                return;
            }
            _info.useCount++;
            _icon.numLabel = TextUtil.ShowGetNum(_info.useCount) + "/" + TextUtil.ShowGetNum(_info.count);
            if (_info.useCount > 0)
            {
                _removeButton.gameObject.SetActive(true);
            }
            else
            {
                _removeButton.gameObject.SetActive(false);
            }
            DispatchChange();
        }

        private void OnRemoveClick(GameObject go)
        {
            if (_info.useCount <= 0)
            {
                return;
            }
            _info.useCount--;
            _icon.numLabel = TextUtil.ShowGetNum(_info.useCount) + "/" + TextUtil.ShowGetNum(_info.count);
            if (_info.useCount > 0)
            {
                _removeButton.gameObject.SetActive(true);
            }
            else
            {
                _removeButton.gameObject.SetActive(false);
            }
            DispatchChange();
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        /// <summary>
        /// Equipment is checked before items; equipment never shows the lock flag, and an item's
        /// flag follows its current lock state.
        /// </summary>
        public override void RefreshUI()
        {
            if (_info.equipInfo != null)
            {
                _icon.Init(_info.equipInfo);
                _lockFlag.SetActive(false);
            }
            else if (_info.itemInfo != null)
            {
                _icon.Init(_info.itemInfo);
                _lockFlag.SetActive(HotItemInfoEx.IsLock(_info.itemInfo));
            }
            RefreshNum();
        }

        /// <summary>
        /// The remove button is shown only while at least one unit is allocated.
        /// </summary>
        private void RefreshNum()
        {
            _icon.numLabel = TextUtil.ShowGetNum(_info.useCount) + "/" + TextUtil.ShowGetNum(_info.count);
            if (_info.useCount > 0)
            {
                _removeButton.gameObject.SetActive(true);
            }
            else
            {
                _removeButton.gameObject.SetActive(false);
            }
        }

        public override void Start()
        {
        }
    }
}
