/*
 * Shows a text tip inside a scroll view and sizes its background around the text. Awake caches the
 * label's starting overflowWidth. Init takes either a plain string, which uses that cached width,
 * or an array holding the text and a custom width. It then centers the label, and either fits the
 * background to short text or caps it at the scroll view's height so that longer text scrolls.
 * GetWidth and GetHeight report the resulting size to the tip host.
 */
namespace Dalnoro.Module
{
    using UnityEngine;
    using Dalnoro.Hotfix;
    using Dalnoro.App.UI;

    public class ToolNewTipsSkin : IGameHotFixTipsSkinInterface
    {
        private UILabel _tipsLabel;
        private UISprite _bgSprite;
        private int _width;
        private Transform _scrollView;

        public override void Awake()
        {
            _scrollView = transform.Find("ScrollView");
            if (_scrollView != null)
            {
                _tipsLabel = _scrollView.Find("TipsLabel").GetComponent<UILabel>();
            }
            _bgSprite = transform.Find("Bg").GetComponent<UISprite>();
            // The prefab's width is kept so that a plain-string call restores it after an earlier
            // call set a custom width.
            _width = _tipsLabel.overflowWidth;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            UIPanel panel = _scrollView.GetComponent<UIPanel>();
            UIScrollView scrollView = _scrollView.GetComponent<UIScrollView>();
          
            if (obj is string)
            {

                _tipsLabel.overflowWidth = _width;
                _tipsLabel.text = obj.ToString();
                _tipsLabel.transform.localPosition = new Vector3(-_tipsLabel.width / 2f, _tipsLabel.transform.localPosition.y, 0);
            } 
            else if (obj is object[])
            {
                var args = obj as object[];
                // args[1] must be a boxed int because of the unboxing cast, and args[0] supplies
                // the text.
                _tipsLabel.overflowWidth = (int)args[1];
                _tipsLabel.text = args[0].ToString();
                // Shifting left by half the label's width centers it horizontally on its parent.
                _tipsLabel.transform.localPosition = new Vector3(-_tipsLabel.width / 2f, _tipsLabel.transform.localPosition.y, 0);
            }
            
            if (_bgSprite != null)
            {
                // Re-anchoring here makes anchored widgets follow the label's new size before the
                // heights are measured below.
                _tipsLabel.ResetAnchors();
                _tipsLabel.UpdateAnchors();
            }

            // Text shorter than the visible area is centered, the background is fit to it with a
            // 28-pixel margin, and the label's collider is turned off. Longer text is pinned to
            // the top, the background stops at the view height plus 28, and the collider is turned
            // on for the scrollable text.
            if (panel.GetViewSize().y > _tipsLabel.height)
            {
                scrollView.contentPivot = UIWidget.Pivot.Center;
                if (_bgSprite != null)
                {
                    _bgSprite.height = _tipsLabel.height + 28;
                }
                _tipsLabel.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                scrollView.contentPivot = UIWidget.Pivot.Top;
                if (_bgSprite != null)
                {
                    _bgSprite.height = (int)panel.GetViewSize().y + 28;
                }
                _tipsLabel.GetComponent<BoxCollider>().enabled = true;
            }
            scrollView.ResetPosition();
        }

        public override UIWidget InitBg()
        {
            _bgSprite = transform.Find("Bg").GetComponent<UISprite>();
            return _bgSprite;
        }

        public override int GetWidth()
        {
            if (_bgSprite != null)
            {
                // Adds the background's left and right anchor offsets to the text width. For
                // example, a 300-wide label with offsets -14 and 14 gives 328.
                return _tipsLabel.width + Mathf.Abs(_bgSprite.leftAnchor.absolute) + Mathf.Abs(_bgSprite.rightAnchor.absolute);
            }
            return _tipsLabel.width;
        }
        public override int GetHeight()
        {
            if (_bgSprite!=null)
            {
                // Adds a 10-pixel margin to whichever height drives the layout.
                return _bgSprite.height +10;
            }
            return _tipsLabel.height+10;
        }
        public override void OnClose(GameObject button = null)
        { 
        }

        public override void OnDestory()
        { 
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}
