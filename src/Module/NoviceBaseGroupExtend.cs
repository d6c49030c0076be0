/*
 * Shows the remaining-time text of the activity passed to Init in a LeftTime label next to this
 * object, updated once a second. Init must be called for the ticker to start. OnDisable stops the
 * ticker, and OnEnable does not restart it.
 */
using Dalnoro.App.Activity;
using Dalnoro.Utils;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.App.Prefs;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.App.Misc;
using Dalnoro.App.Item;
using Dalnoro.App.Util;
using Dalnoro.App.Guide;
using Qingame.Utils;

namespace Dalnoro.Module
{
    class NoviceBaseGroupExtend : IGameHotFixItemInterface
    {
        UILabel _leftTimeLabel;
        ActivityInfo _info;

        public override void Awake()
        {
            this._leftTimeLabel = transform.parent.Find("LeftTime").GetComponent<UILabel>();
            this._leftTimeLabel.gameObject.SetActive(true);
            // Awake makes the label visible and moves it to a fixed position in its parent's
            // space.
            this._leftTimeLabel.transform.localPosition = new Vector3(-444, -272);
        }

        public void Init(ActivityInfo info)
        {
            _info = info;
            RefreshLeftTime();
            // The callback is removed before it is added, so repeated Init calls leave one
            // per-second callback.
            Tick.RemoveSecondsInvoke(RefreshLeftTime);
            Tick.AddSecondsInvoke(RefreshLeftTime);
        }

        private void RefreshLeftTime()
        {
            // Before Init, the label keeps whatever text it already had.
            if(_info != null)
            {
                string time;
                ActivityManager.GetActivityTimeDes(out time, _info, true);
                this._leftTimeLabel.text = time;
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(RefreshLeftTime);
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {

        }
    }
}
