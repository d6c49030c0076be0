/*
 * Drives a select-turntable activity panel with two parts: a left list of pile-prize rows sorted
 * by claim state, and a right ring of slots filled with the rewards the player chose. A coroutine
 * steps a highlight marker around the slots. It moves slowly while idle. After a draw result
 * arrives it moves fast, then slows and stops on the first slot, in ring order, holding a drawn
 * reward, before showing the gathered rewards. Draw and choose requests go to the activity
 * handler, whose OnDrawItem and OnChooseItem events call back into the panel. Init sets up data,
 * labels and the coroutine. OnEnable and OnDisable wire and unwire input and events, and OnDisable
 * also stops the animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class ActivitySelectTurntablePanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Pooled pile-prize rows, reused by index in RefreshChallengeList; rows past the current
        /// count are hidden, not destroyed.
        /// </summary>
        public List<SelectTurntableItemPilePrizeItem> _challengeItems =
            new List<SelectTurntableItemPilePrizeItem>();

        /// <summary>
        /// Ring slots in the order of the Group children Item0, Item1, and so on; the coroutine
        /// walks this list by _index and wraps at its end.
        /// </summary>
        private List<ActivitySelectTurntableItemRunItem> _itemList =
            new List<ActivitySelectTurntableItemRunItem>();

        /// <summary>
        /// Scratch list that is refilled and sorted on every RefreshChallengeList call.
        /// </summary>
        private List<PilePrizeInfo> _listSort = new List<PilePrizeInfo>();

        /// <summary>
        /// Number of full laps, each of _itemList.Count steps, added to the step count set in
        /// OnDorwItem; with 8 slots it adds 16 steps.
        /// </summary>
        private static int _loop = 2;

        /// <summary>
        /// Seconds between highlight steps while idle.
        /// </summary>
        private static float _speed1 = 0.7f;

        /// <summary>
        /// Seconds between highlight steps during the fast part of a spin, and the starting value
        /// of the slowdown interval.
        /// </summary>
        private static float _speed2 = 0.04f;

        /// <summary>
        /// Amount added to the step interval on each slowdown step.
        /// </summary>
        private static float _speed3 = 0.04f;

        /// <summary>
        /// Upper limit for the wait of a slowdown step.
        /// </summary>
        private static float _speed4 = 0.2f;

        /// <summary>
        /// The slowdown starts once _moveL falls to this value or below, and only from then on can
        /// the spin stop.
        /// </summary>
        private static int _num = 5;

        private PrefabMount _prefabMount;

        private GameObject _ItemPrefab;

        /// <summary>
        /// Supplies background texture "1" for group 3 rewards and "2" for every other group.
        /// </summary>
        private TextureMount _textureMoudt;

        public Transform _leftPilePrizeGroup;

        public UIGrid _challengeGrid;

        public UIScrollView _challengeSv;

        public ActivityInfo _pilePrizeInfo;

        public Transform _rightDrawGroup;

        private Transform _group;

        /// <summary>
        /// Highlight marker, moved onto the current slot's position at each step.
        /// </summary>
        private Transform _move;

        /// <summary>
        /// Landing effect, toggled off and on to replay it when a spin stops on a slot whose group
        /// is not 1.
        /// </summary>
        private GameObject _effect;

        protected ActivitySelectTurntableDefintion _subDef;

        /// <summary>
        /// True while a draw animation runs; the coroutine picks idle or spin mode from this flag
        /// on each pass.
        /// </summary>
        protected bool _isPlaying;

        /// <summary>
        /// Index of the next slot the marker moves to; it wraps to 0 when it reaches
        /// _itemList.Count.
        /// </summary>
        private int _index;

        private Coroutine _coroutine;

        /// <summary>
        /// Current slowdown interval; OnDorwItem resets it to 0 so the first slowdown step starts
        /// from _speed2.
        /// </summary>
        private float _speed;

        private int _getIndex;

        /// <summary>
        /// Slot the spin must stop on; null lets the spin stop on any slot once it is slowing.
        /// </summary>
        private ActivitySelectTurntableItemRunItem _getItem;

        /// <summary>
        /// Steps left in the current spin. It is decremented before each spin step and may go
        /// negative until the marker reaches _getItem.
        /// </summary>
        private int _moveL;

        /// <summary>
        /// Rewards captured when a draw result arrives, shown in ItemGetPanel after the spin stops;
        /// null means nothing is pending.
        /// </summary>
        private List<ItemGetInfo> _itemGetList;

        /// <summary>
        /// Server time of the last draw request, used by the five-second guard in both join
        /// handlers.
        /// </summary>
        protected DateTime _joinTime;

        private GameObject _joinButton;

        public ItemIconLoad _haveIcon;

        public UILabel _haveItemsLabel;

        public UILabel _limitLabel;

        private ItemIconLoad _cost1;

        private UILabel _cost1Label;

        private UILabel _joinLabel1;

        private GameObject _joinButton10;

        private ItemIconLoad _cost10;

        private UILabel _cost10Label;

        private UILabel _joinLabel10;

        private GameObject _chooseBtn;

        private GameObject _helpButton;

        private Transform _resBar;

        private UILabel _timeLabel;

        private UILabel _desLabel;

        /// <summary>
        /// Resolves all UI parts by child path. The ten-draw button and both cost icons are bound
        /// only when those children exist; otherwise their fields stay null.
        /// </summary>
        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            _ItemPrefab = _prefabMount.GetGameObject("SelectTurntableItemPilePrizeItem");
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _textureMoudt = transform.Find("RightDrawGroup").GetComponent<TextureMount>();
            _limitLabel = transform.Find("_limitLabel").GetComponent<UILabel>();
            _leftPilePrizeGroup = transform.Find("LeftPilePrizeGroup");
            _challengeGrid = _leftPilePrizeGroup.Find("Scroll View/Grid").GetComponent<UIGrid>();
            _challengeSv = _leftPilePrizeGroup.Find("Scroll View").GetComponent<UIScrollView>();
            UIUtil.UpdatePanelOrder(_challengeSv.transform.GetComponent<UIPanel>(), 1);
            _haveIcon = transform.Find("Cost").AddComponent<ItemIconLoad>();
            _haveItemsLabel = transform.Find("Cost/CostLabel").GetComponent<UILabel>();
            _rightDrawGroup = transform.Find("RightDrawGroup");
            var joinButton10Tf = _rightDrawGroup.Find("JoinButton10");
            if (joinButton10Tf != null)
            {
                _joinButton10 = joinButton10Tf.gameObject;
                joinButton10Tf = joinButton10Tf.Find("CostIcon");
                if (joinButton10Tf != null)
                {
                    _cost10 = joinButton10Tf.AddComponent<ItemIconLoad>();
                    _cost10Label = _cost10.transform.Find("CostLabel").GetComponent<UILabel>();
                    _joinLabel10 = transform.Find("RightDrawGroup/JoinButton10/Label").GetComponent<UILabel>();
                }
            }

            _group = _rightDrawGroup.Find("Group");
            _move = _rightDrawGroup.Find("Move");
            // Creates one slot per child of Group. Each child must be named "Item" plus its index
            // and contain a "ge1" UITexture, or Find returns null and the next access throws.
            for (var i = 0; i < _group.childCount; i++)
            {
                var activitySelectTurntableItemRunItem = new ActivitySelectTurntableItemRunItem();
                activitySelectTurntableItemRunItem.tf = _group.Find("Item" + i);
                activitySelectTurntableItemRunItem.texture =
                    activitySelectTurntableItemRunItem.tf.Find("ge1").GetComponent<UITexture>();
                _itemList.Add(activitySelectTurntableItemRunItem);
            }

            _effect = _rightDrawGroup.Find("Effect").gameObject;
            _joinButton = _rightDrawGroup.Find("JoinButton").gameObject;
            var costIconTf = _joinButton.transform.Find("CostIcon");
            if (costIconTf != null)
            {
                _cost1 = costIconTf.AddComponent<ItemIconLoad>();
                _cost1Label = _cost1.transform.Find("CostLabel").GetComponent<UILabel>();
                _joinLabel1 = _joinButton.transform.Find("Label").GetComponent<UILabel>();
            }

            _helpButton = transform.Find("HelpButton").gameObject;
            _resBar = transform.Find("ResBar");
            _chooseBtn = transform.Find("RightDrawGroup/ChooseBtn").gameObject;
        }

        /// <summary>
        /// Shows the choose button while no rewards are chosen, otherwise the draw buttons and the
        /// owned-item icon, then updates the remaining-count and cost labels. RefreshTime calls it
        /// every second, and OnDorwItem calls it after each draw result.
        /// </summary>
        public void RefreshBtn()
        {
            var activitySelectTurntableData =
                HotfixActivityManager.activitySelectTurntableHandler.GetData(activityInfo);
            if (activitySelectTurntableData.chooseSubId == null || activitySelectTurntableData.chooseSubId.Count == 0)
            {
                _chooseBtn.gameObject.SetActive(true);
                _joinButton.gameObject.SetActive(false);
                _joinButton10.gameObject.SetActive(false);
                _haveIcon.gameObject.SetActive(false);
            }
            else
            {
                _chooseBtn.gameObject.SetActive(false);
                _joinButton.gameObject.SetActive(true);
                _joinButton10.gameObject.SetActive(true);
                _haveIcon.gameObject.SetActive(true);
            }

            // The remaining count is atMost minus the steps taken; for example, atMost 50 and step
            // 43 give 7.
            _limitLabel.text = string.Format(
                LangDefined.GetText("剩余{0}次必出大奖"), _subDef.atMost - activitySelectTurntableData.info.step);
            // With fewer than 10 draws left, the ten-draw button shows that count as both its cost
            // and its draw count, for example 7. With 10 or more left, its labels keep their
            // earlier text.
            if ((long) _subDef.atMost - activitySelectTurntableData.info.step < 10L)
            {
                _cost10Label.text = (_subDef.atMost - activitySelectTurntableData.info.step).ToString();
                _joinLabel10.text =
                    string.Format(LangDefined.GetText("抽取{0}次"),
                        (_subDef.atMost - activitySelectTurntableData.info.step).ToString());
            }

            // A free first draw returns early, so the single-draw label shows cost 0 and the free
            // text instead of cost 1.
            if (HotfixActivityManager.activitySelectTurntableHandler.IsFirstFree(activityInfo))
            {
                _cost1Label.text = "0";
                _joinLabel1.text = LangDefined.GetText("免费抽奖");
                return;
            }

            _cost1Label.text = "1";
            _joinLabel1.text = LangDefined.GetText("抽奖1次");
        }

        public override void ActivityListInfoToReset()
        {
        }

        /// <summary>
        /// Takes the first child definition as the source of cost and limit, and the first related
        /// activity as the source of pile prizes, then fills both lists, the labels and the
        /// buttons.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            _subDef = info.definition.childList[0] as ActivitySelectTurntableDefintion;
            _pilePrizeInfo = null;
            _pilePrizeInfo = ActivityManager.GetActivityInfo(info.definition.relationIds[0]);
            RefreshChallengeList();
            _effect.SetActive(false);
            _isPlaying = false;
            _desLabel.text = activityInfo.definition.des;
            RefreshTime();
            // Registers RefreshTime to run every second; OnDisable and OnDestory unregister it.
            Tick.AddSecondsInvoke(RefreshTime);
            _cost1.Init(_subDef.costItems[0]);
            _cost10.Init(_subDef.costItems[0]);
            _haveIcon.Init(_subDef.costItems[0]);
            var activitySelectTurntableData =
                HotfixActivityManager.activitySelectTurntableHandler.GetData(activityInfo);
            var allNodeCount = HotfixActivityManager.activitySelectTurntableHandler.GetAllNodeCount(activityInfo);
            RefreshList(activitySelectTurntableData, allNodeCount);
            // Parks the marker far outside the visible area until the coroutine's first step moves
            // it onto slot 0.
            _move.localPosition = new Vector3(10000f, 100000f, 0f);
            _index = 0;
            RefreshBtn();
            RefreshHaveItem();
            // Stops any earlier animation before starting a new one, so only the newly started
            // coroutine moves the marker.
            StopCoroutine();
            // The coroutine indexes _itemList[_index] directly, so it is started only when at
            // least one slot exists.
            if (_itemList.Count >= 1)
            {
                _coroutine = Tick.StartCoroutineInvoke(CoroutineInvoke());
            }
        }

        /// <summary>
        /// Shows the owned count of the first cost item only.
        /// </summary>
        private void RefreshHaveItem()
        {
            _haveItemsLabel.text =
                TextUtil.ShowGetNum(ItemManager.GetItemCount(_subDef.costItems[0]));
        }

        /// <summary>
        /// Fills the first count slots from the chosen sub-ids in their stored order and releases
        /// the icons of any slots past count. When no choice has been made, every one of those
        /// count slots is cleared.
        /// </summary>
        private void RefreshList(ActivitySelectTurntableData data, int count)
        {
            if (data.chooseSubId == null || data.chooseSubId.Count == 0)
            {
                for (var i = 0; i < count; i++)
                {
                    ShowNomalAwardNode(i, null);
                }
            }
            else
            {
                for (var j = 0; j < count; j++)
                {
                    // A chosen sub-id with no matching child definition leaves its slot as it was;
                    // slots past the end of the chosen list are cleared.
                    if (j < data.chooseSubId.Count)
                    {
                        var chosenSubId = data.chooseSubId[j];
                        for (var k = 0; k < data.info.definition.childList.Count; k++)
                        {
                            var baseChildActivityDefinition = data.info.definition.childList[k];
                            if (baseChildActivityDefinition.subId == chosenSubId)
                            {
                                ShowNomalAwardNode(j,
                                    (ActivitySelectTurntableDefintion) baseChildActivityDefinition);
                                break;
                            }
                        }
                    }
                    else
                    {
                        ShowNomalAwardNode(j, null);
                    }
                }
            }

            // Slots beyond count return their icon to the pool and lose their definition;
            // ShowNomalAwardNode adds a fresh icon if a later refresh uses them again.
            for (var l = count; l < _itemList.Count; l++)
            {
                _itemList[l].OnDisable();
            }
        }

        /// <summary>
        /// Shows the first reward of def in slot index, adding a pooled icon on first use; a null
        /// def clears the icon. An out-of-range index changes nothing. It returns index + 1 when
        /// the slot exists and index otherwise, and the callers here ignore the result.
        /// </summary>
        private int ShowNomalAwardNode(int index, ActivitySelectTurntableDefintion def)
        {
            if (index < _itemList.Count)
            {
                var activitySelectTurntableItemRunItem = _itemList[index];
                if (activitySelectTurntableItemRunItem.icon == null)
                {
                    activitySelectTurntableItemRunItem.icon =
                        GameObjectPoolManager.iconCache.AddComponent(activitySelectTurntableItemRunItem.tf
                            .gameObject);
                }

                if (def != null)
                {
                    // A definition with no rewards leaves the icon as it was but is still stored
                    // as the slot's def, so the spin can still stop on it.
                    if (def.getAwards.list.Count > 0)
                    {
                        var awardInfoDefinition = def.getAwards.list[0];
                        UIUtil.UpdateIcon(activitySelectTurntableItemRunItem.icon, awardInfoDefinition.id,
                            awardInfoDefinition.type, awardInfoDefinition.count, false, false, 100,
                            activitySelectTurntableItemRunItem.icon.gameObject, Enums.TipsTriggerType.PRESS, 2);
                        activitySelectTurntableItemRunItem.icon.isShowBorder = false;
                        // Marks the icon as selected when the sub-id is already in
                        // haveGetedGroup1.
                        activitySelectTurntableItemRunItem.icon.isSelect =
                            HotfixActivityManager.activitySelectTurntableHandler.GetData(activityInfo)
                                .haveGetedGroup1.Contains(def.subId);
                        if (def.group == 3U)
                        {
                            activitySelectTurntableItemRunItem.texture.mainTexture =
                                _textureMoudt.GetTexture("1");
                        }
                        else
                        {
                            activitySelectTurntableItemRunItem.texture.mainTexture =
                                _textureMoudt.GetTexture("2");
                        }
                    }
                }
                else
                {
                    activitySelectTurntableItemRunItem.icon.Clear();
                }

                // The stored def is what OnDorwItem matches drawn sub-ids against and what the
                // landing check reads.
                activitySelectTurntableItemRunItem.def = def;
                index++;
            }

            return index;
        }

        /// <summary>
        /// Stops the tracked coroutine and clears the handle, so later calls do nothing until a new
        /// coroutine starts.
        /// </summary>
        private void StopCoroutine()
        {
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
        }

        /// <summary>
        /// Loops without end in one of two modes, chosen by _isPlaying on each pass. In idle mode
        /// the marker moves to the next slot every _speed1 seconds. In spin mode each step
        /// decrements _moveL, waits, moves the marker to slot _index, checks for landing, then
        /// advances _index.
        /// </summary>
        private IEnumerator CoroutineInvoke()
        {
            while (true)
            {
                if (_isPlaying)
                {
                    _moveL--;
                    var isSlowing = false;
                    var speed = _speed2;
                    // During the slowdown, _speed grows by _speed3 per step starting from _speed2,
                    // and the wait is capped at _speed4. With the current values the waits are
                    // 0.08, 0.12, 0.16, 0.2, 0.2 seconds and so on. Before this point every wait
                    // is _speed2.
                    if (_moveL <= _num)
                    {
                        if (_speed == 0f)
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
                    // Wraps before indexing, because _index is incremented after each step and may
                    // equal the count.
                    if (_index >= _itemList.Count)
                    {
                        _index = 0;
                    }

                    _move.position = _itemList[_index].tf.position;
                    // Landing needs both the slowdown phase and the marker on the target slot.
                    // Example with 8 slots, _index 3 and target 6: _moveL starts at 6-3+16 = 19.
                    // Step k lands on slot (3+k-1) mod 8, so slot 6 comes up at steps 4, 12 and
                    // 20. Only at step 20 is _moveL (-1) at or below 5, so the spin stops there.
                    if (isSlowing && (_getItem == _itemList[_index] || _getItem == null))
                    {
                        if (_itemList[_index].def != null && _itemList[_index].def.group != 1U)
                        {
                            // Disabling first makes the effect restart even if it is still active
                            // from the previous landing.
                            _effect.SetActive(false);
                            _effect.SetActive(true);
                        }

                        // Holds the marker on the prize for half a second before returning to idle
                        // mode and showing the rewards.
                        yield return new WaitForSeconds(0.5f);
                        _isPlaying = false;
                        // The reward window opens only for a non-empty list. The list is then
                        // dropped and the slots redrawn, so the selection marks reflect the latest
                        // data.
                        if (_itemGetList != null)
                        {
                            if (_itemGetList.Count > 0)
                            {
                                UIManager.ShowModule("ItemGetPanel",
                                    new object[] {"", _itemGetList, (byte) 1});
                            }

                            _itemGetList = null;
                            var activitySelectTurntableData =
                                HotfixActivityManager.activitySelectTurntableHandler.GetData(activityInfo);
                            var allNodeCount =
                                HotfixActivityManager.activitySelectTurntableHandler.GetAllNodeCount(activityInfo);
                            RefreshList(activitySelectTurntableData, allNodeCount);
                        }
                    }

                    // Advances whether or not the spin landed; once _isPlaying is false, the next
                    // pass runs in idle mode from the slot after the landing one.
                    _index++;
                    continue;
                }

                yield return new WaitForSeconds(_speed1);
                if (_index >= _itemList.Count)
                {
                    _index = 0;
                }

                _move.position = _itemList[_index].tf.position;
                _index++;
            }
        }

        /// <summary>
        /// Rebuilds the pile-prize list from the handler's entries for _pilePrizeInfo. It copies
        /// them, sorts them with SortQuset, fills pooled rows in that order, hides leftover rows,
        /// and re-lays out the grid and the scroll view.
        /// </summary>
        private void RefreshChallengeList()
        {
            var prizeInfos = ActivityManager.activityPilePrizeHandler.GetListById(_pilePrizeInfo);
            _listSort.Clear();
            foreach (var prizeInfo in prizeInfos)
            {
                _listSort.Add(prizeInfo);
            }

            _listSort.Sort(SortQuset);
            int i;
            for (i = 0; i < _listSort.Count; i++)
            {
                var prizeInfo = _listSort[i];
                var challengeItem = GetChallengeItem(_challengeItems, _challengeGrid.transform, i);
                challengeItem.gameObject.SetActive(true);
                challengeItem.Init(prizeInfo);
            }

            // i continues from the sorted count, so only surplus rows are hidden.
            for (; i < _challengeItems.Count; i++)
            {
                _challengeItems[i].gameObject.SetActive(false);
            }

            _challengeGrid.Reposition();
            _challengeSv.ResetPosition();
        }

        /// <summary>
        /// Creates a new row only when idx equals the pool size. This holds because
        /// RefreshChallengeList asks for indexes 0, 1, 2 and so on in order; any smaller idx
        /// returns the existing row.
        /// </summary>
        private SelectTurntableItemPilePrizeItem GetChallengeItem(
            List<SelectTurntableItemPilePrizeItem> itemsList, Transform parent,
            int idx)
        {
            if (itemsList.Count == idx)
            {
                var gameObject = NGUITools.AddChild(parent, _ItemPrefab);
                var selectTurntableItemPilePrizeItem =
                    gameObject.GetComponent<HotfixItem>().panel as SelectTurntableItemPilePrizeItem;
                // A freshly instantiated prefab may not yet host this row type, so its HotfixItem
                // is initialized by type name and the panel is read again.
                if (selectTurntableItemPilePrizeItem == null)
                {
                    gameObject.GetComponent<HotfixItem>()
                        .InitWithHotfixName(typeof(SelectTurntableItemPilePrizeItem).Name);
                    selectTurntableItemPilePrizeItem =
                        gameObject.GetComponent<HotfixItem>().panel as SelectTurntableItemPilePrizeItem;
                }

                itemsList.Add(selectTurntableItemPilePrizeItem);
                return selectTurntableItemPilePrizeItem;
            }

            return itemsList[idx];
        }

        /// <summary>
        /// Puts rows whose award can be claimed first, then unclaimed rows before claimed ones,
        /// then orders by ascending subId. For example, a claimable row with subId 9 sorts before
        /// an unclaimed row with subId 2, which sorts before a claimed row with subId 1.
        /// </summary>
        private int SortQuset(PilePrizeInfo left, PilePrizeInfo right)
        {
            if (left.CanGetAward && !right.CanGetAward)
            {
                return -1;
            }

            if (!left.CanGetAward && right.CanGetAward)
            {
                return 1;
            }

            if (left.hasGetAward && !right.hasGetAward)
            {
                return 1;
            }

            if (!left.hasGetAward && right.hasGetAward)
            {
                return -1;
            }

            if (left.Definition.subId < right.Definition.subId)
            {
                return -1;
            }

            if (left.Definition.subId > right.Definition.subId)
            {
                return 1;
            }

            return 0;
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        /// <summary>
        /// Stops the animation and the per-second refresh when the panel is destroyed.
        /// </summary>
        public override void OnDestory()
        {
            StopCoroutine();
            Tick.RemoveSecondsInvoke(RefreshTime);
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Hooks up buttons and handler events. Each += here has a matching -= in OnDisable, so
        /// repeated enable and disable cycles do not stack handlers.
        /// </summary>
        public override void OnEnable()
        {
            if (_joinButton10 != null)
            {
                UIEventListener.Get(_joinButton10).onClick += OnJoin10Click;
            }

            UIEventListener.Get(_joinButton).onClick += OnJoinClick;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            UIEventListener.Get(_chooseBtn).onClick += OnChooseClick;
            HotfixActivityManager.activitySelectTurntableHandler.OnChooseItem += OnChooseItem;
            HotfixActivityManager.activitySelectTurntableHandler.OnDrawItem += OnDorwItem;
            ItemManager.OnCountChange += OnItemCountChange;
        }

        /// <summary>
        /// Besides unhooking, it halts the animation and the per-second refresh, drops pending
        /// rewards and returns every slot icon to the pool. Within this panel, the animation and
        /// the refresh are restarted only in Init.
        /// </summary>
        public override void OnDisable()
        {
            if (_joinButton10 != null)
            {
                UIEventListener.Get(_joinButton10).onClick -= OnJoin10Click;
            }

            StopCoroutine();
            Tick.RemoveSecondsInvoke(RefreshTime);
            _itemGetList = null;
            _isPlaying = false;
            for (var i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].OnDisable();
            }

            UIEventListener.Get(_joinButton).onClick -= OnJoinClick;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            UIEventListener.Get(_chooseBtn).onClick -= OnChooseClick;
            HotfixActivityManager.activitySelectTurntableHandler.OnChooseItem -= OnChooseItem;
            HotfixActivityManager.activitySelectTurntableHandler.OnDrawItem -= OnDorwItem;
            ItemManager.OnCountChange -= OnItemCountChange;
        }

        /// <summary>
        /// Refreshes the owned count only when the first cost item changes.
        /// </summary>
        private void OnItemCountChange(uint arg1, long arg2)
        {
            if (arg1 == _subDef.costItems[0])
            {
                RefreshHaveItem();
            }
        }

        /// <summary>
        /// Reacts only to this activity's choose result: it shows a confirmation tip and redraws
        /// the slots from the updated selection.
        /// </summary>
        private void OnChooseItem(uint arg1, List<uint> arg2)
        {
            if (activityInfo.id == arg1)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("选择成功"), 1f);
                var activitySelectTurntableData =
                    HotfixActivityManager.activitySelectTurntableHandler.GetData(activityInfo);
                var allNodeCount = HotfixActivityManager.activitySelectTurntableHandler.GetAllNodeCount(activityInfo);
                RefreshList(activitySelectTurntableData, allNodeCount);
            }
        }

        /// <summary>
        /// Finds the first slot, in ring order, whose def sub-id appears in the drawn list, and
        /// spins to it; if no slot matches, the rewards are shown at once instead.
        /// </summary>
        private void OnDorwItem(uint arg1, List<uint> arg2)
        {
            var itemList = arg2;
            var hitIndex = -1;
            for (var i = 0; i < _itemList.Count; i++)
            {
                var def = _itemList[i].def;
                if (def != null)
                {
                    for (var j = 0; j < itemList.Count; j++)
                    {
                        if (def.subId == itemList[j])
                        {
                            hitIndex = i;
                            _getItem = _itemList[i];
                            break;
                        }
                    }

                    if (hitIndex != -1)
                    {
                        break;
                    }
                }
            }

            // Spin setup replaces the idle coroutine and captures the rewards for display after
            // landing. It sets the step count to the forward distance from _index to the target,
            // plus _loop laps.
            if (hitIndex != -1)
            {
                StopCoroutine();
                _itemGetList = PropertyManager.GetAllList();
                _isPlaying = true;
                _getIndex = hitIndex;
                _speed = 0f;
                if (_getIndex >= _index)
                {
                    _moveL = _getIndex - _index + _itemList.Count * _loop;
                }
                else
                {
                    // Adds one lap when the target lies behind _index, so the distance stays
                    // positive. For example, with 8 slots, _index 6 and target 2, the count is
                    // 8+2-6+16 = 20.
                    _moveL = _itemList.Count + _getIndex - _index + _itemList.Count * _loop;
                }

                _coroutine = Tick.StartCoroutineInvoke(CoroutineInvoke());
            }
            else
            {
                // With no matching slot there is nothing to animate, so the items are shown
                // directly.
                _getItem = null;
                _isPlaying = false;
                PropertyManager.ShowItemList("", 1);
            }

            RefreshBtn();
        }

        /// <summary>
        /// Refuses a new draw while a spin is running, but only within five seconds of the last
        /// request; after that, a draw is allowed even mid-spin.
        /// </summary>
        private void OnJoinClick(GameObject go)
        {
            if (_isPlaying && (TimeManager.GetServerLocalDateTime() - _joinTime).TotalSeconds < 5.0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("抽奖中,请稍后操作"), 1f);
                return;
            }

            // Only the paid path checks the item cost, so a free first spin needs no items.
            if (!HotfixActivityManager.activitySelectTurntableHandler.IsFirstFree(activityInfo))
            {
                for (var i = 0; i < _subDef.costItems.Length; i++)
                {
                    if (ItemManager.GetItemCount(_subDef.costItems[i]) < 1L)
                    {
                        UIManager.ShowFloatTips(
                            string.Format(LangDefined.GetText("当前{0}不足"),
                                ItemDefined.GetInstance().GetItemName(_subDef.costItems[i])), 1f);
                        return;
                    }
                }
            }

            // OpenGet is called before each draw request; OnDorwItem later reads PropertyManager
            // through GetAllList or ShowItemList.
            PropertyManager.OpenGet();
            _joinTime = TimeManager.GetServerLocalDateTime();
            HotfixActivityManager.activitySelectTurntableHandler.ReqDraw(activityInfo, 1);
        }

        /// <summary>
        /// Draws up to 10 times, or fewer when fewer remain before atMost; for example, atMost 30
        /// and step 24 give 6. Unlike the single draw, it has no free path.
        /// </summary>
        private void OnJoin10Click(GameObject go)
        {
            var drawTimes = 10;
            if ((long) _subDef.atMost - activityInfo.step < 10L)
            {
                drawTimes = (int) ((long) _subDef.atMost - activityInfo.step);
            }

            if (_isPlaying && (TimeManager.GetServerLocalDateTime() - _joinTime).TotalSeconds < 5.0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("抽奖中,请稍后操作"), 1f);
                return;
            }

            for (var i = 0; i < _subDef.costItems.Length; i++)
            {
                // Each cost item must have at least drawTimes in stock, meaning one unit per spin of
                // every listed item.
                if (ItemManager.GetItemCount(_subDef.costItems[i]) < drawTimes)
                {
                    UIManager.ShowFloatTips(
                        string.Format(LangDefined.GetText("当前{0}不足"),
                            ItemDefined.GetInstance().GetItemName(_subDef.costItems[i])), 1f);
                    return;
                }
            }

            PropertyManager.OpenGet();
            _joinTime = TimeManager.GetServerLocalDateTime();
            HotfixActivityManager.activitySelectTurntableHandler.ReqDraw(activityInfo, drawTimes);
        }

        /// <summary>
        /// Opens DesPanel with the activity's name and description.
        /// </summary>
        private void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel",
                new[] {activityInfo.definition.name, activityInfo.definition.des});
        }

        /// <summary>
        /// Runs every second while registered; it updates the time text and also re-runs
        /// RefreshBtn.
        /// </summary>
        private void RefreshTime()
        {
            ActivityManager.GetActivityTimeDes(out var timeDes, activityInfo, true);
            RefreshBtn();
            _timeLabel.text = timeDes;
        }

        /// <summary>
        /// Builds the selection window's parameters. It sorts each child definition into the group
        /// 1, 2 or 3 list and takes each group's pick count from its definitions' groupNum, where
        /// the last one in the group wins. It also preselects, without duplicates, the sub-ids
        /// saved in player prefs for this activity.
        /// </summary>
        private void OnChooseClick(GameObject go)
        {
            var selectTableList = HotfixPlayerPrefsUtil.GetSelectTableList(activityInfo.id);
            var activitySelectTurntableItemOpenParm = new ActivitySelectTurntableItemOpenParm();
            activitySelectTurntableItemOpenParm.info = activityInfo;
            activitySelectTurntableItemOpenParm.chooseSubId = new List<uint>();
            for (var i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                var activitySelectTurntableDefintion =
                    activityInfo.definition.childList[i] as ActivitySelectTurntableDefintion;
                if (activitySelectTurntableDefintion.group == 1U)
                {
                    activitySelectTurntableItemOpenParm.chooseCount1 = (int) activitySelectTurntableDefintion.groupNum;
                    activitySelectTurntableItemOpenParm.type1List.Add(activitySelectTurntableDefintion);
                }

                if (activitySelectTurntableDefintion.group == 2U)
                {
                    activitySelectTurntableItemOpenParm.chooseCount2 = (int) activitySelectTurntableDefintion.groupNum;
                    activitySelectTurntableItemOpenParm.type2List.Add(activitySelectTurntableDefintion);
                }

                if (activitySelectTurntableDefintion.group == 3U)
                {
                    activitySelectTurntableItemOpenParm.chooseCount3 = (int) activitySelectTurntableDefintion.groupNum;
                    activitySelectTurntableItemOpenParm.type3List.Add(activitySelectTurntableDefintion);
                }

                if (selectTableList != null && selectTableList.Contains(activitySelectTurntableDefintion.subId) &&
                    !activitySelectTurntableItemOpenParm.chooseSubId.Contains(activitySelectTurntableDefintion.subId))
                {
                    activitySelectTurntableItemOpenParm.chooseSubId.Add(activitySelectTurntableDefintion.subId);
                }
            }

            UIManager.ShowModule(typeof(ActivityTurntableSelectItemPanel).Name,
                activitySelectTurntableItemOpenParm);
        }
    }
}
