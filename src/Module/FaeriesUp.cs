/*
 * Builds the rows of a list where the user picks how many of each item or faerie to use, plus a
 * cost display. FaeriesUpCost shows one required item and turns its amount red while the stock is
 * short, refreshing through ItemManager.OnCountChange while enabled. FaeriesUpItem is a recycled
 * loop-list row bound to a FaeriesUpItemInfo taken from the "info" entry of its
 * HotfixCurrencyLoopBaseInfo. Clicks and long presses on its add and remove buttons change
 * useCount and raise the static OnChange so a listener can recompute totals. FaeriesUpItemInfo
 * holds the selected amount, clamped to what is owned, and the experience that one unit gives.
 */
using System;
using Dalnoro.App.Faeries;
using Dalnoro.App.Property;
using Dalnoro.App.Utils;
using Dalnoro.Hotfix;
using Dalnoro.UI;
using Dalnoro.Utils;
using UnityEngine;
using Dalnoro.App.Cache;
using Qingame.Utils;
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    /// <summary>
    /// Cost widget: an item icon plus an amount label that is colored by whether ItemManager holds
    /// enough of the item.
    /// </summary>
    public class FaeriesUpCost : IGameHotFixItemInterface
    {
        /// <summary>
        /// Added to the CostIcon child on the first Init and reused on later calls.
        /// </summary>
        UI.ItemIconLoad _icon;
        UILabel _costLabel;

        uint _id;
        long _num;

        public override void Awake()
        {
            _costLabel = transform.Find("CostLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// An id of 0 means no cost, so IsEnough reports true until Init sets a real id.
        /// </summary>
        public void Clear()
        {
            _id = 0;
        }

        public bool IsEnough()
        {
            if (_id == 0)
                return true;

            if (ItemManager.GetItemCount(_id) >= _num)
                return true;

            return false;
        }

        /// <summary>
        /// Must run after Awake, because RefreshUI writes to _costLabel, which Awake looks up.
        /// </summary>
        public void Init(uint id, long num)
        {
            if (_icon == null)
            {
                _icon = transform.Find("CostIcon").AddComponent<UI.ItemIconLoad>();
            }
            _id = id;
            _num = num;
            _icon.Init(_id);
            RefreshUI();
        }

        private void RefreshUI()
        {
            // For example, owning 3 with _num 5 fails this test, so the label shows the amount in
            // red.
            if (ItemManager.GetItemCount(_id) >= _num)
            {
                _costLabel.text = TextUtil.ShowCostNum(_num);
            }
            else
            {

                _costLabel.text = TextColorUtil.GetRed(TextUtil.ShowCostNum(_num));
            }
        }
        public override void OnDestory()
        {
        }

        /// <summary>
        /// Pairs with the subscription in OnEnable so a disabled widget stops reacting to stock
        /// changes.
        /// </summary>
        public override void OnDisable()
        {
            ItemManager.OnCountChange -= OnCountChange;
        }

        public override void OnEnable()
        {
            ItemManager.OnCountChange += OnCountChange;
        }

        private void OnCountChange(uint id, long arg2)
        {
            if (_id == id)
            {
                RefreshUI();
            }
        }

        public override void Start()
        {
        }
    }

    /// <summary>
    /// One selectable row; it edits the shared FaeriesUpItemInfo in place rather than keeping its
    /// own count.
    /// </summary>
    public class FaeriesUpItem : IGameHotFixLoopItemInterface
    {
        private App.UI.CommonIcon _icon;
        private GameObject _removeButton;
        private GameObject _addButton;

        private FaeriesUpItemInfo _info;
        /// <summary>
        /// Static, so every row shares one event, and a change on any row fires it.
        /// </summary>
        public static Action OnChange;

        private HotfixCurrencyLoopBaseInfo _baseInfo;

        /// <summary>
        /// True while the matching button is held; used to detect the press edge and to stop
        /// repeating.
        /// </summary>
        bool _addState;
        bool _removeState;

        /// <summary>
        /// Accumulated ramp value that grows by 0.15 per repeat no matter how long the actual delay
        /// was.
        /// </summary>
        float _addTime = 0;
        float _removeTime = 0;

        public override void Awake()
        {
            _removeButton = gameObject.transform.Find("RemoveButton").gameObject;
            _addButton = gameObject.transform.Find("AddButton").gameObject;
        }

        public override void Init(object obj)
        {
            if (_icon == null)
            {
                // The icon comes from the pool here and goes back to it in OnDisable, which nulls
                // the field so a later Init fetches a fresh one.
                _icon = GameObjectPoolManager.iconCache.AddComponent(gameObject.transform.Find("Icon").gameObject);
            }

            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;

            if (_baseInfo.hotfixExtendedDict != null)
            {
                _info = _baseInfo.hotfixExtendedDict["info"] as FaeriesUpItemInfo;
            }

            _addState = false;
            _removeState = false;

            _addTime = 0;
            _removeTime = 0;

            // Rows are recycled, so repeat timers scheduled for the previous binding are cancelled
            // before reuse.
            Tick.RemoveTimeoutInvoke(AddLongPress);
            Tick.RemoveTimeoutInvoke(RemoveLongPress);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_removeButton).onClick -= OnRemoveClick;
            UIEventListener.Get(_addButton).onClick -= OnAddClick;
            UIEventListener.Get(_addButton).onLongPress -= OnAddLongPress;
            UIEventListener.Get(_removeButton).onLongPress -= OnRemoveLongPress;
            ItemManager.OnCountChange -= OnCountChange;

            Tick.RemoveTimeoutInvoke(AddLongPress);
            Tick.RemoveTimeoutInvoke(RemoveLongPress);

            _addState = false;
            _removeState = false;

            _addTime = 0;
            _removeTime = 0;

            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon, true);
                _icon = null;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_removeButton).onClick += OnRemoveClick;
            UIEventListener.Get(_addButton).onClick += OnAddClick;
            UIEventListener.Get(_addButton).onLongPress += OnAddLongPress;
            UIEventListener.Get(_removeButton).onLongPress += OnRemoveLongPress;
            ItemManager.OnCountChange += OnCountChange;
        }

        /// <summary>
        /// 删除一个吞噬精灵回调
        /// </summary>
        /// <param name="go"></param>
        /// <param name="state"></param>
        private void OnRemoveLongPress(GameObject go, bool state)
        {
            // Fires the first step only on the change from released to pressed; later true reports
            // while held don't restart the chain.
            if (_removeState == false & state == true)
            {
                RemoveLongPress();
            }
            _removeState = state;

            // On release, the ramp is reset and the pending repeat is cancelled.
            if (_removeState == false)
            {
                _removeTime = 0;

                Tick.RemoveTimeoutInvoke(RemoveLongPress);
            }
        }

        private void RemoveLongPress()
        {
            // Ends the repeat chain without rescheduling once nothing is left to remove.
            if (_info.useCount <= 0)
            {
                _removeState = false;
                _removeTime = 0;
                return;
            }

            OnRemoveClick(null);
            
            // Repeats every 0.13s at first; after about ten steps the total reaches 1.5 and the
            // interval shortens to 0.05s.
            _removeTime += 0.15f;
            if (_removeTime >= 1.5f)
            {
                Tick.AddTimeoutInvoke(RemoveLongPress, 0.05f);
            }
            else
            {
                Tick.AddTimeoutInvoke(RemoveLongPress, 0.13f);
            }
        }

        /// <summary>
        /// 添加一个吞噬精灵回调
        /// </summary>
        /// <param name="go"></param>
        /// <param name="state"></param>
        private void OnAddLongPress(GameObject go, bool state)
        {
            if (_addState == false & state == true)
            {
                AddLongPress();
            }
            _addState = state;

            if (_addState == false)
            {
                _addTime = 0;

                Tick.RemoveTimeoutInvoke(AddLongPress);
            }
        }

        private void AddLongPress()
        {
            // Checks the panel-wide max before each step, so holding the button stops once the cap
            // is hit.
            if (FaeriesUpPanel.IsMax)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("经验已满"), 1f);
                _addState = false;
                _addTime = 0;
                return;
            }

            // Stops repeating once the whole owned amount is selected.
            if (_info.useCount >= _info.count)
            {
                _addState = false;
                _addTime = 0;
                return;
            }

            OnAddClick(null);

            // Same acceleration as the remove side: 0.13s steps, then 0.05s once _addTime reaches
            // 1.5.
            _addTime += 0.15f;
            if (_addTime >= 1.5f)
            {
                Tick.AddTimeoutInvoke(AddLongPress, 0.05f);
            }
            else
            {
                Tick.AddTimeoutInvoke(AddLongPress, 0.13f);
            }
        }

        /// <summary>
        /// When the owned amount changes, the label is redrawn; reading useCount there also clamps
        /// it to the new count.
        /// </summary>
        private void OnCountChange(uint id, long arg2)
        {
            if (id == _info.id)
            {
                RefreshNum();
            }
        }

        /// <summary>
        /// Adds one unit unless the panel is at max or all owned units are already selected, then
        /// updates the label and notifies listeners.
        /// </summary>
        private void OnAddClick(GameObject go)
        {
            if (FaeriesUpPanel.IsMax)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("经验已满"), 1f);
                return;
            }

            if (_info.useCount >= _info.count)
                return;

            _info.useCount += 1;

            if (_info.itemInfo != null)
            {
                // Only item rows show a "used/owned" label, for example 3/10; faerie rows have a
                // count of 1 and show none.
                _icon.numLabel = TextUtil.ShowGetNum(_info.useCount) + "/" + TextUtil.ShowGetNum(_info.count);
            }

            // The remove button is visible only while at least one unit is selected.
            if (_info.useCount > 0)
                _removeButton.gameObject.SetActive(true);
            else
                _removeButton.gameObject.SetActive(false);

            DispatchChange();
        }

        /// <summary>
        /// Removes one unit if any is selected, mirroring OnAddClick.
        /// </summary>
        private void OnRemoveClick(GameObject go)
        {
            if (_info.useCount <= 0)
                return;

            _info.useCount -= 1;
            if (_info.itemInfo != null)
            {
                _icon.numLabel = TextUtil.ShowGetNum(_info.useCount) + "/" + TextUtil.ShowGetNum(_info.count);
            }

            if (_info.useCount > 0)
                _removeButton.gameObject.SetActive(true);
            else
                _removeButton.gameObject.SetActive(false);

            DispatchChange();
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        /// <summary>
        /// Item data takes precedence over faerie data when setting up the icon; nothing is drawn
        /// before Init has fetched an icon.
        /// </summary>
        public override void RefreshUI()
        {
            if (_icon == null)
                return;
            if (_info.itemInfo != null)
            {
                _icon.Init(_info.itemInfo);
            }
            else if (_info.faeriesInfo != null)
            {
                HotCommonIcon.Init(_icon, _info.faeriesInfo);
            }
            RefreshNum();
        }

        private void RefreshNum()
        {
            if (_info.itemInfo != null)
            {
                _icon.numLabel = TextUtil.ShowGetNum(_info.useCount) + "/" + TextUtil.ShowGetNum(_info.count);
            }

            if (_info.useCount > 0)
                _removeButton.gameObject.SetActive(true);
            else
                _removeButton.gameObject.SetActive(false);
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Raised after each add or remove so the listener can re-sum the selection.
        /// </summary>
        private static void DispatchChange()
        {
            if (OnChange != null)
                OnChange();
        }
    }

    /// <summary>
    /// Selection state for one row: what it is, how many are owned, how many are chosen and the
    /// experience per unit.
    /// </summary>
    public class FaeriesUpItemInfo
    {
        public int index;
        public uint id;

        public ItemInfo itemInfo;
        public FaeriesInfo faeriesInfo;

        public bool isSenior = false;

        /// <summary>
        /// The stack size for an item, 1 for a single faerie, and 0 when neither is set.
        /// </summary>
        public long count
        {
            get
            {
                if (itemInfo != null)
                {
                    return itemInfo.count;
                }
                else if (faeriesInfo != null)
                {
                    return 1;
                }
                return 0;
            }
        }

        private long _useCount;
        /// <summary>
        /// Clamped to count in both get and set: setting 7 with count 5 stores 5, and if stock
        /// later drops to 2 the next read writes back 2. Values below zero aren't clamped here;
        /// callers guard with &lt;= 0.
        /// </summary>
        public long useCount
        {
            get
            {
                if (_useCount > count)
                {
                    _useCount = count;
                }
                return _useCount;
            }
            set
            {
                _useCount = value;
                if (_useCount > count)
                {
                    _useCount = count;
                }
            }
        }

        private long _exp;
        public long exp
        {
            get { return _exp; }
        }

        /// <summary>
        /// The passed exp is used unless the faerie's def type equals type. In that case the value
        /// becomes decomposeDef.provideExp plus the faerie's own exp times faeriesExpAddRaito.
        /// </summary>
        public FaeriesUpItemInfo(FaeriesInfo faeriesInfo, uint exp, byte type)
        {
            this.faeriesInfo = faeriesInfo;
            id = faeriesInfo.uid;
            isSenior = faeriesInfo.def.isSenior;
            _exp = exp;

            if (faeriesInfo.def.type == type)
            {
                this._exp = (long)(faeriesInfo.decomposeDef.provideExp + faeriesInfo.exp * HotProjectDefined.faeriesExpAddRaito);
            }
        }

        /// <summary>
        /// The base experience is the definition's effectNum1. It is scaled by faeriesExpAddRaito
        /// when effectNum2 matches type, and the cast to long drops any fraction.
        /// </summary>
        public FaeriesUpItemInfo(ItemInfo itemInfo, byte type)
        {
            this.itemInfo = itemInfo;
            id = itemInfo.itemId;
            _exp = itemInfo.definition.effectNum1;

            if (itemInfo.definition.effectNum2 == type)
            {
                _exp = (long)(_exp * HotProjectDefined.faeriesExpAddRaito);
            }
        }
    }

}
