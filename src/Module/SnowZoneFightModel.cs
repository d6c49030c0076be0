/*
 * Moves a character across a bounded snow-zone field and picks its Spine animation. Callers set
 * xSpeed, ySpeed and the decelerations, then call Move, which registers a late per-frame callback
 * with Tick. Each frame that callback updates transform.localPosition and clamps x to minX..maxX.
 * A nonzero ySpeed means the character is airborne, rising or falling. A zero ySpeed means it
 * slides sideways until friction stops it. Init loads or reuses the "Unit" prefab and resets it to
 * idle; OnDisable unregisters the callback, cancels a pending load and destroys the unit.
 */
using Qingame;
using Qingame.Utils;
using Dalnoro.App.Unit;
using System;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.Loader;
using Dalnoro.Mount;
using Spine.Unity;

namespace Dalnoro.Module
{
    /// <summary>
    /// 酷跑角色
    /// </summary>
    public class SnowZoneFightModel : IGameHotFixItemInterface
    {

        /// <summary>
        /// Animation names passed to the Spine state on track 0 by Play.
        /// </summary>
        public static string Idle = "idle";
        public static string Fall = "fall";
        public static string Jump = "jump";
        public static string Walk = "walk";

        /// <summary>
        /// Scales xSpeed and ySpeed into local units per second: with speed 120, xSpeed 1 and a
        /// 0.02 s frame, x moves 2.4.
        /// </summary>
        public float speed = 120;
        public float xDeceleration;
        public float yDeceleration;
        public float yTime;
        public float xSpeed;
        public float ySpeed;

        /// <summary>
        /// Guards against registering the frame callback twice; every path that unregisters the
        /// callback also clears it, except Stop's early return.
        /// </summary>
        private bool _isMove;

        public Action<float> OnJumpOver;
        public Action OnMove;

        public bool isJump;
        public float jumpTime;
        public SnowZoneFightPlatform nowPos;
        public float maxX;
        public float minX;

        private GameObject _unit;
        private PrefabFilp _prefabFilp;
        private bool _isLeft = false;

        private SkeletonAnimation _animator;
        private string _animatorName;

        public bool isLow = false;

        private void DispatchMove()
        {
            if (OnMove != null)
                OnMove();
        }

        public override void Awake()
        {

        }

        /// <summary>
        /// A second call while already moving is ignored, so the speeds set by the caller are
        /// picked up by the running callback.
        /// </summary>
        public void Move()
        {
            if(!_isMove)
            {
                _isMove = true;
                Tick.AddFrameLateInvoke(AddFrameLateInvoke);
            }
        }

        /// <summary>
        /// OnMove fires before the position step, so listeners see the previous frame's position.
        /// </summary>
        void AddFrameLateInvoke()
        {
            DispatchMove();
            float delta = Time.deltaTime;

            Vector3 pos = transform.localPosition;

            // The callback itself never sets ySpeed back to zero, so once airborne the character
            // keeps falling until other code changes ySpeed.
            if(ySpeed != 0)
            {
                isJump = true;
                //横向
                if (xSpeed != 0)
                {
                    if (xDeceleration != 0)
                    {
                        if (xSpeed > 0)
                        {
                            // Friction moves xSpeed toward zero without crossing it: 0.5 with
                            // deceleration 2 over 0.02 s becomes 0.46.
                            xSpeed -= xDeceleration * delta;
                            if (xSpeed < 0)
                            {
                                xSpeed = 0;
                            }
                        }
                        else
                        {
                            xSpeed += xDeceleration * delta;
                            if (xSpeed > 0)
                            {
                                xSpeed = 0;
                            }
                        }
                    }

                    pos.x = pos.x + xSpeed * delta * speed;
                    if (pos.x > maxX)
                    {
                        pos.x = maxX;
                        // Hitting a side wall while rising turns the jump into a fall at once.
                        if(ySpeed > 0)
                        {
                            ySpeed = -0.01f;
                        }
                    }
                    else if(pos.x < minX)
                    {
                        pos.x = minX;
                        if (ySpeed > 0)
                        {
                            ySpeed = -0.01f;
                        }
                    }
                    SetDirection();
                }

                //竖向
                yTime += delta;
                // Vertical speed stays constant until yTime passes szJumpUniformTime, after which
                // gravity applies.
                if(yTime > HotProjectDefined.szJumpUniformTime)
                {
                    yDeceleration = HotProjectDefined.szYDeceleration;
                }

                if (ySpeed > 0)
                {
                    Play(Jump, false);
                    pos.y = pos.y + ySpeed * delta * speed;
                    ySpeed -= yDeceleration * delta;

                    // Clamped to a small negative value rather than zero so the next frame stays
                    // in the airborne branch and starts falling.
                    if (ySpeed <= 0)
                    {
                        ySpeed = -0.001f;
                    }
                }
                else
                {
                    // Falling always uses full gravity, even before the uniform-rise time has
                    // passed.
                    yDeceleration = HotProjectDefined.szYDeceleration;
                    Play(Fall, false);
                    pos.y = pos.y + ySpeed * delta * speed;
                    ySpeed -= yDeceleration * delta;
                }

                transform.localPosition = pos;
            }
            else
            {
                if (xSpeed != 0)
                {
                    isJump = false;
                    if (xDeceleration != 0)
                    {
                        // SetMoveStep reads this flag: while it is set the walk plays at normal
                        // rate instead of 1.5x.
                        isLow = true;
                        if (xSpeed > 0)
                        {
                            xSpeed -= xDeceleration * delta;
                            if (xSpeed < 0)
                            {
                                // Friction overshot zero, so the slide ends here; the early return
                                // skips this frame's position update.
                                Play(Idle, true);
                                xSpeed = 0;
                                _isMove = false;
                                isJump = false;
                                Tick.RemoveFrameLateInvoke(AddFrameLateInvoke);
                                return;
                            }
                        }
                        else
                        {
                            xSpeed += xDeceleration * delta;
                            if (xSpeed > 0)
                            {
                                Play(Idle, true);
                                xSpeed = 0;
                                _isMove = false;
                                isJump = false;
                                Tick.RemoveFrameLateInvoke(AddFrameLateInvoke);
                                return;
                            }
                        }
                    }

                    // A slow slide below szLowMinSteep shows idle while still drifting.
                    if(Math.Abs(xSpeed) < HotProjectDefined.szLowMinSteep)
                    {
                        Play(Idle, true);
                    }
                    else
                    {
                        Play(Walk, true);
                        SetMoveStep();
                    }

                    pos.x = pos.x + xSpeed * delta * speed;
                    if (pos.x > maxX)
                    {
                        pos.x = maxX;
                    }
                    else if (pos.x < minX)
                    {
                        pos.x = minX;
                    }
                    transform.localPosition = pos;
                    SetDirection();
                }
                else
                {
                    // Both speeds are zero, so nothing remains to animate and the callback removes
                    // itself.
                    Play(Idle, true);
                    _isMove = false;
                    isJump = false;
                    Tick.RemoveFrameLateInvoke(AddFrameLateInvoke);
                }
            }
        }

        //设置朝向
        private void SetDirection()
        {
            // When xSpeed is zero the last facing is kept.
            if(xSpeed != 0)
            {
                bool isLeft = xSpeed < 0 ? true : false;

                // The flip is only written when the unit exists and the facing actually changes.
                if (_unit != null && _isLeft != isLeft)
                {
                    _isLeft = isLeft;
                    _prefabFilp.isFilpX = _isLeft;
                }
            }
        }

        //坠落
        public void Down(float speed)
        {
            // Forces a negative, nonzero ySpeed so the frame callback takes the airborne branch:
            // Down(-0.5) keeps -0.5, Down(0) gives -0.001.
            if(speed < -0.001f)
            {
                ySpeed = speed;
            }
            else
            {
                ySpeed = -0.001f;
            }

            // Cuts horizontal drift to a tenth when a fall starts.
            xSpeed *= 0.1f;

            Move();
        }

        //停止
        public void Stop()
        {
            // Does nothing while the magnitude of ySpeed is 0.001 or more, so it cannot cancel a
            // jump or fall.
            if(Math.Abs(ySpeed) < 0.001f)
            {
                xSpeed = 0;
                _isMove = false;
                isJump = false;
                Play(Idle, true);
                Tick.RemoveFrameLateInvoke(AddFrameLateInvoke);
            }
        }

        public void Init()
        {
            if (_unit == null)
            {
                // Loads asynchronously; OnModelComplete receives the instance and finishes setup.
                AssetManager.prefabLoader.LoadInstance("Unit", 5, OnModelComplete);
            }
            else
            {
                InitModel();
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            _isMove = false;
            isJump = false;
            Tick.RemoveFrameLateInvoke(AddFrameLateInvoke);

            // Cancels a load that is still pending so OnModelComplete cannot run after disable.
            AssetManager.prefabLoader.CancelLoad(OnModelComplete);
            if (_unit != null)
            {
                GameObject.Destroy(_unit);
            }
        }

        void OnModelComplete(GameObject go)
        {
            _unit = go;
            // The unit is parented under this object, so the localPosition changes here move it.
            TransformUtil.SetParentAndLayer(gameObject, _unit);
            _unit.SetActive(true);
            _unit.transform.localScale = new Vector3(55, 55, 55);

            _unit.AddComponent<UnitUI>();
            _prefabFilp = _unit.transform.AddComponent<PrefabFilp>();
            EffectSortingOrder order = _unit.AddComponent<EffectSortingOrder>();
            order.addOrder = 2;
            _animator =  _unit.GetComponentInChildren<SkeletonAnimation>();
            
            // Runs last because it needs _animator and _prefabFilp to be assigned.
            InitModel();
        }

        private void InitModel()
        {
            // Clearing the cached name makes the next Play apply even if Idle was the last
            // animation.
            _animatorName = string.Empty;
            Play(Idle, true);
            if (_prefabFilp != null)
            {
                _isLeft = false;
                _prefabFilp.isFilpX = false;
            }
        }

        void Play(string name, bool loop)
        {
            // Skips restarting an animation that is already playing. The name is only recorded
            // once the animator is ready, so a call made before loading is applied on a later
            // call.
            if (_animatorName != name)
            {
                if (_animator != null && _animator.state != null)
                {
                    // Each change resets the rate, so SetMoveStep re-applies its rate on every
                    // walking frame.
                    _animator.timeScale = 1;
                    _animatorName = name;
                    _animator.state.SetAnimation(0, name, loop);
                }
                    
            }
        }

        //步伐有快慢
        void SetMoveStep()
        {
            if (_animator == null)
            {
                return;
            }

            // Gives a normal rate for low-speed walking and 1.5x otherwise.
            if(isLow)
            {
                _animator.timeScale = 1;
            }
            else
            {
                _animator.timeScale = 1.5f;
            }
            
        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {
        }
    }
}
