/*
 * Shows a card that has a closed face, an open face and a pulsing selection frame around it. Awake
 * caches the textures and records how much larger the frame is than the open texture, so that
 * SetSize can resize both faces together and keep that margin. Play restarts the frame's alpha
 * tween with an optional delay, and Stop rewinds the tween and hides the frame. SetOpen switches
 * between the two faces, while SetUV and SetTexture choose what the open face shows. The lifecycle
 * overrides do nothing.
 */
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
namespace Dalnoro.Module
{
    /// <summary>
    /// 签到祝福
    /// </summary>
    public class ActivityLoginBlessItem : IGameHotFixItemInterface
    {
        UITexture closeTexture;
        UITexture openTexture;
        UISprite selectFrame;
        TweenAlpha tweenAlpha;
        /// <summary>
        /// Margin in pixels by which the frame is larger than the open texture, captured once in
        /// Awake. For example, a 120x140 frame around a 100x120 texture gives 20 and 20.
        /// </summary>
        int selectX = 0;
        int selectY = 0;
        GameObject _closeGo;
        GameObject _openGo;

        private void GenAwake()
        {
            _closeGo = transform.Find("_closeGo").gameObject;
            _openGo = transform.Find("_openGo").gameObject;
        }
        public override void Awake()
        {
            GenAwake();
            closeTexture = transform.Find("_closeGo/Texture").GetComponent<UITexture>();
            openTexture = transform.Find("_openGo/textureCard").GetComponent<UITexture>();
            tweenAlpha = transform.Find("selectFrame").GetComponent<TweenAlpha>();
            selectFrame = transform.Find("selectFrame").GetComponent<UISprite>();
            // This reads the prefab's original sizes, so it must run before any SetSize call;
            // measuring after a resize would capture a different margin.
            selectX = selectFrame.width - openTexture.width;
            selectY = selectFrame.height - openTexture.height;
        }

        public void Show(int i)
        {

        }

        /// <summary>
        /// Worked example with margins of 20 and 20: SetSize(80, 90) makes both textures 80x90 and
        /// the frame 100x110.
        /// </summary>
        public void SetSize(int x,int y)
        {
            closeTexture.width = x;
            closeTexture.height = y;
            openTexture.width = x;
            openTexture.height = y;
            selectFrame.width = x + selectX;
            selectFrame.height = y + selectY;
        }

        public void Stop()
        {
            // The tween is rewound before it is hidden, so the frame is left at its starting
            // alpha.
            tweenAlpha.ResetToStart();
            tweenAlpha.gameObject.SetActive(false);
        }

        public void Play(float delay = 0)
        {
            // The object is activated before the tween is reset and started, so the tween runs
            // from its start value with the new delay.
            tweenAlpha.gameObject.SetActive(true);
            tweenAlpha.ResetToStart();
            tweenAlpha.delay = delay;
            tweenAlpha.PlayForward();
        }

        /// <summary>
        /// 设置uv偏移
        /// </summary>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        public void SetUV(float u, float v,float offsetX, float offsetY)
        {
            // The offset is the rectangle's corner and (u, v) is its size, both in normalized
            // texture coordinates. For example, SetUV(0.5, 0.5, 0.5, 0) shows the lower-right
            // quarter of the texture.
            openTexture.uvRect = new Rect(new Vector2(offsetX, offsetY), new Vector2(u, v));
        }

        public void SetOpen(bool isOpen)
        {
            // After this call exactly one of the two faces is active.
            _closeGo.gameObject.SetActive(!isOpen);
            _openGo.gameObject.SetActive(isOpen);
        }
        public override void Start()
        {
            return;
        }

        public override void OnDestory()
        {
            return;
        }

        public override void OnDisable()
        {
            return;
        }

        public override void OnEnable()
        {
            return;
        }

        internal void SetTexture(Texture mainTexture)
        {
            openTexture.mainTexture = mainTexture;
        }
    }
}
