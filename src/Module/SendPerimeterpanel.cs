/*
 * Shows a one-time activity award. Init stores the ActivityInfo, refreshes the time label and
 * looks up the activity's model. It hides the module when there is no model or the award is
 * already taken, greys the button when the award cannot be claimed, and starts loading the
 * background. While the panel is enabled, RefreshTime runs every second and closes the panel once
 * the activity is no longer Opening. An award event for this activity marks the model as claimed
 * and closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Misc;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module {
    public class SendPerimeterpanel : IGameHotFixPanelInterface {
        public GameObject _getBtn;
        public UILabel _lastTime;
        public ActivityInfo _activityInfo;
        public UISprite _getBtnSprite;
        public UITexture _bgTexture;
        protected Coroutine _loadCoroutine;

        public override void Awake() {
            _getBtn = transform.Find("AwardBtn").gameObject;
            _getBtnSprite = _getBtn.GetComponent<UISprite>();
            _lastTime = transform.Find("TimeLabel").GetComponent<UILabel>();
            _bgTexture = transform.Find("Bg").GetComponent<UITexture>();
        }

        public override void Init(object obj = null, bool isResume = false) {
            // When obj is not an ActivityInfo, _activityInfo keeps its value from an earlier open,
            // which may be null.
            if (obj is ActivityInfo) {
                _activityInfo = obj as ActivityInfo;
            }
            
            RefreshTime();
            ActivityHeroModelData model =
                HotfixActivityManager.activityPeripheryHandler.GetActivityByInfo(_activityInfo);
            // Execution continues after the hide request, so the button greying and the background
            // load still run.
            if (model == null || model.hasGet) {
                // 已经领取了 关界面
                UIManager.HideModule("SendPerimeterpanel");
            }

            if (HotfixActivityManager.activityPeripheryHandler.CanGetAward(model)) {
                _getBtnSprite.SetGray(false);
            } else {
                _getBtnSprite.SetGray(true);
            }
            
            SetBgImg();
        }

        public override void OnClose(GameObject button = null) {
        }

        public override void OnDestory() {
        }

        /// <summary>
        /// Cancelling the pending preview load keeps OnBgImgIdComplete from writing a texture into
        /// the panel after it is disabled. The per-second tick and both handlers are removed to
        /// match OnEnable.
        /// </summary>
        public override void OnDisable() {
            if (_loadCoroutine != null) {
                _bgTexture.StopCoroutine(_loadCoroutine);
            }

            AssetManager.PreviewCancelLoad(OnBgImgIdComplete);
            Tick.RemoveSecondsInvoke(RefreshTime);
            ActivityManager.OnGetActivityAwardEvent -= OnGetAward;
            UIEventListener.Get(_getBtn).onClick -= OnGetItemClick;
        }

        public override void OnEnable() {
            Tick.AddSecondsInvoke(RefreshTime);
            ActivityManager.OnGetActivityAwardEvent += OnGetAward;
            UIEventListener.Get(_getBtn).onClick += OnGetItemClick;
        }

        public override void Start() {
        }

        private void SetBgImg() {
            if (_activityInfo != null) {
                // Any earlier load bound to the same callback is cancelled first, so only the
                // latest bgImgId result sets the texture. The lookup uses the system language.
                AssetManager.PreviewCancelLoad(OnBgImgIdComplete);
                AssetManager.PreviewLoad("Preview/Activity", _activityInfo.definition.bgImgId, OnBgImgIdComplete, null, LangManager.systemLang, true);
            }
        }

        private void OnBgImgIdComplete(Texture2D tex) {
            _bgTexture.mainTexture = tex;
        }

        private IEnumerator SetBgTex(Texture2D tex) {
            yield return null;
            _bgTexture.mainTexture = tex;
        }

        /// <summary>
        /// Called from Init and once a second by Tick. It is skipped entirely while no ActivityInfo
        /// is stored.
        /// </summary>
        public void RefreshTime() {
            if (_activityInfo != null) {
                string endTimeStr;
                ActivityManager.GetActivityTimeDes(out endTimeStr, _activityInfo);
                _lastTime.text = endTimeStr;
                if (ActivityManager.GetActivityOpenState(_activityInfo) != ActivityOpenState.Opening) {
                    UIManager.HideModule("SendPerimeterpanel");
                }
            }
        }

        /// <summary>
        /// Matches on activityId only; subId and type are not checked. Setting hasGet makes a later
        /// Init close the panel at once.
        /// </summary>
        public void OnGetAward(uint activityId, uint subId, string type) {
            if (activityId == _activityInfo.id) {
                ActivityHeroModelData model =
                    HotfixActivityManager.activityPeripheryHandler.GetActivityByInfo(_activityInfo);
                model.hasGet = true;
                UIManager.HideModule("SendPerimeterpanel");
            }
        }

        /// <summary>
        /// The same tip covers both a missing model and an unclaimable award. A request is sent
        /// only when the award is unclaimed, it always targets the first child's subId, and its
        /// result arrives through OnGetAward.
        /// </summary>
        public void OnGetItemClick(GameObject gameObject) {
            ActivityHeroModelData model = HotfixActivityManager.activityPeripheryHandler.GetActivityByInfo(_activityInfo);
            if (model == null) {
                UIManager.ShowFloatTips("未达到活动要求", 1f);
                return;
            }

            if (!HotfixActivityManager.activityPeripheryHandler.CanGetAward(model)) {
                UIManager.ShowFloatTips("未达到活动要求", 1f);
                return;
            }
            if (!model.hasGet) {
                ActivityManager.ReqGetActivityAward(_activityInfo.id, _activityInfo.definition.childList[0].subId);
            }
        }
    }
}
