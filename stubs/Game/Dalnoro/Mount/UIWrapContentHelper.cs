// Stand-in for the client's UIWrapContentHelper: drives a UIWrapContent over a list of rows.
using UnityEngine;

namespace Dalnoro.Mount
{
    public class UIWrapContentHelper
    {
        public UIWrapContent.OnInitializeItem OnRenderEvent;

        private UIWrapContent _wrapContent;
        private UIScrollView _scrollView;
        private int _count;
        private bool _invertOrder;

        public static UIWrapContentHelper Create(UIWrapContent wrapContent)
        {
            UIWrapContentHelper helper = new UIWrapContentHelper();
            helper._wrapContent = wrapContent;
            helper._scrollView = NGUITools.FindInParents<UIScrollView>(wrapContent.gameObject);
            wrapContent.onInitializeItem = helper.OnInitializeItem;
            return helper;
        }

        private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
        {
            bool shown = realIndex >= 0 && realIndex < _count;
            go.SetActive(shown);
            if (shown && OnRenderEvent != null)
            {
                OnRenderEvent(go, wrapIndex, _invertOrder ? _count - 1 - realIndex : realIndex);
            }
        }

        public void SetCount(int count, bool invertOrder = false)
        {
            _count = count;
            _invertOrder = invertOrder;
            _wrapContent.minIndex = 0;
            _wrapContent.maxIndex = count > 0 ? count - 1 : 0;
            _wrapContent.SortBasedOnScrollMovement();
        }

        public void Refresh(int count, bool invertOrder = false)
        {
            SetCount(count, invertOrder);
        }

        public void ResetScroll()
        {
            if (_scrollView != null)
            {
                _scrollView.ResetPosition();
            }
            _wrapContent.SortBasedOnScrollMovement();
        }
    }
}
