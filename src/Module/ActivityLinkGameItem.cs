/*
 * Runs one cell of a grid game: it shows a unit icon for a nonzero id, tracks selection, draws its
 * half of a line to another cell, and plays a vanish effect that empties the cell. Clicks are
 * reported through the static OnConfirmEvent and OnCancleEvent, which every cell shares, so a
 * single listener receives whichever cell was clicked. Init sets the id and grid position, and
 * SetState, DrawLine, CloseDraw and PlayMiss change the display afterwards.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.Loader;
using System;
using Dalnoro.Mount;
using Qingame.Utils;
using System.Collections;


namespace Dalnoro.Module {

    class ActivityLinkGameItem : IGameHotFixItemInterface {

        /// <summary>
        /// These are static and shared by every cell; each receives the clicked cell as its
        /// argument.
        /// </summary>
        public static System.Action<object> OnConfirmEvent;
        public static System.Action<object> OnCancleEvent;
     

        private bool _isSelect;

        public uint id {get;private set;}
        public int x {get;private set;}
        public int y{ get; private set; }
        /// <summary>
        /// While true, clicks are ignored. It is set by SetPlayState and PlayMiss, and cleared by
        /// Init, OnDisable and the end of DelayMiss.
        /// </summary>
        private bool _isPlay;

        private UITexture _texture;
        private GameObject _bg;
        private GameObject _btn;
        private GameObject _selectBg;
        private TweenScale _iconTween;
        private TweenAlpha _iconAlphaTween;
        private UISprite _leftLine;
        private UISprite _rightLine;
        private UISprite _topLine;
        private UISprite _buttomLine;
        private GameObject _linkPoint;

        private int _iconWidth;
        private int _iconHeight;

        private GameObject _effectPrefab;

        private GameObject _effectObj;

        Coroutine _delayMissIE;




        public override void Awake() {
            _btn = transform.Find("Icon").gameObject;
            _bg = transform.Find("Bg").gameObject;
            _texture = _btn.transform.GetComponent<UITexture>();
            _selectBg = transform.Find("SelectBg").gameObject;
            _iconTween = transform.Find("Icon").GetComponent<TweenScale>();
            _iconTween.enabled = false;
            _iconAlphaTween = transform.Find("Icon").GetComponent<TweenAlpha>();
            if(_iconAlphaTween == null)
            {
                _iconAlphaTween = transform.Find("Icon").AddComponent<TweenAlpha>();
            }
            // The fade runs from opaque to clear over 0.7 seconds, matching the wait in DelayMiss.
            _iconAlphaTween.from = 1;
            _iconAlphaTween.to = 0;
            _iconAlphaTween.duration = 0.7f;
            _leftLine = transform.Find("LeftLine").GetComponent<UISprite>();
            _rightLine = transform.Find("RightLine").GetComponent<UISprite>();
            _topLine = transform.Find("TopLine").GetComponent<UISprite>();
            _buttomLine = transform.Find("ButtomLine").GetComponent<UISprite>();
            _linkPoint = transform.Find("LinePoint").gameObject;
            _iconWidth = _texture.width;
            _iconHeight = _texture.height;

            PrefabMount mount = transform.GetComponent<PrefabMount>();

            _effectPrefab = mount.GetGameObject("Effect");

        }

        public override void OnEnable()
        {
            UIEventListener.Get(_btn).onClick += OnClickItem;
        }

        /// <summary>
        /// Stops a running vanish and hides its effect. A cell disabled mid-vanish keeps its id,
        /// since only DelayMiss clears it.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_btn).onClick -= OnClickItem;
            if(_delayMissIE != null)
            {
                Tick.StopCoroutineInvoke(_delayMissIE);
            }
            if(_effectObj != null)
            {
                _effectObj.SetActive(false);
            }
            _isPlay = false;
        }

        public void Init(uint id, int x, int y)
        {
            this.x = x;
            this.y = y;
            this.id = id;
            _isPlay = false;
            Refresh();
            SetState(false);
        }

        /// <summary>
        /// An id of 0 means an empty cell: the icon and background are hidden and no texture is
        /// loaded.
        /// </summary>
        public void Refresh()
        {
            _texture.gameObject.SetActive(id != 0);
            _bg.gameObject.SetActive(id != 0);
            if (id > 0)
            {
                // The texture arrives asynchronously through the callback.
                AssetManager.iconLoader.Load("Icon/Unit", id, (Texture2D tex) => { _texture.mainTexture = tex; });
            }
         
        }

        public void SetPlayState()
        {
            _isPlay = true;
        }

        /// <summary>
        /// Resets the cell to a plain or selected look. The fade is rewound; a selected cell
        /// replays the scale tween, while an unselected one snaps back to scale 1. Every line, the
        /// link point, the effect and any pending vanish are then cleared.
        /// </summary>
        public void SetState(bool flag)
        {
            _isSelect = flag;
            _selectBg.SetActive(_isSelect);
            _iconAlphaTween.ResetToBeginning();
            _iconAlphaTween.enabled = false;

            if (_isSelect)
            {
                _iconTween.ResetToBeginning();
                _iconTween.PlayForward();
            }
            else {
                _iconTween.enabled = false;
                _iconTween.transform.localScale = Vector3.one;
            }

            _leftLine.gameObject.SetActive(false);
            _rightLine.gameObject.SetActive(false);
            _topLine.gameObject.SetActive(false);
            _buttomLine.gameObject.SetActive(false);
            _linkPoint.SetActive(false);
            if(_effectObj!= null)
            {
                _effectObj.SetActive(false);
            }
            if(_delayMissIE!=null)
            {
                Tick.StopCoroutineInvoke(_delayMissIE);
            }
        }

        /// <param name="progress">进度 0-1</param>
        /// <param name="isPoint">是否显示连接点</param>
        public void DrawLine(int fx, int fy, int sx, int sy,float progress,bool isPoint)
        {
            // The line between cells (fx, fy) and (sx, sy) is drawn in two halves. This cell draws
            // the first half if it is the first cell and the second half otherwise, each on the
            // side facing the other cell.
            bool first = fx == x && fy == y;

            // Each side's invert flag is set to opposite values for the first cell and the second
            // cell.
            this._leftLine.invert = first;
            this._rightLine.invert = !first;
            this._topLine.invert = !first;
            this._buttomLine.invert = first;

            UISprite line = null;

            float fill = 0;

            if (first)
            {
                if (fx == sx)
                {
                    // For the first cell, a larger y on the second cell selects the bottom line
                    // and a larger x the right line; the second cell uses the opposite sides.
                    line = fy<sy ? _buttomLine : _topLine;
                }
                else
                {
                    line = fx < sx ? _rightLine : _leftLine;
                }


                // The first half fills over progress 0 to 0.5: at 0.25 the fill is 0.5, and from
                // 0.5 on it clamps to 1.
                fill = progress * 2;

                _linkPoint.SetActive(isPoint);
            }
            else
            {
                if (fx == sx)
                {
                    line = fy < sy ? _topLine : _buttomLine;
                }
                else
                {
                    line = fx < sx ? _leftLine : _rightLine; 
                }

                // The second half fills over progress 0.5 to 1: at 0.75 the fill is 0.5, and below
                // 0.5 it clamps to 0.
                fill = (progress - 0.5f) * 2;

                // On the second cell, the link point shows only once its half is full, which
                // happens at progress 1.
                _linkPoint.SetActive(isPoint&&fill>=1);
            }

            // Clamps the fill into the range 0 to 1 before applying it.
            fill = fill < 1 ? fill : 1;
            fill = fill > 0 ? fill : 0;

            line.fillAmount = fill;


            line.gameObject.SetActive(true);
        }

        public void CloseDraw()
        {
            _leftLine.gameObject.SetActive(false);
            _rightLine.gameObject.SetActive(false);
            _topLine.gameObject.SetActive(false);
            _buttomLine.gameObject.SetActive(false);
            _linkPoint.SetActive(false);
        }

        void OnClickItem(GameObject go)
        {
            // Empty cells and cells in the middle of a vanish ignore clicks. Otherwise an
            // unselected cell raises the confirm event and a selected one raises the cancel event.
            // The cell does not change its own selection; that is left to SetState.
            if(id > 0 && !_isPlay)
            {
                if (!_isSelect)
                {
                    if (OnConfirmEvent != null)
                    {
                        OnConfirmEvent.Invoke(this);
                    }
                }
                else
                {
                    if (OnCancleEvent != null)
                    {
                        OnCancleEvent.Invoke(this);
                    }
                }
            }
         
        }

        /// <summary>
        /// Blocks clicks and creates the effect once as a child of the cell, toggling it off and on
        /// so it restarts. Any earlier pending vanish is stopped before a new one starts.
        /// </summary>
        public void PlayMiss()
        {
            _isPlay = true;
            if (_effectObj == null)
            {
                _effectObj=NGUITools.AddChild(this.gameObject, _effectPrefab);
            }
            _effectObj.SetActive(false);
            _effectObj.SetActive(true);
            if (_delayMissIE != null)
            {
                Tick.StopCoroutineInvoke(_delayMissIE);
            }
            _delayMissIE=Tick.StartCoroutineInvoke(DelayMiss());
        }

       /// <summary>
       /// Fades the icon and waits out the 0.7-second fade. It then empties the cell by setting id
       /// to 0 and refreshing, hides the effect and accepts clicks again.
       /// </summary>
       IEnumerator DelayMiss()
        {
            _iconAlphaTween.PlayForward();
            yield return new WaitForSeconds(0.7f);
            id = 0;
            Refresh();
            _effectObj.SetActive(false);
            _isPlay = false;
        }


        public override void Start()
        {}

        public override void OnDestory()
        {}
    }
}
