/*
 * One reward-track cell, also used as the standalone preview; it shows a level with up to three
 * rewards: normal, super and an extra "ex" definition. The scroll path calls Init, which reads
 * "info" and "ex" from the scroll info's extended dictionary and then raises the static
 * OnItemInit. The preview path calls InitInfo, which sets the same fields and redraws. RefreshUI
 * fetches pooled icons for the first reward of each definition, then RefreshStare sets the
 * claimed, gray and mask states. While enabled, the cell re-checks those states on award, push and
 * join events for its own activity; OnDisable unsubscribes and returns the icons to the pool.
 */
using System;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityNewDoctorLabRewardItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Static, so every cell, including ones recycled by the scroll, raises the same event;
        /// subscribers have to remove themselves, as the group does in OnDisable.
        /// </summary>
        public static Action OnItemInit;

        //等级
        private UILabel _levelLabel;

        //icons
        private CommonIcon _iconNormal;
        /// <summary>
        /// These icons stay null until RefreshUI and are returned to the pool and nulled in
        /// OnDisable.
        /// </summary>
        private CommonIcon _iconSuper;
        private CommonIcon _iconSuper2;

        //照灰
        private GameObject _normalMask;
        /// <summary>
        /// _lock is a child of _superMask and _lock2 is a child of _superMask2, so each lock shows
        /// only while its mask is active.
        /// </summary>
        private GameObject _superMask;
        private GameObject _superMask2;

        //日常解锁按钮
        private GameObject _lock;
        private GameObject _lock2;

        //是否是预览
        public bool isPreview;

        //数据
        public ActivityDoctorLabRewardShowItemInfo itemInfo;
        /// <summary>
        /// The matching actType 3 definition; it may be null, and every use of it checks for that.
        /// </summary>
        public ActivityDoctorLabDefinition exDef;

        public override void Awake()
        {
            var tf = gameObject.transform;
            _levelLabel = tf.Find("Rank").GetComponent<UILabel>();

            _normalMask = tf.Find("NormalMask").gameObject;
            _superMask = tf.Find("SuperMask").gameObject;
            _lock = _superMask.transform.Find("Lock").gameObject;

            _superMask2 = tf.Find("SuperMask2").gameObject;
            _lock2 = _superMask2.transform.Find("Lock").gameObject;

        }

        public override void Init(object obj)
        {
            var hotInfo = obj as HotfixCurrencyLoopBaseInfo;
            // Both fields are reset first so a recycled cell keeps no old data; a missing key
            // leaves its field null.
            itemInfo = null;
            exDef = null;
            if( hotInfo.hotfixExtendedDict != null)
            { 
                object o;
                if (hotInfo.hotfixExtendedDict.TryGetValue("info", out o))
                {
                    itemInfo = o as ActivityDoctorLabRewardShowItemInfo;
                }
                object o2;
                if (hotInfo.hotfixExtendedDict.TryGetValue("ex", out o2))
                {
                    exDef = o2 as ActivityDoctorLabDefinition;
                }
            }

            // Raised after every cell init, which makes the group re-pick its preview as cells
            // scroll in.
            if (OnItemInit != null)
            {
                OnItemInit.Invoke();
            }
        }

        /// <summary>
        /// Preview path: the data arrives directly rather than through a scroll info, and the
        /// redraw happens at once.
        /// </summary>
        public void InitInfo(ActivityDoctorLabRewardShowItemInfo targteInfo, ActivityDoctorLabDefinition exDef)
        {
            itemInfo = targteInfo;
            this.exDef = exDef;
            RefreshUI();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.OnJoinActivityEvent -= OnActivityJoinResult;
            UIEventListener.Get(gameObject).onClick -= OnItemClick;

            // Each icon is dropped back to the pool and nulled, so the next RefreshUI gets one
            // again through AddOrGetComponent.
            if (_iconNormal != null)
            {
                GameObjectPoolManager.ManualDropToCache(_iconNormal, true);
                _iconNormal = null;
            }

            if (_iconSuper != null)
            {
                GameObjectPoolManager.ManualDropToCache(_iconSuper, true);
                _iconSuper = null;
            }

            if (_iconSuper2 != null)
            {
                GameObjectPoolManager.ManualDropToCache(_iconSuper2, true);
                _iconSuper2 = null;
            }
        }

        public override void OnEnable()
        {
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.OnJoinActivityEvent += OnActivityJoinResult;
            UIEventListener.Get(gameObject).onClick += OnItemClick;
        }

        private void OnItemClick(UnityEngine.GameObject go)
        {
        }

        private void OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            // Only icons that already exist are updated. For each, the selected and gray states
            // both equal "claimed".
            if (this.itemInfo != null)
            {
                if (id == this.itemInfo.activity.id)
                {
                    if (_iconNormal != null)
                    {
                        bool over = ActivityManager.IsGetAwardOver(this.itemInfo.normalDef);
                        _iconNormal.isSelect = over;
                        _iconNormal.SetGray(over);
                    }

                    if (_iconSuper != null)
                    {
                        bool over = ActivityManager.IsGetAwardOver(this.itemInfo.superDef);
                        _iconSuper.isSelect = over;
                        _iconSuper.SetGray(over);
                    }
                    if (_iconSuper2 != null  && exDef !=null)
                    {
                        bool over = ActivityManager.IsGetAwardOver(exDef);
                        _iconSuper2.isSelect = over;
                        _iconSuper2.SetGray(over);
                    }
                }
            }
        }

        private void OnServicePushActivityChange(uint id, bool flag)
        {
            if (this.itemInfo != null)
            {
                if (id == this.itemInfo.activity.id)
                {
                    // Pushes and join results for this activity re-run the full state refresh,
                    // masks included.
                    RefreshStare();
                }
            }
        }

        private void OnActivityJoinResult(uint id, uint step, string type, int? param)
        {
            if (this.itemInfo != null)
            {
                if (id == this.itemInfo.activity.id)
                {
                    RefreshStare();
                }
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
            if (itemInfo != null)
            {
                if (isPreview)
                {
                    // The preview shows a formatted "reach level" text; track cells show the bare
                    // level number.
                    _levelLabel.text = string.Format(LangDefined.GetText("升至{0}级"), itemInfo.normalDef.level);
                }
                else
                {
                    _levelLabel.text = itemInfo.normalDef.level.ToString();
                }

                // AddOrGetComponent receives the current reference, so repeated RefreshUI calls
                // reuse an existing icon.
                _iconNormal = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("Normal").gameObject, _iconNormal);
                _iconSuper = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("Super").gameObject, _iconSuper);
                _iconSuper2 = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("Super2").gameObject, _iconSuper2);

                // Only the first reward of the definition is shown, at 80x80 with long-press tips;
                // an empty list leaves the icon untouched.
                if (itemInfo.normalDef.itemList.list.Count > 0)
                {
                    var normalAward = itemInfo.normalDef.itemList.list[0];
                    _iconNormal.SetSize(80, 80, false);
                    UIUtil.UpdateIconShow(
                        _iconNormal,
                        normalAward.id,
                        normalAward.type,
                        normalAward.count,
                        false,
                        _iconNormal.gameObject,
                        TipsTriggerType.LONG_PRESS,
                        2);

                    // Added once, so dragging on an icon still scrolls the track.
                    if (_iconNormal.GetComponent<UIDragScrollView>() == null)
                    {
                        _iconNormal.AddComponent<UIDragScrollView>();
                    }
                }

                if (itemInfo.superDef.itemList.list.Count > 0)
                {
                    var superAward = itemInfo.superDef.itemList.list[0];
                    _iconSuper.SetSize(80, 80, false);
                    UIUtil.UpdateIconShow(
                        _iconSuper,
                        superAward.id,
                        superAward.type,
                        superAward.count,
                        false,
                        _iconSuper.gameObject,
                        TipsTriggerType.LONG_PRESS,
                        2);

                    if (_iconSuper.GetComponent<UIDragScrollView>() == null)
                    {
                        _iconSuper.AddComponent<UIDragScrollView>();
                    }
                }
                // The ex icon is filled only when an ex definition is attached.
                if (exDef!=null && exDef.itemList.list.Count > 0)
                {
                    var superAward = exDef.itemList.list[0];
                    _iconSuper2.SetSize(80, 80, false);
                    UIUtil.UpdateIconShow(
                        _iconSuper2,
                        superAward.id,
                        superAward.type,
                        superAward.count,
                        false,
                        _iconSuper2.gameObject,
                        TipsTriggerType.LONG_PRESS,
                        2);

                    if (_iconSuper2.GetComponent<UIDragScrollView>() == null)
                    {
                        _iconSuper2.AddComponent<UIDragScrollView>();
                    }
                }

                RefreshStare();
            }
        }

        /// <summary>
        /// Needs itemInfo to be non-null; every caller checks this first. The super icon is updated
        /// under the normal icon's check because RefreshUI creates both together.
        /// </summary>
        private void RefreshStare()
        {
            if (_iconNormal != null)
            {
                bool over = ActivityManager.IsGetAwardOver(itemInfo.normalDef);
                _iconNormal.isSelect = over;
                _iconNormal.SetGray(over);

                over = ActivityManager.IsGetAwardOver(itemInfo.superDef);
                _iconSuper.isSelect = over;
                _iconSuper.SetGray(over);
            }
            if (_iconSuper2 != null && exDef!=null)
            {
                bool over = ActivityManager.IsGetAwardOver(exDef);
                _iconSuper2.isSelect = over;
                _iconSuper2.SetGray(over);
            }

            //普通奖励一般状态

            _normalMask.SetActive(!itemInfo.IsUnlock());

            //特殊信息一般状态

            _superMask.SetActive(!itemInfo.IsSuperUnlock() );

            //日常联动解锁状态
            _lock.SetActive(!itemInfo.IsOpenMeal());


            //计划2 联动状态

            bool isActivationGroup1 = HotActivityDoctorLabHandler.IsActivationGroup1(itemInfo.activity.id);
            // The second super slot is masked while the normal level is locked or group 1 is not
            // activated. Its lock icon reflects only the group 1 state.
            _superMask2.SetActive(!itemInfo.IsUnlock() || !isActivationGroup1);
            _lock2.SetActive(!isActivationGroup1);
        }

        public override void Start()
        {
        }
    }
}
