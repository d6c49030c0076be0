/*
 * Lets the player view and change a stored month and day. Init reads both values from
 * HotfixUserManager, shows them in two label pairs, and hides the edit group until the change
 * button is pressed. The day and month buttons open one shared drop-down, which moves to the
 * matching label background and fills with pooled rows: 1 to the month's day count for days, or 1
 * to 12 for months. Clicking a row writes _day or _mouth back. Picking a month clamps the day to
 * that month's count. Edits live only in fields until confirm sends them through ReqSetBirthDay.
 */
using System;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{
    public class DateModifyPanel : IGameHotFixPanelInterface
    {
        private UILabel _monthLabel; //月label
        private UILabel _dayLabel; //天label

        private UILabel _monthLabel2;
        private UILabel _dayLabel2;
        
        private GameObject _changeMouthBtn;
        private GameObject _changeDayBtn;
        private GameObject _changeGroup; //调整组
        private GameObject _changeBtn;//调整
        private GameObject _confirmBtn;//确定
        private GameObject _DropMenu;//下拉菜单
        private GameObject _closeBtn;
        private GameObject _helpBtn;

        //下拉菜单参数
        private UIScrollView _chooseSv; //滚动视图
        private UIGrid _chooseGrid; //网格
        private UIScrollBar _svbar;
        private GameObject _itemPerfab;
        private GameObject _dropBarMask;


        /// <summary>
        /// Working values, 1-based as the rows produce them. They are only read back into
        /// HotfixUserManager through OnClickConfirm.
        /// </summary>
        public int _mouth;
        public int _day;
        private Transform dayLabelBg;
        private Transform monthLabelBg;
        /// <summary>
        /// Row pool shared by the day and month lists. Rows are created on demand in GetDropItem,
        /// then kept and only hidden, never destroyed.
        /// </summary>
        List<DateModifyDropMenuItem> _items=new List<DateModifyDropMenuItem>();

        public override void Awake()
        {
            maskClickClose = false;
            PrefabMount prefabMount = transform.GetComponent<PrefabMount>();
            _itemPerfab = prefabMount.GetGameObject("DateModifyDropMenuItem");
            _monthLabel = transform.Find("monthLabel").GetComponent<UILabel>();
            _dayLabel = transform.Find("dayLabel").GetComponent<UILabel>();
            _monthLabel2 = transform.Find("ChangeGroup/monthLabel").GetComponent<UILabel>();
            _dayLabel2 = transform.Find("ChangeGroup/dayLabel").GetComponent<UILabel>();
            _changeMouthBtn = transform.Find("ChangeGroup/changeMonthBtn").gameObject;
            _changeDayBtn = transform.Find("ChangeGroup/changeDayBtn").gameObject;
            _changeGroup = transform.Find("ChangeGroup").gameObject;
            _changeBtn = transform.Find("changeBtn").gameObject;
            _confirmBtn = transform.Find("ChangeGroup/confirmBtn").gameObject;
            _DropMenu = transform.Find("ChangeGroup/dropMenu").gameObject;
            _closeBtn = transform.Find("_CloseButton").gameObject;
            _chooseSv = transform.Find("ChangeGroup/dropMenu/Scroll View").GetComponent<UIScrollView>();
            _chooseGrid = transform.Find("ChangeGroup/dropMenu/Scroll View/Grid").GetComponent<UIGrid>();
            _svbar= transform.Find("ChangeGroup/dropMenu/bar").GetComponent<UIScrollBar>();
            _dropBarMask = transform.Find("ChangeGroup/dropMenu/Mask").gameObject;
            monthLabelBg= transform.Find("ChangeGroup/monthLabelBg").transform;
            dayLabelBg = transform.Find("ChangeGroup/dayLabelBg").transform;
            _helpBtn= transform.Find("HelpBtn").gameObject;

        }

        /// <summary>
        /// Runs on every open. It goes back to view mode and reloads the stored values, so edits
        /// from an earlier unconfirmed session are dropped.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            _changeGroup.gameObject.SetActive(false);
            _changeBtn.gameObject.SetActive(true);
            _DropMenu.gameObject.SetActive(false);
            _day = (int)HotfixUserManager.BirthDayDay;
            _mouth = (int)HotfixUserManager.BirthDayMouth;

            RefreshDateShow();
        }

        /// <summary>
        /// Keeps the outer labels and the ChangeGroup labels in step. Call it after every change to
        /// _day or _mouth.
        /// </summary>
        private void RefreshDateShow()
        {
            _dayLabel.text = _day.ToString();
            _dayLabel2.text = _day.ToString();
            _monthLabel.text = _mouth.ToString();
            _monthLabel2.text = _mouth.ToString();
        }


        //获取或者实例化多出的下拉菜单Item
        public DateModifyDropMenuItem GetDropItem(int index)
        {
            // A pooled row at this index is reused. Otherwise exactly one row is added under the
            // grid and appended to the pool. Callers must therefore ask for indices in ascending
            // order from 0, so that the new row lands at the requested index.
            if (_items.Count > index)
            {
                return _items[index];
            }
            else
            {
                GameObject itemObj = NGUITools.AddChild(_chooseGrid.transform, _itemPerfab);
                DateModifyDropMenuItem item = HotfixUIUtil.GetOrAddHotfixItemComponent<DateModifyDropMenuItem>(itemObj.transform);
                _items.Add(item);
                return item;

            }
        }


        //获取现在月份最大天数
        public int GetMouthMaxDay(int mouth)
        {

            // Month 2 gives 29, the listed months give 31, and any other value, including one
            // outside 1 to 12, gives 30. For example, 4 gives 30 and 13 gives 30.
            switch (mouth)
            {
                case 2:
                    return 29;
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    return 31;
                default:
                    return 30;
            };

        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        public override void Start()
        {

        }

        public override void OnEnable()
        {
            // Each handler added here is removed again in OnDisable, so re-enabling the panel does
            // not stack duplicate handlers.
            UIEventListener.Get(_changeBtn).onClick += OnClickChangeBtn;
            UIEventListener.Get(_changeDayBtn).onClick += OnClickChangeDay;
            UIEventListener.Get(_changeMouthBtn).onClick = OnClickChangeMonth;
            UIEventListener.Get(_closeBtn).onClick += OnClickClose;
            UIEventListener.Get(_confirmBtn).onClick += OnClickConfirm;
            UIEventListener.Get(_dropBarMask).onClick += OnClickDropMenuMask;
            UIEventListener.Get(_helpBtn).onClick += OnClickHelpBtn;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_changeBtn).onClick -= OnClickChangeBtn;
            UIEventListener.Get(_changeDayBtn).onClick -= OnClickChangeDay;
            UIEventListener.Get(_changeMouthBtn).onClick -= OnClickChangeMonth;
            UIEventListener.Get(_closeBtn).onClick -= OnClickClose;
            UIEventListener.Get(_confirmBtn).onClick -= OnClickConfirm;
            UIEventListener.Get(_dropBarMask).onClick -= OnClickDropMenuMask;
            UIEventListener.Get(_helpBtn).onClick -= OnClickHelpBtn;
        }

        private void OnClickHelpBtn(GameObject go)
        {
            // Opens the generic description panel with the text definition looked up under the
            // "Birthday" key.
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("Birthday"));
        }

        //点击修改按钮
        private void OnClickChangeBtn(GameObject go)
        {
            _changeBtn.gameObject.SetActive(false);
            _changeGroup.gameObject.SetActive(true);
        }

        //点击修改关闭按钮
        private void OnClickClose(GameObject go)
        {
            // An open edit group means there may be unsaved edits. Only the confirm callback of
            // the alert hides the panel, so cancelling leaves the panel and its edits in place.
            if (_changeGroup.activeInHierarchy)
            {
                string msg = string.Format(LangDefined.GetText("关闭界面不会保存修改,是否确定?"));
                UIManager.ShowAlert("DefaultConfirmAlertPanel", msg, (nouse) =>
                {
                UIManager.HideModule(HotfixUIModuleName.DateModifyPanel, true);
                }, null, null,null,null,null,null);

            }
            else
            {
                UIManager.HideModule(HotfixUIModuleName.DateModifyPanel, true);
            }
        }

        //点击修改天数按钮
        private void OnClickChangeDay(GameObject go)
        {
            _DropMenu.gameObject.SetActive(true);

            // Places the shared drop-down over the day label background. The month handler moves
            // it to the month background instead.
            _DropMenu.transform.position = dayLabelBg.transform.position;
            //获取某个月最大天数
            int maxDay = GetMouthMaxDay(_mouth);
            for (int i = 0; i < maxDay; i++)
            {
                //获取item
                DateModifyDropMenuItem dropItem = GetDropItem(i);
                dropItem.gameObject.SetActive(true);
                dropItem.Init((uint)(i + 1), OnClickDayItem);
            }


            //隐藏多余item
            for (int i = maxDay; i < _items.Count; i++)
            {
                _items[i].gameObject.SetActive(false);
            }

            // Reposition lays out only the active rows, so hidden rows leave no gaps.
            // ResetPosition then scrolls the list back to its start.
            _chooseGrid.Reposition();
            _chooseSv.ResetPosition();

        }

        //点击下拉选项
        private void OnClickDayItem(uint i)
        {
            //修改值
            _day = (int)i;
            // The panel stays in edit mode. Only the drop-down closes, and nothing is sent yet.
            RefreshDateShow();
            _DropMenu.gameObject.SetActive(false);
        }

        //点击修改月按钮
        private void OnClickChangeMonth(GameObject go)
        {
            _DropMenu.gameObject.SetActive(true);
            _DropMenu.transform.position = monthLabelBg.transform.position;
            
            //获取十二个月份
            for (int i = 0; i < 12; i++)
            {
                //获取item
                // Rows are not activated here; only rows 12 and above are hidden. Rows that a day
                // menu left active are reused, while a row that was never activated stays as it
                // was.
                GetDropItem(i).Init((uint)(i + 1), OnClickMonthItem);
            }

            //隐藏其他的item
            for (int i = 12; i < _items.Count; i++)
            {
                _items[i].gameObject.SetActive(false);
            }
            _chooseGrid.Reposition();
            _chooseSv.ResetPosition();

        }

        //月item点击
        private void OnClickMonthItem(uint i)
        {
            _mouth = (int)i;
            // 检查天数
            int maxday = GetMouthMaxDay(_mouth);
            // Clamps the day so it fits the new month. For example, day 31 with month 4 gives
            // min(30, 31) = 30, while day 15 stays 15.
            _day = Math.Min(maxday, _day);
            RefreshDateShow();
            _DropMenu.gameObject.SetActive(false);
        }


        //点击菜单遮罩
        private void OnClickDropMenuMask(GameObject go)
        {
            // Closes the drop-down without changing _day or _mouth.
            _DropMenu.gameObject.SetActive(false);
        }

        // 点击确定
        private void OnClickConfirm(GameObject go)
        {
            // Hides the panel first, then sends the request with the current field values.
            UIManager.HideModule(HotfixUIModuleName.DateModifyPanel,true);
            HotfixUserManager.ReqSetBirthDay(_mouth, _day);
        }
    }
}
