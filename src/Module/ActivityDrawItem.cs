/*
 * Shows a hero model in a slot and, on request, plays an effect and then either restyles the model
 * with a rotation tween or plays a death animation and clears it. Each outcome is reported through
 * OnRefresh. Init decides from the draw history whether the slot starts empty or shows the default
 * model. At most one sequence runs per item: each start, Init, disable or destroy stops the
 * previous one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityDrawItem : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        /// <summary>
        /// Receives 1 after the restyle path and 0 after the death path.
        /// </summary>
        public Action<int> OnRefresh;
        private UIModelView _model;
        private TweenRotation _tween;
        private GameObject _effect;
        private int _index;
        private Coroutine _coroutine;
        private Dalnoro.App.Activity.ActivityDrawInfo _drawInfo;
        public int index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }
        /// <summary>
        /// One HeroInfo per item; its unit and rank are fixed in Awake, and only its clothes change
        /// between steps.
        /// </summary>
        Dalnoro.App.Property.HeroInfo _heroInfo = new Dalnoro.App.Property.HeroInfo();
        public override void Awake()
        {
            _tween = transform.Find("Tween").GetComponent<TweenRotation>();
            _tween.enabled = false;
            _effect = transform.Find("Effect").gameObject;
            _effect.SetActive(false);

            _heroInfo.unitId = 1512;
            _heroInfo.rank = 5;
        }
        /// <summary>
        /// A slot whose index is in drawInfo.history starts with no model; any other slot shows the
        /// default clothes. Any running sequence is stopped and the tween is put at its end pose.
        /// </summary>
        public void Init(int index, Dalnoro.App.Activity.ActivityDrawInfo drawInfo)
        {
            if (_model == null)
            {
                _model = _tween.transform.AddComponent<UIModelView>();
            }
            _effect.SetActive(false);
            _index = index;
            _drawInfo = drawInfo;
            _heroInfo.SetHeroShowClothes(0);
            if (drawInfo.history.Contains(index))
            {
                _model.Clear();
            }
            else
            {
                _model.InitNew(_heroInfo, 50, "idle");
            }
            if (_coroutine != null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
            _tween.ResetToEnd();
        }
        /// <summary>
        /// Restarts the sequence, stopping any one already running.
        /// </summary>
        public void PlayTween(bool flag)
        {
            if(_coroutine!=null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
            _coroutine = Qingame.Utils.Tick.StartCoroutineInvoke(CoroutineInvoke(flag));
        }
        /// <summary>
        /// Waits one frame and restarts the effect, then waits a second. With flag true, it
        /// restyles the model and plays the tween from the start, then reports 1 after another
        /// second, about two seconds in total. With flag false, it plays death without looping if a
        /// spine is found, then clears and reports 0 after two seconds, about three in total.
        /// </summary>
        private IEnumerator CoroutineInvoke(bool flag)
        {
            yield return null;
            _effect.SetActive(false);
            // Turning the effect off and on again restarts it even if it was still active.
            _effect.SetActive(true);
            yield return new WaitForSeconds(1);
            if (flag)
            {
                _heroInfo.SetHeroShowClothes(1512200);
                _model.InitNew(_heroInfo, 50, "idle");
                _tween.ResetToStart();
                _tween.PlayForward();
                yield return new WaitForSeconds(1);
                if (OnRefresh != null)
                {
                    OnRefresh(1);
                }
            }
            else
            {
                if (_model.unit != null)
                {
                    var spine = _model.unit.GetComponentInChildren<SkeletonAnimation>();
                    if (spine != null)
                    {
                        if (spine.state != null)
                        {
                            spine.state.SetAnimation(0, "death", false);
                        }
                    }
                }
                yield return new WaitForSeconds(2);
                _model.Clear();
                if (OnRefresh != null)
                {
                    OnRefresh(0);
                }
            }
        }
        public override void OnDestory()
        {
            if(_coroutine!=null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
        }
        /// <summary>
        /// Stopping the sequence here means OnRefresh is not called for a hidden item, and the
        /// effect is hidden too.
        /// </summary>
        public override void OnDisable()
        {
            if (_coroutine != null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
            _effect.SetActive(false);
        }
        public override void OnEnable()
        {

        }
        public override void Start()
        {

        }
    }
}
