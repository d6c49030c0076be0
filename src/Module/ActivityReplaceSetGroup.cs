/*
 * A popup that lists the hero requirements of one exchange definition and, on confirmation, sends
 * the award request for it. Init takes one pooled ActivityReplaceSetItem per entry of
 * selectDef.heroCost.list, reusing items through GetItem and hiding any left over. Each item reads
 * and writes its hero selection through the shared activityReplaceHandler, keyed by its index. The
 * OK button checks that the activity is open, asks the handler's HeroCost for the selected-hero
 * string, and sends ReqGetActivityAward only from a confirm alert. Awake must run before Init,
 * since Init uses the grid and the scroll view found there.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    /// <summary>
    /// 替换英雄选择组
    /// </summary>
    public class ActivityReplaceSetGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// 英雄选择
        /// </summary>
        public UnityEngine.GameObject ActivityReplaceSetItem;

        /// <summary>
        /// 列表
        /// </summary>
        private UIScrollView _sv;

        /// <summary>
        /// 列表物体
        /// </summary>
        private UIGrid _grid;

        /// <summary>
        /// 列表
        /// </summary>
        private List<ActivityReplaceSetItem> _itemList = new List<ActivityReplaceSetItem>();

        /// <summary>
        /// 遮罩
        /// </summary>
        private UnityEngine.GameObject _mask;

        /// <summary>
        /// 确定
        /// </summary>
        private UnityEngine.GameObject _okButton;

        /// <summary>
        /// 活动信息
        /// </summary>
        private ActivityInfo _activityInfo;

        /// <summary>
        /// Exchange definition shown by this group; its heroCost list drives the items, and its id,
        /// subId and des are used when confirming.
        /// </summary>
        private ActivityReplaceDefinition _selectDef;

        /// <summary>
        /// Only tested for null in OnOkClick, where it picks which alert text an Exclusion-type
        /// definition gets.
        /// </summary>
        private ActivityReplaceDefinition _canDef;

        /// <summary>
        /// Passed unchanged to the handler's HeroCost when OK is clicked.
        /// </summary>
        private uint _selectId;

        /// <summary>
        /// 重载:awake  
        /// </summary>
        public override void Awake()
        {
            transform.GetComponent<UIPanel>().addOrder = 6;
            _okButton = transform.Find("OkButton").gameObject;
            _mask = transform.Find("Mask").gameObject;
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            // The scroll view has its own UIPanel, so it gets the same addOrder as the root panel
            // set above.
            _sv.GetComponent<UIPanel>().addOrder = 6;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(ActivityInfo activityInfo, ActivityReplaceDefinition selectDef, uint selectId, ActivityReplaceDefinition canDef)
        {
            _activityInfo = activityInfo;
            _selectDef = selectDef;
            _canDef = canDef;
            _selectId = selectId;
            // Item i shows heroCost.list[i]. index is set before Init because the item's RefreshUI
            // uses it to look up its stored selection through SelectListByIndex.
            for(int i = 0; i < selectDef.heroCost.list.Count; i++)
            {
                var item = GetItem(i);     
                item.index = i;
                item.Init(selectDef.heroCost.list[i], selectDef);
            }

            // Pooled items past the current list are hidden but kept for reuse. For example, with
            // 5 items from an earlier opening and 3 entries now, items 3 and 4 are deactivated.
            for(int j = selectDef.heroCost.list.Count; j < _itemList.Count; j++)
            {
                if(_itemList[j] != null)
                {
                    _itemList[j].gameObject.SetActive(false);
                }
            }
            // The grid is laid out again after items were shown or hidden, then the scroll view is
            // reset to its start position.
            _grid.Reposition();
            _sv.ResetPosition();
        }

        /// <summary>
        /// 获取Item
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private ActivityReplaceSetItem GetItem(int index)
        {
            ActivityReplaceSetItem item = null;
            // Init asks for indices in ascending order from 0, so a new item appended at
            // _itemList.Count always lands at the requested index.
            if(index < _itemList.Count)
            {
                item = _itemList[index];
            }
            else
            {
                var hfItem = NGUITools.AddChild(_grid.gameObject, ActivityReplaceSetItem).GetComponent<HotfixItem>();
                // A freshly added HotfixItem may have no panel yet; initialising it with the type
                // name lets the cast below yield the ActivityReplaceSetItem.
                if(hfItem.panel == null)
                {
                    hfItem.InitWithHotfixName(typeof(ActivityReplaceSetItem).Name);
                }
                item = hfItem.panel as ActivityReplaceSetItem;
                _itemList.Add(item);
            }
            // Reused items are reactivated here, since an earlier Init may have hidden them.
            item.gameObject.SetActive(true);
            return item;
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
            // These removals pair with the additions in OnEnable, so each opening keeps exactly
            // one handler per button.
            UIEventListener.Get(_okButton).onClick -= OnOkClick;
            UIEventListener.Get(_mask).onClick -= OnMaskClick;
        }

        /// <summary>
        /// 打开
        /// </summary>
        /// <returns></returns>
        public override void OnEnable()
        {
            UIEventListener.Get(_okButton).onClick += OnOkClick;
            UIEventListener.Get(_mask).onClick += OnMaskClick;
        }

        /// <summary>
        /// 遮罩点击
        /// </summary>
        /// <param name="go"></param>
        private void OnMaskClick(UnityEngine.GameObject go)
        {
            // The mask closes the group without sending any request and clears the handler's hero
            // selection.
            this.gameObject.SetActive(false);
            HotfixActivityManager.activityReplaceHandler.ClearHeroSelect();
        }

        /// <summary>
        /// 点击OK
        /// </summary>
        /// <param name="go"></param>
        private void OnOkClick(UnityEngine.GameObject go)
        {
            // If the activity is no longer open, a tip is shown and nothing is sent.
            if(ActivityManager.GetActivityOpenState(_activityInfo != null ? _activityInfo : null) != ActivityOpenState.IsOpen)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                return;
            }
            string selectHeros;
            // A false result ends the click with no request. On success, selectHeros holds the
            // string sent with the award request.
            if(HotfixActivityManager.activityReplaceHandler.HeroCost(_selectDef, _selectId, out selectHeros) == false)
            {
                return;
            }
            // The two branches differ only in their alert text. An Exclusion-type definition with
            // no _canDef also warns that the cost cannot be changed after the exchange.
            if(_selectDef.type == ActivityReplaceDefinition.Exclusion && _canDef == null)
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否兑换{0},兑换后不可更换消耗"), _selectDef.des), (object obj) =>
                {
                    // The request and the hiding of the group both run inside the confirm
                    // callback, not when the alert opens.
                    ActivityManager.ReqGetActivityAward(_selectDef.id, _selectDef.subId, selectHeros, 0);
                    this.gameObject.SetActive(false);
                },null);
            }
            else
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否兑换{0}"), _selectDef.des), (object obj) =>
                {
                    ActivityManager.ReqGetActivityAward(_selectDef.id, _selectDef.subId, selectHeros, 0);
                    this.gameObject.SetActive(false);
                },null);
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
