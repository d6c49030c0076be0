/*
 * Shows a model that idles and moves via a small state machine. Awake creates the model view, a
 * position tween and the machine, whose states list is [IdleState, MoveState]. Init loads the
 * model and enters idle, after first snapping the position back to zero when resetState is set.
 * Idle plays the "idle" animation and, after a random 1–3 second Tick timeout, switches to state
 * 1. Each state cancels its own pending timeout in OnEnd, and OnDisable ends the current state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Faeries;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame.Utils;
using hot;

namespace Dalnoro.Module
{
    public class UIFarmFaerisView : IGameHotFixItemInterface
    {
        public UIUnitResView modelView;
        public TweenPosition tweenPosition;
        public StateMachine modelMoveHandler;
        public override void Awake()
        {
            modelView = transform.Find("modelView").gameObject.AddComponent<UIUnitResView>();
            tweenPosition = transform.GetOrAddHComponent<TweenPosition>();
            modelMoveHandler = new StateMachine();
            modelMoveHandler.Awake(this);
        }

        public void Init(uint id,bool resetState = false)
        {
            modelView.sortingOrderOffset = 1;
            modelView.Init(id,90);
            // resetState snaps the tween target to the origin and stops the tween before idling.
            if (resetState)
            {
                modelMoveHandler.Reset();
            }
            else
            {
                modelMoveHandler.ChangeToState(0);
            }
        }

       

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Ending the current state removes its pending Tick timeout, so a disabled view gets
            // no late state switch.
            modelMoveHandler.OnDisable();
        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {

        }

        /// <summary>
        /// Index 0 is IdleState and index 1 is MoveState, in the order Awake adds them. An index at
        /// or past the count is ignored.
        /// </summary>
        public class StateMachine
        {
            public UIFarmFaerisView view;
            public MachineState curState;
            public List<MachineState> states = new List<MachineState>();
            public void ChangeToState(int index)
            {
                if (states.Count > index)
                {
                    // The previous state ends before the new one starts, so its timeout is
                    // cancelled first.
                    curState?.OnEnd(view);
                    states[index].OnStart(view);
                    curState = states[index];
                }
            }

            public void Awake(UIFarmFaerisView view)
            {
                this.view = view;
                states.Add(new IdleState());
                states.Add(new MoveState());
            }

            public void Reset()
            {
                view.tweenPosition.transform.localPosition = Vector3.zero;
                view.tweenPosition.enabled = false;
                // After the reset, the machine always re-enters idle.
                ChangeToState(0);
            }
            public void OnDisable()
            {
                curState?.OnEnd(view);
            }
        }
       
        public class MachineState
        {
            public UIFarmFaerisView view;
            public virtual void OnStart(UIFarmFaerisView view)
            {
                this.view = view;
            }

            public virtual void OnEnd(UIFarmFaerisView view)
            {
                this.view = view;
            }
        }


        public class IdleState : MachineState
        {
            private static float minTime = 1f;
            private static float max = 3f;
            public override void OnStart(UIFarmFaerisView view)
            {
                base.OnStart(view);
                view.modelView.Play("idle");
                view.tweenPosition.enabled = false;
                // Random.Range with float arguments includes both ends, so the wait lies between 1
                // and 3 seconds.
                var time = UnityEngine.Random.Range(minTime, max);
                Tick.AddTimeoutInvoke(OnWaitEnd, time);
            }

            public override void OnEnd(UIFarmFaerisView view)
            {
                base.OnEnd(view);
                // Cancels the pending wait, so leaving idle early never triggers a delayed switch
                // to move.
                Tick.RemoveTimeoutInvoke(OnWaitEnd);
            }

            public void OnWaitEnd()
            {
                view.modelMoveHandler.ChangeToState(1);
            }
        }

        public class MoveState : MachineState
        {
            private static float moveSpeed = 60.0f;
            private static float radio = 50f;
            private static float xScale = 0.6f;
            public override void OnStart(UIFarmFaerisView view)
            {
                base.OnStart(view);
            }

            public override void OnEnd(UIFarmFaerisView view)
            {
                base.OnEnd(view);
                // Removes any pending OnMoveEnd so it cannot switch states after this one has
                // ended.
                Tick.RemoveTimeoutInvoke(OnMoveEnd);
            }

            private void OnMoveEnd()
            {
                view.modelMoveHandler.ChangeToState(0);
            }
        }
    }
}
