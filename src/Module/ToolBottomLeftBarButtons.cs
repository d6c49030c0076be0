/*
 * Slides a bottom-left tool bar between two positions when its toggle button is clicked, and opens
 * the friend team panel from a second button. A click plays the TweenPosition between _from and
 * _to while a coroutine shifts the UIPanel clip region by the distance moved. Once the tween's
 * duration has passed, OnFinish flips the shared ToolBottonmInfo._isUp flag and Reset snaps the
 * position, arrow texture and clip region to the final state. _isCan blocks new clicks until then,
 * and because the flag is static, OnEnable restores whichever state was last reached.
 */
using Qingame;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.App.TimeDate;
using Dalnoro.Module;
using System.Collections;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.Version;
using Dalnoro.App.FriendTeam;
using Qingame.Utils;

namespace Dalnoro.Module
{
    class ToolBottomLeftBarButtons : IGameHotFixItemInterface
    {
        private GameObject _upBtn;
        private GameObject _tex;
        private GameObject friendTeamBtn;
        private TweenPosition _pos;
        private Vector3 _from;
        private Vector3 _to;
        private Coroutine _coroutine;
        private float times;
        private UIPanel _panel;
        private Vector4 _baseRegion;
        private float _height;
        private bool _isCan;
        private float _posY;
        private System.DateTime _datetime;

        public override void Awake()
        {
            _upBtn = transform.Find("ButtonSwithBtn").gameObject;
            friendTeamBtn = transform.Find("FriendTeamBtn").gameObject;
            
            _tex = _upBtn.transform.Find("Texture").gameObject;
            _pos = transform.GetComponent<TweenPosition>();
            // The start y depends on the join-group setting, 492 or 567. _from, _posY and _height
            // below are derived from it, so it must be set before they are read.
            if (!HotPlatSettingDefined.HotfixIsJoinGroup())
            {
                _pos.from = new Vector3(47, 492f, 489f);
            }
            else
            {
                _pos.from = new Vector3(47, 567f, 489f);
            }
            // Kept disabled so the tween plays only when OnSwitchClick starts it.
            _pos.enabled = false;
            times = _pos.duration;
            _from = _pos.from;
            _posY = _from.y;
            _to = _pos.to;
            // Distance between the two states; if _to.y were 392 and _from.y 492, this gives 100.
            // Reset moves the clip region by this much in the lowered state.
            _height = Mathf.Abs(_from.y - _to.y);
            _panel = transform.GetComponent<UIPanel>();
            _baseRegion = _panel.baseClipRegion;
            _isCan = true;

            AddRedPoint(friendTeamBtn, 10105);
            
            if (VersionManager.isCloseVip)
            {
                _upBtn.SetActive(false);
            }
        }

        /// <summary>
        /// Snaps to the state given by ToolBottonmInfo._isUp: raised at _from with the base clip
        /// region, or lowered at _to with the arrow flipped vertically and the clip region's y
        /// raised by _height, which is where the coroutine leaves it. It also re-allows clicks.
        /// </summary>
        private void Reset()
        {
            if (ToolBottonmInfo._isUp)
            {
                transform.localPosition = _from;
                _tex.transform.localScale = Vector3.one;
                _panel.baseClipRegion = _baseRegion;
            }
            else
            {
                transform.localPosition = _to;
                _tex.transform.localScale = new Vector3(1, -1, 1);
                Vector4 value = _baseRegion;
                value.y = value.y + _height;
                _panel.baseClipRegion = value;
            }
            _isCan = true;
        }

        public override void OnDestory()
        {

        }

        private void OnSwitchClick(GameObject go)
        {
            // Ignores clicks while a slide is running.
            if (!_isCan)
            {
                return;
            }
            _isCan = false;
            _datetime = TimeManager.GetServerLocalDateTime();
            // The tween always plays forward; from and to are swapped so that it runs from the
            // current state to the other one.
            if (ToolBottonmInfo._isUp)
            {
                _pos.from = _from;
                _pos.to = _to;
                _pos.ResetToBeginning();
                _pos.PlayForward();
            }
            else
            {
                _pos.to = _from;
                _pos.from = _to;
                _pos.ResetToBeginning();
                _pos.PlayForward();
            }

            // Stops an earlier clip coroutine so that only one updates the clip region.
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
            }
            _coroutine = Tick.StartCoroutineInvoke(GetButtonState());
        }

        private IEnumerator GetButtonState()
        {
            Vector4 region = _panel.baseClipRegion;
            float region_y = _panel.baseClipRegion.y;
            // _posY and region_y are captured once, so each frame offsets the clip region by the
            // total distance moved so far; a bar 30 units below its start raises region.y by 30.
            _posY = transform.localPosition.y;
            float elapsed = 0;
            float lastTimes = Time.time;
            // The loop ends once the tween's duration has elapsed by Time.time, not when the tween
            // itself reports finishing.
            while (elapsed < times)
            {
                if (ToolBottonmInfo._isUp)
                {
                    region.y = region_y + (_posY - transform.localPosition.y);
                }
                else
                {
                    region.y = region_y - (transform.localPosition.y - _posY);
                }
                _panel.baseClipRegion = region;
                yield return 0;
                elapsed = Time.time - lastTimes;
            }
            OnFinish();
        }

        private void OnFinish()
        {
            // The flag is flipped only here, so during a slide it still describes the state the
            // slide started from.
            ToolBottonmInfo._isUp = !ToolBottonmInfo._isUp;
            Reset();
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_upBtn).onClick -= OnSwitchClick;
            UIEventListener.Get(friendTeamBtn).onClick -= OnFriendTeamClick;
            // If the bar is disabled mid-slide, the flag is not flipped; OnEnable's Reset then
            // snaps back to the previous state and re-allows clicks.
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_upBtn).onClick += OnSwitchClick;
            UIEventListener.Get(friendTeamBtn).onClick += OnFriendTeamClick;
            Reset();
        }

        public override void Start()
        {

        }

        private void OnFriendTeamClick(GameObject go)
        {
            // IsOpen(true) decides whether the panel may open; when it returns false, nothing
            // happens.
            bool isOpen = FriendTeamManager.IsOpen(true);
            if (!isOpen)
            {
                return;
            }
            UIManager.ShowModule(Enums.HotfixUIModuleName.FriendTeamPanel);
        }
        
        private void AddRedPoint(GameObject go, int type, int x = 20, int y = 20)
        {
            NotifyInfo info = new NotifyInfo();
            info.attachObject = go;
            info.type = type;
            info.offsetX = x;
            info.offsetY = y;
            // The widget key joins the type with the class name, for example
            // 10105ToolBottomLeftBar, so each type gets its own red point.
            UIManager.ShowWidget(nameof(NotifyRoundTip), info.type + nameof(ToolBottomLeftBar), info);
        }
    }

    internal class ToolBottonmInfo
    {
        /// <summary>
        /// Static, so the raised or lowered state outlives any one bar instance and survives a
        /// disable and re-enable.
        /// </summary>
        public static bool _isUp = true;
    }
}
