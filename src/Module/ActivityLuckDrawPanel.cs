/*
 * Drives a lucky-draw activity panel: a nine-slot reward wheel plus a row of special reward boxes,
 * both filled from the activity's child definitions split by group. A draw click checks the cost
 * item and sends a join request. The reply, arriving through OnJoinActivityCallBack, picks the
 * landing slot and starts ViewCoroutine. The coroutine spins the wheel, reveals claimed states
 * and, for the big group, walks a highlight across the special boxes. The fields _startAngle,
 * _targetAngle, _rotateOffset, group and subId carry state from the callback into the coroutine,
 * and isPlayAnime blocks new draws until ResetAllEffect clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.Hotfix;
using Dalnoro.App.Activity;

namespace Dalnoro.Module
{
    public class ActivityLuckDrawPanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Compared with each child definition's group in Init and with the drawn group in the
        /// callback and coroutine; children in neither group are ignored.
        /// </summary>
        public static uint GroupSmall = 1; //大转盘
        public static uint GroupBig = 2; //替换按钮领取

        //转盘组大转盘列表
        private List<ActivityLuckDrawTurnItem> _turntableItmeList = new List<ActivityLuckDrawTurnItem>();

        //转盘组特殊宝箱列表
        private List<ActivityLuckDrawRewardItem> _specialRewardList = new List<ActivityLuckDrawRewardItem>();
        private CommonIcon _costIcon;
        private UILabel _costLabel;
        private GameObject _btnDraw;
        private GameObject _btnDetail;
        private UILabel _timeLabel;
        private ToggleButton _skipToggle;

        private TweenRotation _selectTween;
        private Transform _turntable;

        private ActivityDefinition _def;
        /// <summary>
        /// Wheel rotation in degrees kept between spins; ViewCoroutine starts from it and stores
        /// the landing angle modulo 360 back here, and Init reapplies it so a re-init keeps the
        /// wheel where it stopped.
        /// </summary>
        private float _startAngle = - 0f;
        private GameObject _effectSpecialReward;
        private GameObject _effectTrail;
        private TweenPosition _tweenEffectTrail;

        /// <summary>
        /// Result of the last draw, copied from the draw handler in OnJoinActivityCallBack and read
        /// by ViewCoroutine.
        /// </summary>
        private uint subId = 0;
        private uint group = 0;
        /// <summary>
        /// Landing offset set by OnJoinActivityCallBack as slot index times 40 plus 40;
        /// ViewCoroutine subtracts it from three full turns.
        /// </summary>
        private float _targetAngle = 0;
        /// <summary>
        /// Slot index of the special wheel entry in a big-group draw, used as the starting slot
        /// when claimed states are revealed round the wheel.
        /// </summary>
        private int _rotateOffset = 0;
        private GameObject _resourceObj;
        private Coroutine _viewShowCoroutine;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first click always passes the two-second throttle.
        /// </summary>
        private DateTime _lastClickTime;
        /// <summary>
        /// True from PlayTurnTableView until ResetAllEffect; while set, OnClickDraw sends no
        /// request and OnDisable knows a spin was cut short.
        /// </summary>
        private bool isPlayAnime = false;

        public override void Awake()
        {
            gameObject.GetComponent<PrefabMount>();
            var panelTurntable = transform.Find("BeforeEffectPanel").GetComponent<UIPanel>();
            _turntable = panelTurntable.transform.Find("TurntableGroup/Turntable");
            _btnDraw = panelTurntable.transform.Find("TurntableGroup/CenterButtonPanel/BtnDraw").gameObject;
            _btnDetail = transform.Find("BtnDetail").gameObject;
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _resourceObj = transform.Find("ResourcesToolBar1").gameObject;

            _costLabel = panelTurntable.transform.Find("TurntableGroup/CenterButtonPanel/BtnDraw/NumLabel")
                .GetComponent<UILabel>();

            var panelCenter = panelTurntable.transform.Find("TurntableGroup/CenterButtonPanel").GetComponent<UIPanel>();
            _selectTween = panelTurntable.transform.Find("TurntableGroup/Select").GetComponent<TweenRotation>();
            _effectTrail = panelTurntable.transform.Find("EffectTrail").gameObject;
            _effectSpecialReward = panelTurntable.transform.Find("EffectSpecil").gameObject;
            _tweenEffectTrail = _effectTrail.GetComponent<TweenPosition>();
            _skipToggle = panelTurntable.transform.Find("SkipBtn").GetComponent<ToggleButton>();

            UIUtil.UpdatePanelOrder(panelTurntable, 1);
            UIUtil.UpdatePanelOrder(panelCenter, 1);
            // Item slots are built here once; Init only fills them, so Init relies on Awake having
            // run.
            AwakeInitTurnTableItem();
            AwakeInitSpecielItem();
        }

        void AwakeInitTurnTableItem()
        {
            var resPrefabMount = gameObject.GetComponent<PrefabMount>();
            var itemPrefab = resPrefabMount.GetGameObject("ActivityLuckDrawTurnItem");
            // Nine slots 40 degrees apart cover the full circle; the extra 20 puts each slot half
            // a step off the zero line, e.g. slot 0 at 20 and slot 8 at 340 degrees.
            for (int i = 0; i < 9; i++)
            {
                var gameObject = GameObject.Instantiate(itemPrefab, _turntable);
                gameObject.transform.localRotation = Quaternion.Euler(0, 0, i * 40 + 20);
                var hotfixItem = gameObject.GetComponent<HotfixItem>();
                // Reuses a HotfixItem already on the prefab instead of adding a second one.
                if (hotfixItem == null)
                {
                    hotfixItem = gameObject.AddComponent<HotfixItem>();
                }

                hotfixItem.InitWithHotfixName("ActivityLuckDrawTurnItem");
                _turntableItmeList.Add(hotfixItem.panel as ActivityLuckDrawTurnItem);
            }
        }

        void AwakeInitSpecielItem()
        {
            var resPrefabMount = gameObject.GetComponent<PrefabMount>();

            // Probes up to ten fixed positions and skips missing ones, so the special list may
            // hold fewer than ten entries; every later loop over it uses its Count.
            for (int i = 0; i < 10; i++)
            {
                var itemTrans = transform.Find($"BeforeEffectPanel/BigAwardList/ItemPos{i}/ActivityLuckDrawBigAwardItem");
                if (itemTrans != null)
                {
                    var itemGo = itemTrans.gameObject;
                    var itemHotfixItem = itemGo.GetComponent<HotfixItem>();
                    if (itemHotfixItem == null)
                    {
                        itemHotfixItem = itemGo.AddComponent<HotfixItem>();
                    }

                    itemHotfixItem.InitWithHotfixName("ActivityLuckDrawRewardItem");
                    _specialRewardList.Add(itemHotfixItem.panel as ActivityLuckDrawRewardItem);
                }
            }
        }

        /// <summary>
        /// Shows a resource bar for the first cost item of the first child definition under
        /// _resourceObj; its add button opens the goto panel only when the activity has relation
        /// ids.
        /// </summary>
        void AddBar(ActivityInfo activityInfo)
        {
            //添加资源条
            if (activityInfo != null && activityInfo.definition != null && activityInfo.definition.childList != null && activityInfo.definition.childList.Count > 0)
            {
                var def = activityInfo.definition.childList[0] as ActivityLuckDrawDefintion;
                if (def.costItems.list != null)
                {
                    var infoList =
                        ComponentUtil.CreateResourceBar(new uint[] { def.costItems.list[0].id });
                    if (activityInfo.definition.relationIds != null && activityInfo.definition.relationIds.Length > 0)
                    {
                        infoList[0].addButtonBack = (itemId) =>
                        {
                            UIManager.ShowModule("GoToPanel", activityInfo);
                        };
                    }

                    var resourcesToolBarInfo = new ResourcesToolBarInfo();
                    resourcesToolBarInfo.parent = _resourceObj;
                    resourcesToolBarInfo.infoList = infoList;
                    UIManager.ShowWidget("ResourcesToolBar", gameObject.name + "ResourcesToolBar",
                        resourcesToolBarInfo, "tr", 0, 0);
                }
            }
        }

        public override void Init(ActivityInfo info)
        {
            // The cost icon is created on the first Init and reused by later re-inits.
            if (_costIcon == null)
            {
                var panelTurntable = transform.Find("BeforeEffectPanel").GetComponent<UIPanel>();
                _costIcon = AssetManager.AddUIComponent<CommonIcon>(panelTurntable.transform.Find("TurntableGroup/CenterButtonPanel/BtnDraw/Icon"));
            }
            // Separate counters let wheel and special children fill their own lists in definition
            // order; children beyond a list's size are dropped by the Init helpers.
            int index = 0;
            int spectilIndex = 0;
            if (info != null)
            {
                _def = info.definition;
                for (int i = 0; i < info.definition.childList.Count; i++)
                {
                    var itemDef = info.definition.childList[i] as ActivityLuckDrawDefintion;
                    if (itemDef.group == GroupSmall)
                    {
                        //大转盘
                        InitTurnTableItem(itemDef, index);
                        index++;
                    }
                    else if (itemDef.group == GroupBig)
                    {
                        //替换按钮进度
                        InitSpecilAward(itemDef, spectilIndex);
                        spectilIndex++;
                    }
                }
                // Reapplies the current angle after refilling the slots, so the wheel keeps its
                // last landing position.
                SetTurnTableRotate(_startAngle);
                ButtonShow();
                AddBar(info);
            }
            // Clears any leftover highlight or trail, also when info is null.
            ResetAllEffect();
        }

        //根据配置刷新按钮显示
        public void ButtonShow()
        {
            // Cost comes from the first child definition only, so the button always shows that
            // definition's first cost entry.
            if (activityInfo != null && activityInfo.definition.childList != null)
            {
                // 读第一个转盘的配置
                var def = activityInfo.definition.childList[0] as ActivityLuckDrawDefintion;
                if (def != null)
                {
                    // costItems第一项为单抽
                    var costConfig = def.costItems.list[0];
                    UIUtil.UpdateIcon(_costIcon, costConfig.id, costConfig.type, costConfig.count, true, true);
                    _costIcon.isShowBorder = false;
                    _costIcon.numLabel = "";
                    _costLabel.text = "x" + costConfig.count.ToString();
                }
            }
        }

        public override void OnDisable()
        {
            // If the panel is hidden mid-spin the coroutine is stopped; when the animation was
            // still running the reward list is shown here and effects are reset, which also clears
            // isPlayAnime for the next enable.
            if (_viewShowCoroutine != null)
            {
                panel.StopCoroutine(_viewShowCoroutine);
                _viewShowCoroutine = null;
                if (isPlayAnime)
                {
                    PropertyManager.ShowItemList("", PropertyListType.ITEM);
                    ResetAllEffect();
                }
            }
            // Each removal mirrors an addition in OnEnable, so repeated enable and disable cycles
            // leave one handler per event.
            Tick.RemoveSecondsInvoke(RefreshTime);
            UIEventListener.Get(_btnDraw).onClick -= OnClickDraw;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityCallBack;

            UIEventListener.Get(_skipToggle).onClick -= OnClickToggle;
            UIEventListener.Get(_btnDetail).onClick -= OnClickDetail;
        }

        public override void OnEnable()
        {
            // RefreshTime runs once per second while the panel is enabled.
            Tick.AddSecondsInvoke(RefreshTime);
            UIEventListener.Get(_btnDraw).onClick += OnClickDraw;
            UIEventListener.Get(_skipToggle).onClick += OnClickToggle;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityCallBack;
            UIEventListener.Get(_btnDetail).onClick += OnClickDetail;
        }

        /// <summary>
        /// Relies on an earlier Init with info, since _def is only set there; a null lookup leaves
        /// the panel unchanged.
        /// </summary>
        public override void ActivityListInfoToReset()
        {
            //活动中心会主动推送活动数据，更新ui
            var info = ActivityManager.GetActivityInfo(_def.id);
            if (info != null)
            {
                Init(info);
            }
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Scans child definitions in order and returns the subId of the first one flagged special.
        /// </summary>
        public uint GetSpeciSubId()
        {
            if (activityInfo != null  && activityInfo.definition.childList != null)
            {
                for (int i = 0; i < activityInfo.definition.childList.Count; i++)
                {
                    var itemDef = activityInfo.definition.childList[i] as ActivityLuckDrawDefintion;
                    if (itemDef != null && itemDef.isSpecial)
                    {
                        return itemDef.subId;
                    }
                }
            }
            return 9; //9是错误兼容的正常逻辑的索引在0到8
        }

        //设置大转盘旋转
        public void SetTurnTableRotate(float angle)
        {
            _turntable.transform.localRotation = Quaternion.Euler(0, 0, angle);
            // Each slot's UpdateRotateShow runs after the turn; its body in
            // ActivityLuckDrawTurnItem is empty.
            foreach (var item in _turntableItmeList)
            {
                item.UpdateRotateShow();
            }
        }

        //转盘组大转盘列表初始化
        public void InitTurnTableItem(ActivityLuckDrawDefintion def, int index)
        {
            // Indexes past the nine built slots are ignored.
            if (index < _turntableItmeList.Count)
            {
                _turntableItmeList[index].Init(def);
                // Claimed state comes from the draw handler and is applied after Init, so it
                // reflects the current activity data.
                bool isGeted = HotfixActivityManager.acivityLuckDrawHandler.HaveGetedItem(activityInfo, def.subId);
                _turntableItmeList[index].UpdateRotateShow();
                _turntableItmeList[index].SetGeted(isGeted);
            }
        }

        //转盘抽奖播放
        public void PlayTurnTableView()
        {
            // The lock is set before starting; a running spin coroutine is stopped and replaced,
            // not run twice.
            isPlayAnime = true;
            if (_viewShowCoroutine != null)
            {
                panel.StopCoroutine(_viewShowCoroutine);
            }
            _viewShowCoroutine = panel.StartCoroutine(ViewCoroutine());
        }

        public IEnumerator ViewCoroutine()
        {
            // Normalising the start keeps every spin at about three turns no matter how many draws
            // came before; the yield then waits one frame before the first rotation.
            _startAngle %= 360;
            yield return null;
            var angle = _startAngle;
            //满速时角度(需要增加）
            var endAngle = 1080 - _targetAngle;
            // Example: target slot 2 gives _targetAngle 120 and endAngle 960, two turns plus 240
            // degrees; after the spin _startAngle becomes 240.
            var a = 0.0f;
            //收集转动时间
            var time = 0.0f;
            var allTime = 2.0f;

            // With the skip toggle selected the loop is bypassed and the wheel jumps straight to
            // endAngle.
            if (!_skipToggle.selected)
            {
                while (time < allTime)
                {
                    SetTurnTableRotate(angle);

                    var dt = Time.deltaTime;
                    time += dt;
                    dt = Mathf.Min(dt, 0.1f);
                    // Ease-out curve a = 2t/T - t²/T² rises from 0 to 1 with its slope falling to
                    // zero at T; with T = 2, t = 1 gives a = 0.75, so three quarters of the turn
                    // is covered in half the time.
                    a = (2f * time) / allTime - (time * time) / (allTime * allTime);
                    angle = _startAngle * (1 - a) + endAngle * a;
                    yield return null;
                }
            }

            // Snaps to the exact end angle, since the loop stops on whichever frame first passes
            // two seconds.
            SetTurnTableRotate(endAngle);
            _startAngle = endAngle % 360;
			// Big-group draw: plays the select tween, then reveals claimed states slot by slot,
			// starting at _rotateOffset and wrapping round, 0.1 seconds apart.
			if (this.group == GroupBig)
			{
                //大的组转盘倍率转完
                _selectTween.ResetToBeginning();
                _selectTween.PlayForward();
                for (int i = 0; i < _turntableItmeList.Count; i++)
                {
                    // Example: with offset 7 and nine slots, i = 0..8 visits slots 7, 8, 0, 1 and
                    // so on up to 6.
                    var index = GetRecyclingNumber(i + _rotateOffset, _turntableItmeList.Count);
                    var def = _turntableItmeList[index].Def;
                    var isGeted = HotfixActivityManager.acivityLuckDrawHandler.HaveGetedItem(activityInfo, def.subId);
                    _turntableItmeList[index].SetGeted(isGeted);
                    yield return new WaitForSeconds(0.1f); //转盘的倍率每个随机出现
                }

                // After a short pause, the box sequence below runs only when the drawn subId
                // differs from the special wheel entry's subId.
                yield return new WaitForSeconds(0.1f);

                //大的组转盘倍率转完
                if (this.subId != GetSpeciSubId())
                {
                    //如果没抽中替换按钮
                    //轨迹特效播放
                    PlayTrailEffect();
                    // Waits 0.9 seconds for the trail from the wheel to the boxes, then swaps it
                    // for the highlight effect.
                    yield return new WaitForSeconds(0.9f);
                    _tweenEffectTrail.gameObject.SetActive(false);
                    _effectSpecialReward.SetActive(true);

                    //先播放特殊宝箱流光
                    for (int i = 0; i < _specialRewardList.Count * 2; i++)
                    {
                        // Two laps over the boxes with delays shrinking 0.02 seconds per step and
                        // floored at 0.07: step 0 waits 0.25, step 5 waits 0.15, step 9 and later
                        // wait 0.07.
                        float time1 = 0.25f;
                        time1 -= i * 0.02f;
                        time1 = Mathf.Max(0.07f, time1);
                        var index = GetRecyclingNumber(i, _specialRewardList.Count);
                        Debug.Log(index);
                        // For i = 0 the previous index wraps to the last box, e.g. -1 with ten
                        // boxes gives 9, so the highlight moves off exactly one box each step.
                        var indexAfter = GetRecyclingNumber(i - 1, _specialRewardList.Count);
                        _effectSpecialReward.transform.position = _specialRewardList[index].transform.position;
                        _specialRewardList[indexAfter].SetSelect(false); //超出两个后去掉选中处理
                        _specialRewardList[index].SetSelect(true);
                        yield return new WaitForSeconds(time1); //转盘的倍率每个随机出现
                    }
                    _tweenEffectTrail.gameObject.SetActive(false);
                    //再播放抽中的特殊宝箱
                    for (int i = 0; i < _specialRewardList.Count; i++)
                    {
                        // The final lap steps at 0.07 seconds per box and stops on the box whose
                        // subId matches the draw; if none matches it runs the whole lap.
                        float time1 = 0.07f;
                        var index = GetRecyclingNumber(i, _specialRewardList.Count);
                        var indexAfter = GetRecyclingNumber(i - 1, _specialRewardList.Count);
                        _effectSpecialReward.transform.position = _specialRewardList[index].transform.position;
                        _specialRewardList[indexAfter].SetSelect(false); //超出两个后去掉选中处理
                        _specialRewardList[index].SetSelect(true);
                        yield return new WaitForSeconds(time1); //转盘的倍率每个随机出现
                        if (_specialRewardList[i].Def.subId == subId)
                        {
                            break;
                        }
                    }
                    // Claimed states of all boxes are refreshed once the highlight has stopped.
                    for (int i = 0; i < _specialRewardList.Count; i++)
                    {
                        var def = _specialRewardList[i].Def;
                        var isGeted = HotfixActivityManager.acivityLuckDrawHandler.HaveGetedItem(activityInfo, def.subId);
                        _specialRewardList[i].SetGeted(isGeted);
                    }

                    yield return new WaitForSeconds(0.1f);
                }
            }
			else if (this.group == GroupSmall)
			{
                //所有转盘倍率转完
                for (int i = 0; i < _turntableItmeList.Count; i++)
                {
                    // Small-group draw only refreshes every slot's claimed state after the spin.
                    var def = _turntableItmeList[i].Def;
                    var isGeted = HotfixActivityManager.acivityLuckDrawHandler.HaveGetedItem(activityInfo, def.subId);
                    _turntableItmeList[i].SetGeted(isGeted);
                }
            }

            // Both branches end by showing the reward list and clearing effects, which also
            // releases the draw lock.
            PropertyManager.ShowItemList("", PropertyListType.ITEM);
            ResetAllEffect();
        }

        //轨迹特效播放
        public void PlayTrailEffect()
        {
            // The end point is captured first at the first special box, then the start at the last
            // wheel slot's icon, so the trail flies from the wheel to the boxes; both lists must
            // be non-empty.
            _tweenEffectTrail.gameObject.transform.position = _specialRewardList[0].transform.position;
            _tweenEffectTrail.SetEndToCurrentValue();
            _tweenEffectTrail.gameObject.transform.position = _turntableItmeList[_turntableItmeList.Count - 1].Icon.transform.position;
            _tweenEffectTrail.SetStartToCurrentValue();
            _tweenEffectTrail.gameObject.SetActive(true);

            _tweenEffectTrail.ResetToBeginning();
            _tweenEffectTrail.PlayForward();
        }

        /// <summary>
        /// Wraps any index into 0..count-1, and a count below 1 is treated as 1, giving 0. C#
        /// remainder keeps the sign, so negatives need the extra add: -11 with count 10 gives -1,
        /// then 9.
        /// </summary>
        public static int GetRecyclingNumber(int index, int count)
        {
            if (count < 1) {
                count = 1;
            }
            if (index < 0) {
                index = (count + index % count) % count;
            } else if (index >= count) {
                index = index % count;
            }
            return index;
        }

        //重置所有的界面表现
        public void ResetAllEffect()
        {
            // Clearing this flag is what lets OnClickDraw start another draw.
            isPlayAnime = false;
            _tweenEffectTrail.gameObject.SetActive(false);
            _selectTween.ResetToBeginning();

            _effectSpecialReward.SetActive(false);

            foreach (var item in _specialRewardList)
            {
                item.SetSelect(false);
            }
        }

        //替换按钮进度初始化
        public void InitSpecilAward(ActivityLuckDrawDefintion def, int index)
        {
            // Indexes beyond the boxes found in Awake are ignored.
            if (index < _specialRewardList.Count)
            {
                _specialRewardList[index].Init(def);
                bool isGeted = HotfixActivityManager.acivityLuckDrawHandler.HaveGetedItem(activityInfo, def.subId);
                _specialRewardList[index].SetGeted(isGeted);
            }
        }

        //向服务器请求抽奖后回调
        public void OnJoinActivityCallBack(uint activityId, uint step, string type, int? param)
        {
            // Only replies for this panel's activity are handled; the result group and subId are
            // read from the draw handler when the event fires.
            if (activityId == activityInfo.id)
            {
                group = HotfixActivityManager.acivityLuckDrawHandler.LastDrawGroup;
                subId = HotfixActivityManager.acivityLuckDrawHandler.LastDrawSubId;
                // Big group lands on the special slot and remembers its index for the reveal
                // order; otherwise the wheel lands on the slot whose subId was drawn. The target
                // is i*40+40, e.g. slot 0 gives 40; if no slot matches, the previous _targetAngle
                // is kept.
                if (group == GroupBig)
                {
                    for (int i = 0; i < _turntableItmeList.Count; i++)
                    {
                        if (_turntableItmeList[i].Def.isSpecial)
                        {
                            _targetAngle = (i) * 40 + 40;
                            _rotateOffset = i;
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < _turntableItmeList.Count; i++)
                    {
                        if (_turntableItmeList[i].Def.subId == subId)
                        {
                            _targetAngle = (i) * 40 + 40;
                            break;
                        }
                    }
                }

                PlayTurnTableView();
            }
        }

        //抽奖按钮响应
        public void OnClickDraw(GameObject btn)
        {
            // Two-second throttle; the time is recorded before the animation check, so clicks
            // during a spin also restart the window.
            if ((DateTime.Now - _lastClickTime).TotalSeconds <= 2)
            {
                UIManager.ShowFloatTips("点击太频繁");
                return;
            }
            _lastClickTime = DateTime.Now;
            if (isPlayAnime)
            {
                return;
            }
            if (activityInfo != null && activityInfo.definition.childList != null)
            {
                // 读第一个转盘的配置
                var def = activityInfo.definition.childList[0] as ActivityLuckDrawDefintion;
                if (def != null)
                {
					// costItems第一项为单抽
					var costConfig = def.costItems.list[0];
                    if (costConfig != null)
					{
						// With enough items the get-reward view opens and a join request is sent,
						// and the spin starts when OnJoinActivityEvent answers; otherwise a tip is
						// shown and the goto panel opened.
						if (ItemManager.GetItemCount(costConfig.id) >= costConfig.count)
						{
							PropertyManager.OpenGet();
						    ActivityManager.ReqJoinActivity(activityInfo.id, 0);
						}
						else
						{
						    UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法抽奖"));
						    UIManager.ShowModule("GoToPanel", activityInfo);
						}
                    }
				}
			}
        }

        private void OnClickDetail(GameObject btn)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("ChristmasHelp"));
        }

        private void OnClickToggle(GameObject btn)
        {
            // Flips the skip toggle that ViewCoroutine reads when a spin begins.
            _skipToggle.Toggle();
        }

        //刷新活动时间
        private void RefreshTime()
        {
            // Runs every second through Tick and does nothing until activityInfo is set.
            if (activityInfo != null)
            {
                string description;
                ActivityManager.GetActivityTimeDes(out description, activityInfo);
                _timeLabel.text = description;
            }
        }
    }
}
