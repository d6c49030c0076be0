/*
 * Runs an interactive cat in the main scene. Spine animations are chosen by short string names,
 * and clips are played on clicks. OnEnable hooks the click, the StrokeCatManager callback and a
 * once-per-second check. Each click updates a combo count, picks the award, extra-try, special or
 * plain stroke animation, and registers FrameLateInvoke. FrameLateInvoke waits for the one-shot
 * animation to complete, returns to the looping idle, shows any stored award items, then hands
 * over to BarFrameLateInvoke. That tick drains the combo bar until the combo window runs out.
 * SetAnim must run before any click or timer play, because AnimatorPlay uses _animatorHandler
 * without a null check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Sound;
using Dalnoro.App.StrokeCat;
using Dalnoro.App.Unit;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public partial class MainSceneCat : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        /// -- Start
        private string idleName = "1";
        /// <summary>
        /// Animation names passed to the handler. idleName, randomIdle1 and randomIdle3 are the
        /// looping idles that GetRandomIdleAnime chooses among; the rest are one-shot reactions.
        /// </summary>
        private string strokeName = "4";
        private string friedwoolName = "3";
        private string loveName = "5";
        private string awardName = "2";
        private string angryName = "6";
        private string randomIdle1 = "7";
        private string randomIdle3 = "9";

        /// <summary>
        /// Audio clip names looked up through AssetManager.GetUIBaseAudioClip.
        /// </summary>
        private string Cat_angry = "Cat_angry";
        private string Cat_happy = "Cat_happy";
        private string Cat_exciting = "8";
        private string Cat_touch = "Cat_touch";

        private Spine.Unity.SkeletonAnimation _animator;

        private Dalnoro.App.Unit.UnitAnimatorHandler _animatorHandler;

        private GameObject _effect;

        private UILabel _hitLabel;

        private UILabel _hitAddLabel;

        private UIProgressBar _bar;

        private System.Random _random = new System.Random();

        /// <summary>
        /// Total click count at which the daily award fires. It defaults to 1 and is randomized in
        /// Awake.
        /// </summary>
        private int _awardTimes = 1;
        /// <summary>
        /// _doubleHit counts consecutive clicks inside the combo window. _hit counts all clicks and
        /// is only ever incremented here, so once it reaches _awardTimes it stays there.
        /// </summary>
        private int _doubleHit = 0;
        private int _hit = 0;

        /// <summary>
        /// _isPalying marks a one-shot in progress. _isCantInterrupt, while playing, makes clicks
        /// and the idle timer ignore input. _isAward marks that the current one-shot is the award,
        /// so stored items are shown when it ends.
        /// </summary>
        private bool _isPalying = false;
        private bool _isCantInterrupt = false;
        private bool _isAward = false;
        /// <summary>
        /// _lastTime is the time of the last accepted click, and it is pushed forward every frame
        /// during a non-interruptible play. _idleTime is the time of the last click or of the last
        /// angry play.
        /// </summary>
        private float _lastTime;
        private float _idleTime;
        private List<ItemGetInfo> _itemGetList;
        /// <summary>
        /// The looping idle chosen most recently. Every one-shot returns to it.
        /// </summary>
        private string lastAnime;

        public override void Awake()
        {
            _effect = transform.Find("Effect").gameObject;
            if (HotProjectDefined.catFirstPrizeTimes != null && HotProjectDefined.catFirstPrizeTimes.Length >= 2)
            {
                // The upper bound of System.Random.Next is exclusive, so the +1 makes the
                // configured range inclusive: a range of 3 and 6 gives 3, 4, 5 or 6.
                _awardTimes = _random.Next(HotProjectDefined.catFirstPrizeTimes[0], HotProjectDefined.catFirstPrizeTimes[1] + 1);
            }

            _hitLabel = transform.Find("HitLabel").GetComponent<UILabel>();
            _hitAddLabel = _hitLabel.transform.Find("AddLabel").GetComponent<UILabel>();
            _bar = _hitLabel.transform.Find("Bar").GetComponent<UIProgressBar>();
            _hitLabel.gameObject.SetActive(false);
            _effect.SetActive(false);
        }

        public void SetAnim(Transform tf)
        {
        // Only the first call builds the handler. Later calls are ignored even if they pass a
        // different transform.
        if (_animatorHandler == null)
        {
            _animator = tf.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
            _animatorHandler = new UnitAnimatorHandler();
            _animatorHandler.animator = _animator;
            if (_animatorHandler != null)
            {
                if (string.IsNullOrEmpty(lastAnime))
                {
                    lastAnime = GetRandomIdleAnime();
                }

                _animatorHandler.AnimatorPlay(lastAnime, true);
            }
            }
        }

        public override void OnDestory()
        {
            StrokeCatManager.OnCatStrokeBack -= OnCatStrokeBack;
            Qingame.Utils.Tick.RemoveFrameLateInvoke(FrameLateInvoke);
            Qingame.Utils.Tick.RemoveFrameLateInvoke(BarFrameLateInvoke);
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            // Unhooks everything OnEnable added and clears the play flags. Zeroing _lastTime makes
            // the next click start a fresh combo. _doubleHit itself is left as is.
            UIEventListener.Get(gameObject).onClick -= OnCatClick;
            StrokeCatManager.OnCatStrokeBack -= OnCatStrokeBack;
            Qingame.Utils.Tick.RemoveFrameLateInvoke(FrameLateInvoke);
            Qingame.Utils.Tick.RemoveFrameLateInvoke(BarFrameLateInvoke);
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);

            _hitLabel.gameObject.SetActive(false);
            _isPalying = false;
            _isAward = false;
            _isCantInterrupt = false;
            _lastTime = 0;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnCatClick;
            StrokeCatManager.OnCatStrokeBack += OnCatStrokeBack;
            // Each enable picks a fresh idle, but only once SetAnim has created the handler.
            if (_animatorHandler != null)
            {
                lastAnime = GetRandomIdleAnime();
                _animatorHandler.AnimatorPlay(lastAnime, true);
            }
            _hitLabel.gameObject.SetActive(false);
            _effect.SetActive(false);

            // Removing before adding keeps a single registration of the per-second check across
            // repeated enables.
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            Qingame.Utils.Tick.AddSecondsInvoke(SecondsInvoke);

            _idleTime = Time.time;

        }

        public string GetRandomIdleAnime()
        {
            // The integer overload of UnityEngine.Random.Range excludes its max, so only 0, 1 and
            // 2 come out, one per idle.
            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0:
                    return idleName;
                case 1:
                    return randomIdle1;
                case 2:
                    return randomIdle3;
                default:
                    return idleName;
            }
        }

        private void SecondsInvoke()
        {
            // A non-interruptible one-shot suppresses the idle check.
            if (_isCantInterrupt && _isPalying)
            {
                return;
            }
            // Plays angry only after more than 180 s with neither a click nor an earlier angry
            // play. Resetting _idleTime here spaces the plays at least 180 s apart.
            if (Time.time - _lastTime > 180f && Time.time - _idleTime > 180f)
            {
                _idleTime = Time.time;
                Qingame.Utils.Tick.RemoveFrameLateInvoke(FrameLateInvoke);
                Qingame.Utils.Tick.RemoveFrameLateInvoke(BarFrameLateInvoke);
                Qingame.Utils.Tick.AddFrameLateInvoke(FrameLateInvoke);
                _isPalying = true;
                AnimatorPlay(angryName);
            }
        }

        private void OnCatStrokeBack(byte type)
        {
            // Type 1 shows the items at once unless an award animation is running. In that case
            // the list is stored for FrameLateInvoke to show when the animation ends. Other types
            // are ignored.
            if (type == 1)
            {
                _itemGetList = null;
                if (!_isAward)
                {
                    PropertyManager.ShowItemList("", 1);
                }
                else
                {
                    _itemGetList = PropertyManager.GetAllList();
                }
            }
            else if (type == 2)
            {
                // Type 2 starts the award animation itself, as non-interruptible, with the items
                // stored for display after it.
                _itemGetList = PropertyManager.GetAllList();
                Qingame.Utils.Tick.RemoveFrameLateInvoke(BarFrameLateInvoke);
                Qingame.Utils.Tick.RemoveFrameLateInvoke(FrameLateInvoke);
                Qingame.Utils.Tick.AddFrameLateInvoke(FrameLateInvoke);
                _isCantInterrupt = true;
                _isPalying = true;
                _isAward = true;
                AnimatorPlay(awardName);
            }
        }
        private void OnCatClick(GameObject go)
        {
            // With no accepted click for 5 s, any one-shot counts as finished, so the click below
            // is not blocked. During non-interruptible play _lastTime keeps moving, so this frees
            // the cat only once those per-frame updates have stopped.
            if (Time.time - _lastTime >= 5f)
            {
                _isPalying = false;
            }

            if (_isCantInterrupt && _isPalying)
            {
                return;
            }
            _idleTime = Time.time;
            Qingame.Utils.Tick.RemoveFrameLateInvoke(FrameLateInvoke);
            Qingame.Utils.Tick.RemoveFrameLateInvoke(BarFrameLateInvoke);
            float now = Time.time;
            // Combo check. With a window of 2 s, clicks at 10.0 and 11.5 give _doubleHit 2, and a
            // click at 14.0 resets it to 1.
            if (now - _lastTime < HotProjectDefined.catComboTaktTime)
            {
                _doubleHit++;
            }
            else
            {
                _doubleHit = 1;
            }
            _hit++;
            _lastTime = now;

            // Each accepted click starts an interruptible play and cancels any award or effect
            // state left from before.
            _isPalying = true;
            _isAward = false;
            _isCantInterrupt = false;
            _effect.SetActive(false);

            RefreshBar();
            Qingame.Utils.Tick.AddFrameLateInvoke(FrameLateInvoke);
            // The label is switched off and on so that it is re-activated on every combo click
            // once the combo reaches the display threshold.
            if (_doubleHit >= HotProjectDefined.catShowComboTime)
            {
                _hitLabel.gameObject.SetActive(false);
                _hitLabel.gameObject.SetActive(true);
                _hitAddLabel.text = "X" + _doubleHit.ToString();
            }
            else
            {
                _hitLabel.gameObject.SetActive(false);
            }
            // The award has priority over every other reaction and fires at most once per day
            // through isGetToday. The early return skips the other animations and sounds.
            if (_hit >= _awardTimes && !StrokeCatManager.isGetToday)
            {
                _isCantInterrupt = true;
                _isAward = true;
                AnimatorPlay(awardName);
                StrokeCatManager.RefCatStroke(true);
                return;
            }
            // An extra prize try happens on every multiple of catExtendPrizeTimes within a combo;
            // with 10 that is the 10th, 20th and later clicks.
            if (StrokeCatManager.isCanTryExtra && IsDivisible(_doubleHit, HotProjectDefined.catExtendPrizeTimes))
            {
                AnimatorPlay(strokeName);
                StrokeCatManager.RefCatStroke(false);
                return;
            }
            // Special actions are non-interruptible. One random value in 0 to 2 picks the
            // fried-wool play with the angry clip, or the love play with the effect and either the
            // happy or the exciting clip.
            if (IsDivisible(_doubleHit, HotProjectDefined.catSpActionTimes))
            {
                _isCantInterrupt = true;
                int i = _random.Next(0, 3);
                if (i == 1)
                {
                    AnimatorPlay(friedwoolName);
                    SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip(Cat_angry), false, 1f);
                }
                else if (i == 2)
                {
                    _effect.SetActive(true);
                    AnimatorPlay(loveName);
                    SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip(Cat_happy), false, 1f);
                }
                else if (i == 0)
                {
                    _effect.SetActive(true);
                    AnimatorPlay(loveName);
                    SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip(Cat_exciting), false, 1f);
                }
                
            }
            else
            {
                AnimatorPlay(strokeName);
                SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip(Cat_touch), false, 1f);
            }
        }

        private void AnimatorPlay(string name)
        {
            _animatorHandler.AnimatorPlay(name);
        }

        private bool IsDivisible(int a, int b)
        {
            // A count of zero never counts as divisible, so a reset combo cannot trigger a
            // multiple-based reaction.
            if (a == 0)
            {
                return false;
            }
            return a % b == 0;
        }

        private void FrameLateInvoke()
        {
            if (_isPalying)
            {
                if (_isCantInterrupt)
                {
                    // Holding _lastTime at the current time during a non-interruptible play keeps
                    // the combo bar full and stops the combo window and the 5 s release from
                    // running out mid-animation.
                    _lastTime = Time.time;
                }
                RefreshBar();
                // Polls the current entry on track 0, the one that one-shot plays use, and ends
                // the play when it reports complete.
                if (_animatorHandler.animator.state.GetCurrent(0).IsComplete)
                {
                    _isPalying = false;
                    _isCantInterrupt = false;
                    if (string.IsNullOrEmpty(lastAnime))
                    {
                        lastAnime = GetRandomIdleAnime();
                    }
                    _animatorHandler.AnimatorPlay(lastAnime, true);
                    // Stored award items are shown only after an award play and only if the list
                    // is non-empty. The list is dropped either way.
                    if (_isAward && _itemGetList != null)
                    {
                        if (_itemGetList.Count > 0)
                        {
                            App.UI.UIManager.ShowModule("ItemGetPanel", new object[] { "", _itemGetList, (byte)1 });
                        }
                        _itemGetList = null;
                    }
                    _isAward = false;
                    Qingame.Utils.Tick.RemoveFrameLateInvoke(FrameLateInvoke);
                    _effect.SetActive(false);
                    // After a play ends, control passes to the bar tick. The same happens at 456
                    // when no play is active.
                    AddBarFrameLateInvoke();
                }
            }
            else
            {
                Qingame.Utils.Tick.RemoveFrameLateInvoke(FrameLateInvoke);
                _effect.SetActive(false);
                AddBarFrameLateInvoke();
            }
        }

        private void AddBarFrameLateInvoke()
        {
            Qingame.Utils.Tick.RemoveFrameLateInvoke(BarFrameLateInvoke);
            // The bar keeps ticking only while the combo is large enough to be shown.
            if (_doubleHit >= HotProjectDefined.catShowComboTime)
            {
                Qingame.Utils.Tick.AddFrameLateInvoke(BarFrameLateInvoke);
            }
        }

        private void BarFrameLateInvoke()
        {
            RefreshBar();
        }

        private void RefreshBar()
        {
            float passTime = Time.time - _lastTime;
            if (passTime < HotProjectDefined.catComboTaktTime)
            {
                // The bar shows the fraction of the window left. With a 2 s window and 0.5 s gone
                // it reads 0.75.
                _bar.value = (HotProjectDefined.catComboTaktTime - passTime) / HotProjectDefined.catComboTaktTime;
            }
            else
            {
                // Once the window has passed, the bar tick stops, the label hides and the combo
                // resets to zero.
                Qingame.Utils.Tick.RemoveFrameLateInvoke(BarFrameLateInvoke);
                _hitLabel.gameObject.SetActive(false);
                _doubleHit = 0;
            }
        }

        public override void Start()
        {

        }
        /// -- End
    }
}
