/*
 * Opens the random-shop activity panel and shows the current RandomShop activity in a
 * HotfixActivityUsualPanel. Awake attaches that component to the "ActivityRandomShopPanel" child,
 * and Init looks up the activity and passes it on. When no activity is found, a float tip is shown
 * and nothing is initialised.
 */
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using UnityEngine;
using Dalnoro.Utils;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Item;
using Dalnoro.App.Property;

namespace Dalnoro.Module
{
    public class ActivityRandomShopMainPanel : IGameHotFixPanelInterface
    {
        HotfixActivityUsualPanel _newGroup;

      
        /// <summary>
        /// 重写组件
        /// </summary>
        public override void Awake()
        {
            // Clicking outside the panel does not close it.
            maskClickClose = false;
            Transform _tran = transform.Find("ActivityRandomShopPanel");
            _newGroup = _tran.AddComponent<HotfixActivityUsualPanel>();
        }

        /// <summary>
        /// 初始化组件数据
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            // The lookup is by activity type, not id, so whichever RandomShop activity the manager
            // returns is shown.
            ActivityInfo _activityInfo = ActivityManager.GetActivityInfoByteType(HotfixActivityType.RandomShop, true);
            if (_activityInfo == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                return;
            }
            _newGroup.Init(_activityInfo);
        }

        /// <summary>
        /// 关闭面板时调用
        /// </summary>
        public override void OnClose(GameObject button = null)
        {
        }

        /// <summary>
        /// 摧毁时调用
        /// </summary>
        public override void OnDestory()
        {
        }

        /// <summary>
        /// 屏蔽时调用
        /// </summary>
        public override void OnDisable()
        {
        }

        /// <summary>
        /// 开启时调用
        /// </summary>
        public override void OnEnable()
        {
        }

        public override void Start() { }
    }
}
