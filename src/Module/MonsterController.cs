/*
 * Switches a monster's look by toggling the ToggleButton on its root object, and reports when each
 * timed hit or death action ends. AddController binds to a non-null parent, and Init fetches the
 * toggle and sets it to idle. Hit and Death select the toggle and start a single coroutine through
 * Tick. That coroutine waits time seconds, or one frame when time is not positive, and then raises
 * OnAnimComplete with the action name; only "hit" returns to idle afterwards. Starting a new
 * action stops the pending one, and Dispose stops it as well.
 */
using Qingame.Utils;
using System;
using System.Collections;
using UnityEngine;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class MonsterController
    {
        public Action<string> OnAnimComplete;
        GameObject rootGo;

        public static MonsterController AddController(GameObject parent)
        {
            if (parent != null)
            {
                return new MonsterController() { rootGo = parent };
            }

            return null;
        }

        private ToggleButton _toggle;
        private Coroutine _coroutine;
        public float time = 1f;

        /// <summary>
        /// The private constructor means instances come only from AddController, which returns null
        /// for a null parent.
        /// </summary>
        private MonsterController() { }
        public void Init(uint resId)
        {
            if (rootGo == null)
            {
                // With no root the toggle stays null, so later calls only run the timer and raise
                // OnAnimComplete.
                Debug.Log("未设置target");
                return;
            }

            _toggle = rootGo.GetComponent<ToggleButton>();
            Idle();
        }

        private void OnComplete()
        {
            
        }

        public void Hit()
        {
            if (_toggle != null)
            {
                _toggle.selected = true;
            }

            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
            // The previous coroutine is stopped first, so a hit arriving during a death wait
            // cancels the death notification.
            _coroutine = Tick.StartCoroutineInvoke(CoroutineInvoke("hit"));
            
        }

        public void Death()
        {
            if (_toggle != null)
            {
                _toggle.selected = true;
            }

            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }

                _coroutine = Tick.StartCoroutineInvoke(CoroutineInvoke("death"));
        }

        public void Enter()
        {
            if (_toggle != null) _toggle.selected = false;
        }

        IEnumerator CoroutineInvoke(string name)
        {
            if (time > 0)
            {
                yield return new WaitForSeconds(time);
            }
            else
            {
                yield return null;
            }
            OnAnimComplete?.Invoke(name);
            if (name == "hit")
                Idle();
        }

        public void Idle()
        {
            if (_toggle != null) _toggle.selected = false;
        }
        
        public void Dispose()
        {
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
        }
    }
}
