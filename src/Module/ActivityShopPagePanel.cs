/*
 * Shows a shop activity in one sub-panel and lets the player page to its related activities. Init
 * sets the page count to 1 plus the number of relationIds and shows page 0, the root activity.
 * Next and previous clicks move _index within range, and RefreshUI resolves that page's activity
 * and re-initialises the sub-panel only when it is a "shop". RefresiButton hides the previous
 * button on the first page and the next button on the last.
 */
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.App.Activity;

namespace Dalnoro.Module
{
    /// <summary>
    /// 活动商店界面
    /// </summary>
    public class ActivityShopPagePanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// 后一页
        /// </summary>
        private UnityEngine.GameObject _nextButton;
        /// <summary>
        /// 前一页
        /// </summary>
        private UnityEngine.GameObject _preButton;

        /// <summary>
        /// 面板
        /// </summary>
        private HotfixActivityUsualPanel _panel;

        /// <summary>
        /// 信息
        /// </summary>
        private ActivityInfo _info;
        /// <summary>
        /// 目标信息
        /// </summary>
        private ActivityInfo _showInfo;

        /// <summary>
        /// 下标
        /// </summary>
        private int _index;

        /// <summary>
        /// 数量
        /// </summary>
        private int _count;

        /// <summary>
        /// 重载:awake  
        /// </summary>
        public override void Awake()
        {
            maskClickClose = false;
            _panel = transform.Find("ActivityShopPageSubPanel").AddComponent<HotfixActivityUsualPanel>();
            _nextButton = transform.Find("NextButton").gameObject;
            _preButton = transform.Find("PreButton").gameObject;
        }

        /// <summary>
        /// 重载: 初始化                                                                                       
        /// </summary>
        /// <param name="obj"></param>
        public override void Init(object obj = null, bool isResume = false)
        {
            // obj is used as the root activity. For example, 2 relationIds give _count 3, which
            // means pages 0 to 2.
            _info = obj as ActivityInfo;
            _showInfo = _info;
            _index = 0;
            _count = 1;
            if (_info.definition.relationIds != null && _info.definition.relationIds.Length > 0)
            {
                _count += _info.definition.relationIds.Length;
            }
            // The first page always shows the root activity, without the "shop" type check that
            // RefreshUI applies.
            _panel.Init(_showInfo);
            RefresiButton();
        }

        /// <summary>
        /// 刷新按钮
        /// </summary>
        private void RefresiButton()
        {
            // With _count 3, page 0 shows only next, page 1 shows both, and page 2 shows only
            // previous. With _count 1, neither is shown.
            _preButton.SetActive(_index > 0);
            _nextButton.SetActive(_index < _count - 1);
        }

        /// <summary>
        /// 关闭委托
        /// </summary>
        /// <param name="button"></param>
        public override void OnClose(UnityEngine.GameObject button = null)
        {

        }

        /// <summary>
        /// 摧毁
        /// </summary>
        /// <returns></returns>
        public override void OnDestory()
        {

        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <returns></returns>
        public override void OnDisable()
        {
            // These removals pair with the additions in OnEnable, so each opening keeps one
            // handler per button.
            UIEventListener.Get(_nextButton).onClick -= OnNextClick;
            UIEventListener.Get(_preButton).onClick -= OnPreClick;
        }

        /// <summary>
        /// 打开
        /// </summary>
        /// <returns></returns>
        public override void OnEnable()
        {
            UIEventListener.Get(_nextButton).onClick += OnNextClick;
            UIEventListener.Get(_preButton).onClick += OnPreClick;
        }

        /// <summary>
        /// 前一页
        /// </summary>
        /// <param name="go"></param>
        private void OnPreClick(UnityEngine.GameObject go)
        {
            // At the first page the click does nothing.
            if(_index > 0)
            {
                _index--;
                RefreshUI();
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        private void RefreshUI()
        {
            // Page k above 0 maps to relationIds[k - 1], and the Length check keeps that within
            // the array. If the lookup returns null or a non-shop activity, the sub-panel keeps
            // the previous page's content while the buttons still update.
            if(_index == 0)
            {
                _showInfo = _info;
            }
            else if(_info.definition.relationIds != null && _info.definition.relationIds.Length >= _index)
            {
                _showInfo = ActivityManager.GetActivityInfo(_info.definition.relationIds[_index - 1]);
            }
            if(_showInfo != null && _showInfo.definition.type == "shop")
            {
                _panel.Init(_showInfo);
            }
            RefresiButton();
        }

        /// <summary>
        /// 后一页
        /// </summary>
        /// <param name="go"></param>
        private void OnNextClick(UnityEngine.GameObject go)
        {
            // At the last page the click does nothing.
            if(_index < _count - 1)
            {
                _index++;
                RefreshUI();
            }
        }

        /// <summary>
        /// 开始
        /// </summary>
        public override void Start()
        {

        }
    }
}
