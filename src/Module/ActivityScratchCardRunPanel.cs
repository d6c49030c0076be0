/*
 * Runs a draw panel where a highlight steps around a ring of reward slots and, after a draw, spins
 * down to land on the slot the server awarded. Awake binds the slots and widgets. Init fills the
 * slots from the activity's child definitions, sets the cost display and task box, and starts one
 * coroutine that moves the highlight. A join click sends the draw request. OnJoinActivityCallback
 * maps the returned sub ids to a slot, sets _isPlaying, the target and the remaining step count,
 * and restarts the coroutine, which speeds through extra laps, slows near the end and shows the
 * gained items once it lands. OnEnable and OnDisable attach and detach the click and server
 * handlers in pairs.
 */
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityScratchCardRunPanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// One entry per child of Group, in child order; the highlight walks this list by index and
        /// wraps at its end.
        /// </summary>
        private List<ActivityScratchCardRunItem> _itemList = new List<ActivityScratchCardRunItem>();

        private UILabel _timeLabel;
        private UILabel _desLabel;
        private Transform _group = null;
        private Transform _move = null;//移动光
        private GameObject _effect = null;
        private Animator _animator = null;
        private GameObject _joinButton = null;
        private ItemIconLoad _cost1;
        private UILabel _cost1Label;
        private ItemIconLoad _cost;
        private UILabel _costLabel;

        protected ActivityScratchCardDefinition _subDef;

        protected bool _isPlaying = false;
        /// <summary>
        /// Next slot the highlight moves to; each step uses it, then increments it, and it wraps to
        /// 0 when it reaches the slot count.
        /// </summary>
        private int _index = 0;
        /// <summary>
        /// Maps a sub id to its nonzero group, filled in Init from every child entry, so a returned
        /// sub id with no slot of its own can still land on a slot of the same group.
        /// </summary>
        private Dictionary<uint, uint> _groupDict = new Dictionary<uint, uint>();
        private Coroutine _coroutine;

        /// <summary>
        /// Full extra laps added to every spin before the highlight reaches the won slot.
        /// </summary>
        private static int _loop = 2;

        /// <summary>
        /// Growing delay used only while slowing; it is reset to 0 for each spin, then set to
        /// _speed2 and raised by _speed3 on each slowing step.
        /// </summary>
        private float _speed = 0;
        /// <summary>
        /// Seconds per step when idle (_speed1) and per step at full spin (_speed2); _speed3 is
        /// added per slowing step and _speed4 caps a slowing step.
        /// </summary>
        private static float _speed1 = 0.7f;
        private static float _speed2 = 0.04f;
        private static float _speed3 = 0.04f;
        private static float _speed4 = 0.2f;
        /// <summary>
        /// Slowing begins once the remaining step count _moveL falls to this value or below.
        /// </summary>
        private static int _num = 5;

        private int _getIndex = 0;
        private ActivityScratchCardRunItem _getItem;
        /// <summary>
        /// Steps left in the current spin, decremented before each step; it goes below zero on the
        /// landing step, as traced in OnJoinActivityCallback.
        /// </summary>
        private int _moveL = 0;

        private ActivityScratchCardDefinition _taskDef;
        private ActivityScratchCardDefinition _taskDef3;
        private UITexture _boxButton;
        private GameObject _boxGeted;
        private UILabel _boxLabel;
        /// <summary>
        /// Set when a spin starts; shown, then cleared, when the highlight lands.
        /// </summary>
        private List<ItemGetInfo> _itemGetList;//返回道具

        private string Ainm_Idle = "idle";
        protected string Ainm_Join = "join";

        /// <summary>
        /// Server time of the last draw request; while a spin runs, another click is refused for 5
        /// seconds after it.
        /// </summary>
        protected DateTime _joinTime;

        private GameObject _helpButton;
        private Transform _resBar;
        public override void ActivityListInfoToReset()
        {

        }

        public override void Awake()
        {
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _group = transform.Find("Group");
            _move = transform.Find("Move");
            // Slots are looked up by the names Item0, Item1 and so on, one per child of Group, so
            // the children must be named that way.
            for (int i = 0; i < _group.childCount; i++)
            {
                ActivityScratchCardRunItem item = new ActivityScratchCardRunItem();
                item.tf = _group.Find("Item" + i);
                _itemList.Add(item);
            }

            _effect = transform.Find("Effect").gameObject;
            _joinButton = transform.Find("JoinButton").gameObject;
            // The cost icon on the join button is optional; when it is absent, _cost1 stays null
            // and Init skips it.
            Transform tf = _joinButton.transform.Find("CostIcon");
            if (tf != null)
            {
                _cost1 = tf.AddComponent<ItemIconLoad>();
                _cost1Label = _cost1.transform.Find("CostLabel").GetComponent<UILabel>();
            }

            _animator = _joinButton.GetComponent<Animator>();

            _cost = transform.Find("Cost").AddComponent<ItemIconLoad>();
            _costLabel = _cost.transform.Find("CostLabel").GetComponent<UILabel>();

            _boxButton = transform.Find("BoxButton").GetComponent<UITexture>();
            _boxLabel = _boxButton.transform.Find("BoxLabel").GetComponent<UILabel>();
            _boxGeted = _boxButton.transform.Find("BoxGeted").gameObject;
            _helpButton = transform.Find("HelpButton").gameObject;

            _resBar = transform.Find("ResBar");
        }

        public override void CompleteBg(GameObject go)
        {

        }

        public override void CompleteTitle(GameObject go)
        {

        }

        public override void Init(ActivityInfo info)
        {
            // Resets state left by an earlier Init, so a reopened panel starts idle with no task
            // definitions or groups from the last activity.
            PlayAmin(Ainm_Idle);
            _taskDef = null;
            _taskDef3 = null;
            _subDef = null;
            _groupDict.Clear();

            _effect.SetActive(false);
            _isPlaying = false;
            _desLabel.text = activityInfo.definition.des;
            RefreshTime();
            // RefreshTime then runs every second until OnDisable or OnDestory removes it.
            Tick.AddSecondsInvoke(RefreshTime);
            int index = 0;
            ResInit();
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                ActivityScratchCardDefinition subDef = activityInfo.definition.childList[i] as ActivityScratchCardDefinition;
                if (subDef != null)
                {
                    if (subDef.group != 0)
                    {
                        _groupDict[subDef.subId] = subDef.group;
                    }
                    // Only shown award entries fill slots, in child-list order; entries beyond the
                    // slot count still set groups and cost but get no slot.
                    if (subDef.isShow && subDef.type == ActivityScratchCardDefinition.Award)
                    {
                        // The first shown award entry sets the draw cost for both cost displays;
                        // later entries do not change it.
                        if (_subDef == null)
                        {
                            _subDef = subDef;
                            _cost.Init(_subDef.costId);
                            _costLabel.text = _subDef.costNum.ToString();
                            if (_cost1 != null)
                            {
                                _cost1.Init(_subDef.costId);
                                _cost1Label.text = _subDef.costNum.ToString();
                            }
                        }
                        if (index < _itemList.Count)
                        {
                            ActivityScratchCardRunItem item = _itemList[index];
                            if (item.icon == null)
                            {
                                item.icon = GameObjectPoolManager.iconCache.AddComponent(item.tf.gameObject);
                            }
                            // A slot shows only its entry's first reward.
                            if (subDef.rewards.list.Count > 0)
                            {
                                var award = subDef.rewards.list[0];
                                UIUtil.UpdateIcon(item.icon, (uint)award.id, award.type, award.count, false, false, 100, item.icon.gameObject, TipsTriggerType.Event, UIAlign.Center);
                                item.icon.isShowBorder = false;
                            }
                            item.def = subDef;
                            index++;
                        }
                    }
                    else if (subDef.type == ActivityScratchCardDefinition.Task)
                    {
                        _taskDef = subDef;
                    }
                    else if (subDef.type == ActivityScratchCardDefinition.Task3)
                    {
                        _taskDef3 = subDef;
                    }
                }
            }
            // Slots left without an entry are cleared and their icons returned to the pool.
            for (int i = index; i < _itemList.Count; i++)
            {
                _itemList[i].OnDisable();
            }

            // Parks the highlight far off screen until the coroutine's first step places it on
            // slot 0.
            _move.localPosition = new Vector3(10000, 100000, 0);
            _index = 0;

            RefreshTaskBox();

            // Stops any coroutine from an earlier Init first, so only one drives the highlight; a
            // new one starts only when a slot exists, since each step indexes _itemList.
            StopCoroutine();
            if (_itemList.Count >= 1)
            {
                _coroutine = Tick.StartCoroutineInvoke(CoroutineInvoke());
            }
        }

        /// <summary>
        /// Shows the resource bar only when the activity lists title item ids, and hides it
        /// otherwise. Resources that the first related activity of type "shop" accepts as
        /// ResConsume get an add button that opens that shop's exchange panel.
        /// </summary>
        private void ResInit()
        {
            if (_resBar != null)
            {
                if (activityInfo != null && activityInfo.definition.titleItemId != null && activityInfo.definition.titleItemId.Length > 0)
                {
                    _resBar.gameObject.SetActive(true);
                    _resBar.transform.localPosition = new Vector3(500, 316);

                    var list = ComponentUtil.CreateResourceBar(activityInfo.definition.titleItemId);

                    ResourcesToolBarInfo info = new ResourcesToolBarInfo();
                    info.parent = _resBar.gameObject;
                    info.infoList = list;

                    ActivityInfo shop = null;
                    if (activityInfo.definition.relationIds != null)
                    {
                        for (int i = 0; i < activityInfo.definition.relationIds.Length; i++)
                        {
                            var _tmp = ActivityManager.GetActivityInfo(activityInfo.definition.relationIds[i]);
                            if (_tmp != null && _tmp.definition.type == "shop")
                            {
                                shop = _tmp;
                                break;
                            }
                        }
                    }
                    if (shop != null)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            uint id = list[i].itemId;
                            // Only the shop's first child definition is checked.
                            if (shop.definition.childList.Count > 0 && (shop.definition.childList[0] as ActivityShopDefinition).getList.IsHaveAward(ExchangeShopConsumeType.ResConsume, id))
                            {
                                list[i].addButtonBack = (uint _id) =>
                                {
                                    UIManager.ShowModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel, shop);
                                };
                            }
                        }
                    }
                    // The widget is named after the panel object's name plus "ResourcesToolBar".
                    UIManager.ShowWidget("ResourcesToolBar", gameObject.name + "ResourcesToolBar", info);
                }
                else
                {
                    _resBar.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Restarts the named state from its beginning at normal speed; this also undoes the speed
        /// of 10 that the coroutine sets on landing.
        /// </summary>
        protected void PlayAmin(string name)
        {
            if (_animator != null)
            {
                _animator.speed = 1;
                _animator.Play(name, 0, 0f);
            }
        }

        /// <summary>
        /// Task3 takes precedence over Task. Progress is clamped to costNum and the fill shows what
        /// is left: with costNum 10 and progress 4, fillAmount is 1 - 4/10 = 0.6 and the label
        /// reads 4/10.
        /// </summary>
        private void RefreshTaskBox()
        {
            if (_taskDef == null && _taskDef3 == null)
            {
                _boxButton.gameObject.SetActive(false);
                return;
            }
            _boxButton.gameObject.SetActive(true);

            long count;
            if (_taskDef3 != null)
            {
                // Task3 progress is the handler's step3 for this activity; the got mark is never
                // shown for it.
                count = HotfixActivityManager.activityScratchCardHandler.GetInfo(activityInfo.id).step3;
                if (count >= _taskDef3.costNum)
                {
                    count = _taskDef3.costNum;

                }
                _boxGeted.SetActive(false);

                _boxButton.fillAmount = 1 - (float)count / _taskDef3.costNum;
                _boxLabel.text = count + "/" + _taskDef3.costNum;
                return;
            }


            // Task progress is the activity's redIndex; reaching costNum shows the got mark and
            // sets the fill to 0.
            int index = activityInfo.redIndex;
            if (index >= _taskDef.costNum)
            {
                index = (int)_taskDef.costNum;
                _boxGeted.SetActive(true);
            }
            else
            {
                _boxGeted.SetActive(false);
            }
            _boxButton.fillAmount = 1 - (float)index / _taskDef.costNum;
            _boxLabel.text = index + "/" + _taskDef.costNum;
        }

        private void StopCoroutine()
        {
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
        }

        /// <summary>
        /// Runs one step per loop until stopped. When idle it waits _speed1, moves the highlight to
        /// _index and advances. When spinning it decrements _moveL and waits _speed2 until _moveL
        /// is at most _num, then waits a delay that grows by _speed3 per step up to _speed4; in
        /// that slowing phase the spin ends on the first step that lands on _getItem.
        /// </summary>
        private IEnumerator CoroutineInvoke()
        {
            while (true)
            {

                if (_isPlaying)
                {
                    _moveL--;
                    bool isSlowing = false;
                    float speed = _speed2;
                    // With _speed reset to 0, the slowing delays run 0.08, 0.12, 0.16 and 0.2
                    // seconds, then stay at the 0.2 cap.
                    if (_moveL <= _num)
                    {
                        if (_speed == 0)
                        {
                            _speed = _speed2;
                        }
                        _speed += _speed3;
                        speed = _speed;
                        if (speed > _speed4)
                        {
                            speed = _speed4;
                        }


                        isSlowing = true;
                    }
                    yield return new WaitForSeconds(speed);
                    // Wraps before indexing, since the previous step may have left _index equal to
                    // the slot count.
                    if (_index >= _itemList.Count)
                    {
                        _index = 0;
                    }
                    _move.position = _itemList[_index].tf.position;
                    if (isSlowing)
                    {
                        // The landing check runs only in the slowing phase, so passes over the won
                        // slot during the fast laps are ignored.
                        if (_getItem == _itemList[_index] || _getItem == null)
                        {
                            if (_itemList[_index].def != null && _itemList[_index].def.isBest)
                            {
                                // Toggling it off and then on restarts the effect for a best
                                // reward.
                                _effect.SetActive(false);
                                _effect.SetActive(true);
                            }

                            if (_animator != null)
                            {
                                _animator.speed = 10;
                            }
                            // Holds on the landed slot for 0.5 seconds before the result popup,
                            // with the animator at 10x speed meanwhile.
                            yield return new WaitForSeconds(0.5f);

                            PlayAmin(Ainm_Idle);

                            // From here the loop continues in idle mode from the next slot.
                            _isPlaying = false;

                            if (_itemGetList != null)
                            {
                                if (_itemGetList.Count > 0)
                                {
                                    UIManager.ShowModule("ItemGetPanel", new object[] { "", _itemGetList, (byte)1 });
                                }
                                _itemGetList = null;
                            }

                        }
                    }
                    _index++;
                }
                else
                {
                    yield return new WaitForSeconds(_speed1);
                    if (_index >= _itemList.Count)
                    {
                        _index = 0;
                    }
                    _move.position = _itemList[_index].tf.position;
                    _index++;
                }
            }
        }

        public override void OnDestory()
        {
            StopCoroutine();
            Tick.RemoveSecondsInvoke(RefreshTime);
        }

        /// <summary>
        /// Undoes OnEnable's subscriptions and Init's timer and coroutine, drops any pending
        /// result, and releases every slot icon; Init must run again to refill the slots.
        /// </summary>
        public override void OnDisable()
        {
            StopCoroutine();
            Tick.RemoveSecondsInvoke(RefreshTime);
            _itemGetList = null;
            _isPlaying = false;
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].OnDisable();
            }
            UIEventListener.Get(_joinButton).onClick -= OnJoinClick;
            UIEventListener.Get(_boxButton).onClick -= OnBoxClick;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            HotfixActivityManager.activityScratchCardHandler.OnJoinActivity -= OnJoinActivityCallback;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_joinButton).onClick += OnJoinClick;
            UIEventListener.Get(_boxButton).onClick += OnBoxClick;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            HotfixActivityManager.activityScratchCardHandler.OnJoinActivity += OnJoinActivityCallback;
        }

        private void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", new string[] { activityInfo.definition.name, activityInfo.definition.des });
        }

        private void OnBoxClick(GameObject go)
        {
            if (_taskDef3 != null)
            {
                var list = _taskDef3.rewards.list;
                if (list.Count >= 1)
                {
                    UIManager.ShowModule("AwardPreviewPanel", GetPreviewInfo(list, _taskDef3));
                }
            }
            else if (_taskDef != null)
            {
                var list = _taskDef.rewards.list;
                if (list.Count >= 1)
                {
                    UIManager.ShowModule("AwardPreviewPanel", GetPreviewInfo(list, _taskDef));
                }
            }
        }

        /// <summary>
        /// Builds the box preview. The reward can never be claimed from here, and it shows as
        /// already got only for the Task box once redIndex reaches costNum.
        /// </summary>
        private Dalnoro.App.Award.AwardPreviewInfo GetPreviewInfo(List<Dalnoro.Defined.AwardInfoDefinition> list, ActivityScratchCardDefinition def)
        {
            Dalnoro.App.Award.AwardPreviewInfo info = new Dalnoro.App.Award.AwardPreviewInfo();
            info.canGetAward = false;

            if (def == _taskDef3)
            {
                info.hasGetAward = false;
            }
            else if (activityInfo.redIndex >= def.costNum)
            {
                info.hasGetAward = true;
            }
            else
            {
                info.hasGetAward = false;
            }
            info.titleText = LangDefined.GetText("宝箱奖励");
            info.desText = def.des;
            info.list = list;
            return info;
        }

        /// <summary>
        /// Handles the server's join result for this activity only. Empty subIds, or ids that match
        /// no slot, end the draw and show the item list directly; otherwise the spin target is
        /// chosen and the coroutine restarted.
        /// </summary>
        private void OnJoinActivityCallback(uint id, int arg2, List<uint> subIds)
        {
            if (id == activityInfo.id)
            {
                RefreshTaskBox();
                if (subIds.Count == 0)
                {
                    _isPlaying = false;
                    PropertyManager.ShowItemList("", 1);
                    _getItem = null;
                    return;
                }

                // First pass: takes the first slot, in slot order, whose entry has one of the
                // returned sub ids.
                int index = -1;
                for (int i = 0; i < _itemList.Count; i++)
                {
                    ActivityScratchCardDefinition def = _itemList[i].def;
                    if (def != null)
                    {

                        for (int a = 0; a < subIds.Count; a++)
                        {
                            if (def.subId == subIds[a])
                            {
                                index = i;
                                _getItem = _itemList[i];
                                break;
                            }
                        }
                        if (index != -1)
                        {
                            break;
                        }
                    }
                }
                // Second pass: takes the first slot whose entry shares a group with a returned sub
                // id through _groupDict; slots in group 0 never match, since only nonzero groups
                // are stored.
                if (index == -1)
                {
                    for (int i = 0; i < _itemList.Count; i++)
                    {
                        ActivityScratchCardDefinition def = _itemList[i].def;
                        if (def != null)
                        {
                            for (int a = 0; a < subIds.Count; a++)
                            {
                                uint gro;
                                if (_groupDict.TryGetValue(subIds[a], out gro))
                                {
                                    if (gro == def.group)
                                    {
                                        index = i;
                                        _getItem = _itemList[i];
                                        break;
                                    }
                                }
                            }
                            if (index != -1)
                            {
                                break;
                            }
                        }
                    }
                }

                if (index != -1)
                {
                    // Restarts the coroutine so the spin begins at once rather than after the rest
                    // of the idle wait.
                    StopCoroutine();

                    // The items collected since OpenGet in OnJoinClick are held here and shown
                    // when the spin lands.
                    _itemGetList = PropertyManager.GetAllList();
                    _isPlaying = true;
                    _getIndex = index;
                    _speed = 0;
                    // Example with 12 slots, _index 3 and won slot 7: _moveL = 7 - 3 + 12 * 2 =
                    // 28. Step k highlights slot 3 + k - 1, wrapped, and leaves _moveL at 28 - k,
                    // so slowing starts at step 23 (_moveL 5) and the spin lands on slot 7 at step
                    // 29. A won slot behind _index adds one more lap of 12, which keeps the count
                    // positive.
                    if (_getIndex >= _index)
                    {
                        _moveL = _getIndex - _index + _itemList.Count * _loop;
                    }
                    else
                    {
                        _moveL = _itemList.Count + _getIndex - _index + _itemList.Count * _loop;
                    }
                    _coroutine = Tick.StartCoroutineInvoke(CoroutineInvoke());
                }
                else
                {
                    _getItem = null;
                    _isPlaying = false;
                    PropertyManager.ShowItemList("", 1);
                }


            }
        }

        /// <summary>
        /// Refuses a new draw within 5 seconds of the last request while a spin runs, and any draw
        /// the player cannot afford at the cost taken from Init's first shown award entry.
        /// Otherwise it starts item collection, plays the join animation and requests one draw.
        /// </summary>
        private void OnJoinClick(GameObject go)
        {
            if (_isPlaying)
            {
                if ((TimeManager.GetServerLocalDateTime() - _joinTime).TotalSeconds < 5)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("抽奖中,请稍后操作"), 1);
                    return;
                }
            }
            if (ItemManager.GetItemCount(_subDef.costId) < _subDef.costNum)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当前{0}不足"), ItemDefined.GetInstance().GetItemName(_subDef.costId)), 1);
                return;
            }
            PropertyManager.OpenGet();
            PlayAmin(Ainm_Join);
            _joinTime = TimeManager.GetServerLocalDateTime();
            ActivityManager.ReqJoinActivity(activityInfo.id, 1, 1);
        }

        /// <summary>
        /// Updates the time label; Init calls it once and registers it to run every second.
        /// </summary>
        private void RefreshTime()
        {
            string timeDes = "";

            ActivityManager.GetActivityTimeDes(out timeDes, activityInfo, true);
            _timeLabel.text = timeDes;
        }

        public override void Start()
        {

        }
    }

    /// <summary>
    /// One ring slot: its transform, its pooled icon and the entry it shows.
    /// </summary>
    public class ActivityScratchCardRunItem
    {
        public CommonIcon icon;
        public Transform tf;

        public ActivityScratchCardDefinition def;

        /// <summary>
        /// Clears the slot for reuse; the icon goes back to the pool, and the next Init fetches one
        /// again.
        /// </summary>
        public void OnDisable()
        {
            def = null;

            if (icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(icon, true);
                icon = null;
            }
        }
    }
}
