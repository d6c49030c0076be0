/*
 * Drives a UI drink item that slides between two points while showing one randomly chosen child of
 * "Alcohol", and reports when the slide's time has passed. After Drink, a per-frame handler pulls
 * the item toward a target object, and a coroutine then plays the matching drink effect and hides
 * the item. Awake caches the tween and children that Init and the frame handler use, so it must
 * run before Init. OnEnable registers the frame handler, and OnDisable removes it, the pending end
 * timeout and any running coroutine. Drink and OnFram share isDrunk, _isFlying, _flyTime and
 * _targetGo, and DelayMiss reuses the id chosen in Init.
 */
using System;
using System.Collections;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class ActivityDrinkInviteItem : IGameHotFixItemInterface
    {
        public int id { get; private set; }

        public bool isDrunk { get; private set; } //是否已经喝

        /// <summary>
        /// Raised with this item's GameObject when the timeout set in Init elapses. It fires even
        /// after Drink, unless the item is disabled or Init runs again first.
        /// </summary>
        public Action<GameObject> OnTargetEndAction;

        private TweenPosition _tweenPosition;

        private Transform _alcohol;

        private GameObject _drinkEffectObj;

        /// <summary>
        /// Handle of the running DelayMiss coroutine, kept so a later arrival or OnDisable can stop
        /// it.
        /// </summary>
        private Coroutine _itemAct;

        /// <summary>
        /// Seconds since Drink, used to end the fly-in after one second even if the target is never
        /// reached.
        /// </summary>
        private float _flyTime;

        private bool _isFlying;

        private GameObject _targetGo;

        public override void Awake()
        {
            _tweenPosition = this.transform.GetComponent<TweenPosition>();
            // Kept off so the item stays still until Init sets and plays the tween.
            _tweenPosition.enabled = false;
            _alcohol = this.transform.Find("Alcohol");
            _drinkEffectObj = this.transform.Find("DrinkEffect").gameObject;
        }

        public override void OnEnable()
        {
            Tick.AddFrameInvoke(OnFram);
        }

        public override void OnDisable()
        {
            Tick.RemoveTimeoutInvoke(OnTweenEnd);
            Tick.RemoveFrameInvoke(OnFram);
            if (_itemAct != null)
            {
                Tick.StopCoroutineInvoke(_itemAct);
            }
        }

        public void Init(Vector2 startPoint, Vector2 endPoint, float speed)
        {
            isDrunk = false;
            int childCount = _alcohol.childCount;
            // The int overload of Random.Range excludes its upper bound, so id is a valid child
            // index from 0 to childCount - 1.
            id = UnityEngine.Random.Range(0, childCount);
            for (int i = 0; i < _alcohol.childCount; i++)
            {
                if (id == i)
                {
                    _alcohol.GetChild(i).gameObject.SetActive(true);
                    // The drink effect is placed at the "Effect" child of the chosen bottle.
                    _drinkEffectObj.transform.position = _alcohol.GetChild(i).Find("Effect").position;
                }
                else
                {
                    _alcohol.GetChild(i).gameObject.SetActive(false);
                }
            }

            // Only the horizontal distance sets the duration: start x -400, end x 400 and speed
            // 200 give 4 seconds, and the next line turns a negative result positive.
            float moveTime = (endPoint.x - startPoint.x) / speed;
            moveTime = moveTime > 0 ? moveTime : -moveTime;
            _tweenPosition.from = startPoint;
            _tweenPosition.to = endPoint;
            _tweenPosition.duration = moveTime;
            _tweenPosition.ResetToBeginning();
            _tweenPosition.PlayForward();
            _drinkEffectObj.SetActive(false);
            // Removing before adding leaves a single pending end callback when a pooled item is
            // initialised again.
            Tick.RemoveTimeoutInvoke(OnTweenEnd);
            Tick.AddTimeoutInvoke(OnTweenEnd, _tweenPosition.duration);
        }

        private void OnTweenEnd()
        {
            OnTargetEndAction?.Invoke(this.gameObject);
        }

        /// <summary>
        /// 开始被吸入酒壶
        /// </summary>
        public void Drink(GameObject go)
        {
            isDrunk = true;
            // Stops the tween so it does not overwrite the positions OnFram sets each frame.
            _tweenPosition.enabled = false;
            _flyTime = 0.0f;
            _isFlying = true;
            _targetGo = go;
        }

        private void OnFram()
        {
            if (isDrunk && _isFlying)
            {
                _flyTime += Time.deltaTime;
                // The target's origin goes to world space and then into this item's parent space,
                // so it can be compared with localPosition.
                Vector2 ePos =
                    _targetGo.transform.TransformPoint(Vector2.zero);
                ePos = transform.parent.InverseTransformPoint(ePos);
                // Moves at most 30 local units per frame, whatever the frame time.
                this.transform.localPosition = Vector2.MoveTowards(this.transform.localPosition, ePos, 30);
                // Arrival is within 5 units, or after one second of flying, which is about 60
                // frames at 60 fps.
                if (Vector2.Distance(this.transform.localPosition, ePos) < 5 || _flyTime > 1.0f)
                {
                    _isFlying = false;
                    if (_itemAct != null)
                    {
                        Tick.StopCoroutineInvoke(_itemAct);
                    }

                    _itemAct = Tick.StartCoroutineInvoke(DelayMiss());
                }
            }
        }

        private IEnumerator DelayMiss()
        {
            yield return new WaitForSeconds(0.2f);
            for (int i = 0; i < _drinkEffectObj.transform.childCount; i++)
            {
                // Shows only the effect child whose index equals the bottle id.
                _drinkEffectObj.transform.GetChild(i).gameObject.SetActive(id == i);
            }

            // Turning the object off and on again restarts its effects, even if it was already
            // active.
            _drinkEffectObj.gameObject.SetActive(false);
            _drinkEffectObj.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.3f); //由特效时间决定
            // Hiding the item triggers OnDisable, which clears its frame handler and timeout.
            this.gameObject.SetActive(false);
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
