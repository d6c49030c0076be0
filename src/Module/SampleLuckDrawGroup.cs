/*
 * Drives a luck-draw wheel. Init reads the activity definition, lays out one wheel item per child
 * in the small group evenly around the turntable, fills them, and shows the draw cost from the
 * first child's first cost entry. A draw click checks the cooldown, a running spin, the open state
 * and the item stock, then sends a join request. The join callback reads the last draw's group and
 * subId from the handler, picks a target angle and starts ViewCoroutine. That coroutine spins the
 * wheel, updates the received marks, shows the held-back items and resets the effects.
 * _startAngle, _targetAngle, _rotateOffset and isPlayAnime carry state across these steps, and a
 * ticker keeps the close mask in step with the open state.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.App.Util;
using Dalnoro.Mount;
using UnityEngine;
using System.Collections;
using Dalnoro.Module;

namespace Dalnoro.Module
{
    public class SampleLuckDrawGroup : IGameHotFixItemInterface
    {
        private CommonIcon _costIcon;
        private UILabel _costLabel;
        private GameObject _btnDraw;
        private ToggleButton _skipToggle;

        private TweenRotation _selectTween;

        private Transform _turntable;
        /// <summary>
        /// Resting rotation of the turntable in degrees. Each spin starts from it and stores its
        /// end angle here modulo 360.
        /// </summary>
        private float _startAngle = -0f;

        private ActivityDefinition _def;

        private GameObject _effectSpecialReward;
        private GameObject _effectTrail;
        private TweenPosition _tweenEffectTrail;

        private GameObject _resourceObj;

        private GameObject _closeMask;

        private List<ActivityLuckDrawTurnItem2> _turntableItmeList = new List<ActivityLuckDrawTurnItem2>();

        private Coroutine _viewShowCoroutine;

        private uint subId;
        private uint group;
        /// <summary>
        /// Degrees between neighbouring wheel items, set to 360 divided by the item count in
        /// ReposiotnItem.
        /// </summary>
        private float step = 1;
        /// <summary>
        /// Angle of the item to land on, equal to its list index times step.
        /// </summary>
        private float _targetAngle;
        /// <summary>
        /// List index of the special item. The big-group reveal starts its order from this index.
        /// </summary>
        private int _rotateOffset = 0;

        /// <summary>
        /// Starts as DateTime.MinValue, so the first click always passes the cooldown check.
        /// </summary>
        private DateTime _lastClickTime;

        /// <summary>
        /// True from PlayTurnTableView until ResetAllEffect. While it is true, draw clicks are
        /// ignored.
        /// </summary>
        private bool isPlayAnime;


        public override void Awake()
        {
            PrefabMount pm = gameObject.GetComponent<PrefabMount>();

            Transform wheelGroup = transform.Find("BeforeEffectPanel");
            var panel = wheelGroup.GetComponent<UIPanel>();

            _turntable = panel.transform.Find("TurntableGroup/Turntable");
            _btnDraw = panel.transform.Find("TurntableGroup/CenterButtonPanel/BtnDraw").gameObject;
            _resourceObj = transform.Find("ResourcesToolBar1").gameObject;
            _costLabel = panel.transform.Find("TurntableGroup/CenterButtonPanel/BtnDraw/NumLabel").GetComponent<UILabel>();

            var centerButtonPanel = panel.transform.Find("TurntableGroup/CenterButtonPanel").GetComponent<UIPanel>();
            _selectTween = panel.transform.Find("TurntableGroup/Select").GetComponent<TweenRotation>();

            _effectTrail = panel.transform.Find("EffectTrail").gameObject;
            _effectSpecialReward = panel.transform.Find("EffectSpecil").gameObject;
            _tweenEffectTrail = _effectTrail.GetComponent<TweenPosition>();

            _skipToggle = panel.transform.Find("SkipBtn").GetComponent<ToggleButton>();
            _closeMask = transform.Find("LuckDrawMask/CloseMask").gameObject;

            var luckpanel = transform.Find("LuckDrawMask").GetComponent<UIPanel>();

            UIUtil.UpdatePanelOrder(panel, 1);
            UIUtil.UpdatePanelOrder(centerButtonPanel, 1);
            UIUtil.UpdatePanelOrder(luckpanel, 3);


        }


        /// <summary>
        /// Places count items at equal angles. For example, count 8 gives a step of 45 and
        /// rotations of 0, 45, and so on up to 315. Existing items are only re-rotated. New ones
        /// are instantiated from the mounted prefab under the turntable and given a HotfixItem if
        /// they lack one.
        /// </summary>
        private void ReposiotnItem(int count)
        {
            var pm = gameObject.GetComponent<PrefabMount>();
            var go = pm.GetGameObject(typeof(ActivityLuckDrawTurnItem2).Name);
            step = 360f / (float)count;

            for (int i = 0; i < count; i++)
            {
                if (i < _turntableItmeList.Count)
                {
                    _turntableItmeList[i].gameObject.transform.localRotation = Quaternion.Euler(0, 0, i * step);
                }
                else
                {
                    GameObject item = GameObject.Instantiate(go, _turntable);
                    item.transform.localRotation = Quaternion.Euler(0, 0, i * step);

                    HotfixItem HotfixItem = item.GetComponent<HotfixItem>();
                    if (HotfixItem == null)
                    {
                        HotfixItem = item.AddComponent<HotfixItem>();
                    }
                    HotfixItem.InitWithHotfixName(typeof(ActivityLuckDrawTurnItem2).Name);

                    _turntableItmeList.Add(HotfixItem.panel as ActivityLuckDrawTurnItem2);
                }

            }

        }


        /// <summary>
        /// The cost icon component is added once, on the first Init. The small-group children are
        /// counted first so ReposiotnItem builds that many items before InitTurnTableItem fills
        /// them by the same running index. Big-group children go to InitSpecilAward instead, and
        /// children in neither group are skipped.
        /// </summary>
        public void Init(uint activityId)
        {
            if (_costIcon == null)
            {
                var panel = transform.Find("BeforeEffectPanel").GetComponent<UIPanel>();
                _costIcon = AssetManager.AddUIComponent<CommonIcon>(panel.transform.Find("TurntableGroup/CenterButtonPanel/BtnDraw/Icon"));
            }

            int countSmall = 0;
            int countBig = 0;

            var activityInfo = ActivityManager.GetActivityInfo(activityId);
            if (ActivityManager.GetActivityOpenState(activityId) != ActivityOpenState.Open)
            {
                _closeMask.SetActive(true);
            }
            else
            {
                _closeMask.SetActive(false);
            }

            _def = (ActivityDefinition)ActivityDefined.GetInstance().GetActivityDefinition(activityId);

            if (_def != null)
            {
                int n = 0;

                for (int i = 0; i < _def.childList.Count; i++)
                {
                    var currentDef = _def.childList[i] as ActivityLuckDrawDefintion;

                    if (currentDef.group == ActivityLuckDrawPanel.GroupSmall)
                    {
                        n++;
                    }

                }
                ReposiotnItem(n);

                for (int i = 0; i < _def.childList.Count; i++)
                {
                    var currentDef = _def.childList[i] as ActivityLuckDrawDefintion;

                    if (currentDef.group == ActivityLuckDrawPanel.GroupSmall)
                    {
                        InitTurnTableItem(currentDef, countSmall);
                        countSmall++;
                    }
                    else
                    {
                        if (currentDef.group == ActivityLuckDrawPanel.GroupBig)
                        {
                            InitSpecilAward(currentDef, countBig);
                            countBig++;
                        }
                    }
                }

                // Restores the resting angle left by the last spin, so re-initialising does not
                // snap the wheel back to zero.
                SetTurnTableRotate(_startAngle);
                ButtonShow();
                
            }

            ResetAllEffect();

        }


        /// <summary>
        /// Reads the cost from the first child's first cost entry, so childList must not be empty.
        /// The icon's own number is cleared and the count is shown only in the label, for example
        /// "x10".
        /// </summary>
        public void ButtonShow()
        {
            if (_def != null && _def.childList != null)
            {
                var currentDef = _def.childList[0] as ActivityLuckDrawDefintion;

                if (currentDef != null)
                {
                    AwardInfoDefinition award = currentDef.costItems.list[0];

                    UIUtil.UpdateIcon(_costIcon, award.id, award.type, award.count);
                    _costIcon.isShowBorder = false;
                    _costIcon.numLabel = "";
                    _costLabel.text = "x"+award.count.ToString();
                }
            }
        }



        public override void Start()
        {
          
        }

        public override void OnDestory()
        {
            
        }

        /// <summary>
        /// The handlers added in OnEnable are removed here so that they do not pile up across show
        /// and hide cycles. A running spin is stopped, and its held-back rewards are shown at once.
        /// </summary>
        public override void OnDisable()
        {
            if (_viewShowCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_viewShowCoroutine);
                _viewShowCoroutine = null;
                if (isPlayAnime)
                {
                    PropertyManager.ShowItemList("");
                    ResetAllEffect();
                }
            }

            Tick.RemoveSecondsInvoke(RefreshTime);
            UIEventListener.Get(_btnDraw).onClick -= OnClickDraw;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityCallBack;
            UIEventListener.Get(_skipToggle).onClick -= OnClickToggle;
        }

        public override void OnEnable()
        {
            Tick.AddSecondsInvoke(RefreshTime);
            UIEventListener.Get(_btnDraw).onClick += OnClickDraw;
            UIEventListener.Get(_skipToggle).onClick += OnClickToggle;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityCallBack;
        }

        /// <summary>
        /// Returns the subId of the first child marked special. When no child is marked special, it
        /// returns 9. _def must be set.
        /// </summary>
        public uint GetSpeciSubId()
        {
            if (_def.childList != null)
            {
                for (int i = 0; i < _def.childList.Count; i++)
                {
                    var currentDef = _def.childList[i] as ActivityLuckDrawDefintion;
                    if (currentDef != null && currentDef.isSpecial)
                    {
                        return currentDef.subId;
                    }
                }
            }
            return 9;
        }

        public void SetTurnTableRotate(float angle)
        {
            // Each item updates its own display after the turntable turns.
            _turntable.transform.localRotation = Quaternion.Euler(/*x=*/0, /*y=*/0, /*z=*/angle);


            foreach (var item in _turntableItmeList)
            {
                item.UpdateRotateShow();
            }
        }

        /// <summary>
        /// An index past the built items is ignored. The received mark is set only when the
        /// activity info exists.
        /// </summary>
        public void InitTurnTableItem(ActivityLuckDrawDefintion def, int index)
        {
            if (index < _turntableItmeList.Count)
            {
                _turntableItmeList[index].Init(def);
                _turntableItmeList[index].UpdateRotateShow();
                ActivityInfo info = ActivityManager.GetActivityInfo(_def.id);
                if (info != null)
                {
                    var isGeted = HotfixActivityManager.acivityLuckDrawHandler.HaveGetedItem(info, def.subId);
                    _turntableItmeList[index].SetGeted(isGeted);
                }
            }
        }

        /// <summary>
        /// Stops any spin that is still running before starting a new one, so only one coroutine
        /// drives the turntable.
        /// </summary>
        public void PlayTurnTableView()
        {
            isPlayAnime = true;

            if (_viewShowCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_viewShowCoroutine);
            }
            _viewShowCoroutine = Tick.StartCoroutineInvoke(ViewCoroutine());
        }

        public IEnumerator ViewCoroutine()
        {
            ActivityInfo activityInfo = ActivityManager.GetActivityInfo(_def.id);

            // The stored angle is reduced modulo 360 before the spin, and the coroutine waits one
            // frame before it turns.
            _startAngle %= 360;
            yield return null;
            
            float angle = _startAngle;
            // Three full turns minus the target angle brings the target item back to the zero
            // position. For example, a step of 45 and index 2 give a target of 90 and an end of
            // 990; since 990 % 360 is 270, the item ends at 270 + 90 = 360, which is 0.
            float endAngle = 360 * 3 - _targetAngle;
            float delta = 0;
            float time = 0;
            float allTime = 2;

            // The skip toggle is read once here. When it is selected, the loop is skipped and the
            // wheel jumps straight to the end angle.
            if (!_skipToggle.selected)
            {
                while (time < allTime)
                {
                    SetTurnTableRotate(angle);
                    var dt = Time.deltaTime;
                    time += dt;
                    dt = Mathf.Min(dt, 0.1f);
                    // Ease-out over allTime 2: delta is 0 at time 0, 0.75 at time 1 and 1 at time
                    // 2, so the wheel slows to a stop. Overshoot on the last frame does not
                    // matter, because the end angle is applied exactly after the loop.
                    delta = 2 * time / allTime - (time * time) / (allTime * allTime);
                    angle = _startAngle * (1 - delta) + endAngle * delta;
                    yield return null;
                }
            }

            SetTurnTableRotate(endAngle);
            _startAngle = endAngle % 360;

            
            // For a big-group draw, the select tween plays and the marks update one item every 0.1
            // seconds. The order starts from the special item, with indexes taken from
            // GetRecyclingNumber over the list count. For a small-group draw, all marks update at
            // once.
            if (group == ActivityLuckDrawPanel.GroupBig)
            {
                _selectTween.ResetToBeginning();
                _selectTween.PlayForward();
                for (int i = 0; i < _turntableItmeList.Count; i++)
                {
                    var currentIndex = ActivityLuckDrawPanel.GetRecyclingNumber(i + _rotateOffset, _turntableItmeList.Count);
                    var currentDef = _turntableItmeList[currentIndex].Def;

                    var isGeted = HotfixActivityManager.acivityLuckDrawHandler.HaveGetedItem(activityInfo, currentDef.subId);
                    _turntableItmeList[currentIndex].SetGeted(isGeted);
                    yield return new WaitForSeconds(0.1f);
                }
                yield return new WaitForSeconds(0.1f);
            }
            else if (group == ActivityLuckDrawPanel.GroupSmall)
            {
                for (int i = 0; i < _turntableItmeList.Count; i++)
                {
                    var currentDef = _turntableItmeList[i].Def;

                    var isGeted = HotfixActivityManager.acivityLuckDrawHandler.HaveGetedItem(activityInfo, currentDef.subId);
                    _turntableItmeList[i].SetGeted(isGeted);
                }
            }


            // Shows the held-back rewards, then resets the effects, which clears isPlayAnime so
            // draws are accepted again.
            PropertyManager.ShowItemList("");

            ResetAllEffect();
        }

        public void ResetAllEffect()
        {
            isPlayAnime = false;
            _tweenEffectTrail.gameObject.SetActive(false);
            _selectTween.ResetToBeginning();
            _effectSpecialReward.SetActive(false);
        }

        public void InitSpecilAward(ActivityLuckDrawDefintion def, int index)
        {
        }

        /// <summary>
        /// Ignores joins for other activities. A big-group draw targets the first special item, and
        /// any other group targets the item whose subId matches. When nothing matches, the previous
        /// target angle is kept. this.step is needed because the parameter step hides the field.
        /// </summary>
        public void OnJoinActivityCallBack(uint activityId, uint step, string type, int? param)
        {
            if (activityId == _def.id)
            {
                group = HotfixActivityManager.acivityLuckDrawHandler.LastDrawGroup;
                subId = HotfixActivityManager.acivityLuckDrawHandler.LastDrawSubId;

                if (group == ActivityLuckDrawPanel.GroupBig)
                {
                    for (int i = 0; i < _turntableItmeList.Count; i++)
                    {
                        if (_turntableItmeList[i].Def.isSpecial)
                        {
                            _targetAngle = i * this.step;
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
                            _targetAngle = i * this.step;
                            break;
                        }
                    }
                }

                PlayTurnTableView();
            }

        }




        #region CallBack

        public void OnClickDraw(GameObject btn)
        {
            // Clicks within 2 seconds of _lastClickTime are rejected. _lastClickTime is set
            // when a join request is sent.
            if ((DateTime.Now - _lastClickTime).TotalSeconds <= 2)
            {
                UIManager.ShowFloatTips("点击太频繁");
                return;
            }
            // A spin in progress blocks a new draw, even after the cooldown has passed.
            if (isPlayAnime)
            {
                return;
            }

            if (_def != null && _def.childList != null)
            {
                var actInfo = ActivityManager.GetActivityInfo(_def.id);

                if (ActivityManager.GetActivityOpenState(_def.id) == ActivityOpenState.Open)
                {

                    var currentDef = _def.childList[0] as ActivityLuckDrawDefintion;

                    if (currentDef != null)
                    {
                        AwardInfoDefinition award = currentDef.costItems.list[0];
                        if (award != null)
                        {
                            // The cooldown starts only when a request is actually sent, so a click
                            // rejected for low stock or a closed activity leaves it untouched.
                            if (ItemManager.GetItemCount(award.id) >= award.count)
                            {
                                PropertyManager.OpenGet();
                                _lastClickTime = DateTime.Now;
                                ActivityManager.ReqJoinActivity(_def.id);
                            }
                            else
                            {
                                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足"), ItemDefined.GetInstance().GetItemName(award.id)));
                            }
                        }
                    }

                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("活动已经过期"));
                }



            }
        }

        #endregion

        /// <summary>
        /// Flips the skip toggle, which the next spin reads when it starts.
        /// </summary>
        private void OnClickToggle(GameObject btn)
        {
            _skipToggle.Toggle();
        }


        #region Ticker

        /// <summary>
        /// Called by the ticker registered in OnEnable. It shows the close mask whenever the
        /// activity is not open and the activity info exists.
        /// </summary>
        private void RefreshTime()
        {
            if (_def != null)
            {
                ActivityInfo activityInfo = ActivityManager.GetActivityInfo(_def.id);
                if (activityInfo != null)
                {
                    string des;

                    ActivityManager.GetActivityTimeDes(out des, activityInfo);

                    if (ActivityManager.GetActivityOpenState(_def.id) != ActivityOpenState.Open)
                    {
                        _closeMask.SetActive(true);
                    }
                    else
                    {
                        _closeMask.SetActive(false);
                    }
                }

            }
        }



        #endregion


    }
}
