/*
 * A popup in which the player picks one award from a list and the chosen index is handed back to
 * the caller. Init takes an ActivitySelectInfo; RefreshUI wraps each definition under the "def"
 * key that ActivitySelectItem reads, then fills the looping scroll view, preselecting an index
 * when it is in range. Confirm checks the activity's open state and that the scroll view's
 * outDataIndex is a valid position. It then invokes OnSelectBack with that index and hides the
 * panel, while cancel hides it without calling back. Button and selection handlers are attached in
 * OnEnable and removed in OnDisable.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// 替换英雄活动目标物体信息
    /// </summary>
    public class ActivitySelectInfo
    {
        /// <summary>
        /// 选择面板的列表
        /// </summary>
        public List<AwardInfoDefinition> list;

        /// <summary>
        /// 选择回调
        /// </summary>
        public System.Action<int> OnSelectBack;

        /// <summary>
        /// May be null, in which case OnConfirmClick skips the open-state check.
        /// </summary>
        public ActivityInfo activityInfo;

        /// <summary>
        /// -1 means no preselection; any other value is used only when it is below the number of
        /// list entries.
        /// </summary>
        public int selectIndex = -1;
    }

    /// <summary>
    /// 替换英雄活动选择界面
    /// </summary>
    public class ActivitySelectPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// 取消
        /// </summary>
        private UnityEngine.GameObject _cancelBtn;
        /// <summary>
        /// 确定
        /// </summary>
        private UnityEngine.GameObject _confirmBtn;

        /// <summary>
        /// 列表
        /// </summary>
        private HotfixCurrencyLoopScrollView _sv;

        /// <summary>
        /// 信息
        /// </summary>
        private ActivitySelectInfo _info;

        /// <summary>
        /// 重载: awake
        /// </summary>
        public override void Awake()
        {
            _cancelBtn = transform.Find("CanCelBtn").gameObject;
            _confirmBtn = transform.Find("ConfirmBtn").gameObject;
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            // The cells are built from the ActivitySelectItem prefab held by this panel's
            // PrefabMount and laid out horizontally.
            _sv.ConfigScrollView(GetComponent<PrefabMount>().GetGameObject("ActivitySelectItem"), ArrangeDirection.Horizontal, 107, 110, 0, 8);
            _sv.immediatelyNum = 24;
            _sv.isImmediately = true;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            // Any obj that is not an ActivitySelectInfo leaves _info null and skips the refresh.
            _info = obj as ActivitySelectInfo;
            if (_info != null)
            {
                RefreshUI();
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        private void RefreshUI()
        {
            // A null list yields an empty scroll view. For example, a list of 3 with selectIndex 1
            // calls Init(infos, 1), while selectIndex 5 falls back to a plain Init.
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            if (_info.list != null)
            {
                for (int i = 0; i < _info.list.Count; i++)
                {
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["def"] = _info.list[i];
                    infos.Add(info);                    
                }
            }
            if(_info.selectIndex != -1 && _info.selectIndex < infos.Count)
            {
                _sv.Init(infos, _info.selectIndex);
            }
            else
            {
                _sv.Init(infos);
            }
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
            // These removals pair with the additions in OnEnable, so handlers do not stack across
            // openings.
            UIEventListener.Get(_cancelBtn).onClick -= OnCancelClick;
            UIEventListener.Get(_confirmBtn).onClick -= OnConfirmClick;
            _sv.OnItemSelectEvent -= OnItemSelectEvent;
        }

        /// <summary>
        /// 打开
        /// </summary>
        /// <returns></returns>
        public override void OnEnable()
        {
            UIEventListener.Get(_cancelBtn).onClick += OnCancelClick;
            UIEventListener.Get(_confirmBtn).onClick += OnConfirmClick;
            _sv.OnItemSelectEvent += OnItemSelectEvent;
        }

        /// <summary>
        /// 取消点击
        /// </summary>
        /// <param name="go"></param>
        private void OnCancelClick(UnityEngine.GameObject go)
        {
            // Cancel hides the panel without invoking OnSelectBack.
            UIManager.HideModule(HotfixUIModuleName.ActivitySelectPanel);
        }

        /// <summary>
        /// 选择回调
        /// </summary>
        /// <param name="isflag"></param>
        private void OnItemSelectEvent(UnityEngine.GameObject go, bool isflag)
        {

        }

        /// <summary>
        /// 确定点击
        /// </summary>
        /// <param name="go"></param>
        private void OnConfirmClick(UnityEngine.GameObject go)
        {
            // When an activity is attached and no longer open, a tip is shown and the panel stays
            // open.
            if(_info.activityInfo != null && ActivityManager.GetActivityOpenState(_info.activityInfo) != ActivityOpenState.IsOpen)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已过期"));
                return;
            }
            // outDataIndex is -1 when nothing is selected, and it must also fall inside the list;
            // otherwise a "not selected" tip is shown.
            if(_sv.outDataIndex == -1 || _sv.outDataIndex >= _info.list.Count)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未选择"));
                return;
            }
            // The callback is optional; after a valid selection the panel hides either way.
            if (_info.OnSelectBack != null)
            {
                _info.OnSelectBack.Invoke(_sv.outDataIndex);
            }
            UIManager.HideModule(HotfixUIModuleName.ActivitySelectPanel);
        }

        /// <summary>
        /// 开始
        /// </summary>
        public override void Start()
        {
        }

        /// <summary>
        /// 关闭委托
        /// </summary>
        /// <param name="button"></param>
        public override void OnClose(UnityEngine.GameObject button = null)
        {

        }
    }
}
