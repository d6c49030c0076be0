/*
 * A configurable alert dialog driven by a PetAlertInfo. Init takes the info object, and Refresh
 * copies its title, optional subtitle, message and alignment, button captions and close-button
 * visibility onto whichever child widgets Awake found. Empty captions fall back to localized
 * defaults. The award list is merged by type and id and shown as pooled NeedCostItem rows in a
 * horizontal scroll view: centred when the rows fit the view, left-aligned otherwise. Confirm and
 * cancel both hide the panel before calling the matching callback with its parameter.
 */
using System.Collections.Generic;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    public class DefaultReturnAlertPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Lookup keys passed through LangDefined.GetText when PetAlertInfo leaves a caption empty.
        /// </summary>
        const string ConfirmText = "确定";
        const string CancelText = "取消";

        protected PetAlertInfo _alertInfo;

        protected UILabel _titleLabel;//窗口标题

        protected UILabel _subLabel; //窗口副标题

        protected UILabel _messageLabel;//窗口显示内容

        protected GameObject _confirmBtn;//确定按钮

        protected GameObject _cancelBtn;//取消按钮

        protected GameObject _backBtn;//返回按钮

        protected UILabel _confirmLabel;//确定按钮文本

        protected UILabel _cancelLabel;//取消按钮文本

        GameObject _itemGo;
        /// <summary>
        /// Pool of cost rows, grown on demand in RefreshItem and reused by position across
        /// refreshes.
        /// </summary>
        List<HotfixItem> _list;
        UIScrollView _sv;
        UIGrid _grid;

        /// <summary>
        /// Number of whole grid cells that fit across the scroll view. For example, a view 600 wide
        /// with a cellWidth of 110 gives 5.45, which truncates to 5.
        /// </summary>
        int _svShowNum;

        public override void Awake()
        {
            maskAlpha = 0.6f;
            Transform titleT = transform.Find("Title/Label");
            if (null != titleT)
            {
                _titleLabel = titleT.GetComponent<UILabel>();
            }

            titleT = transform.Find("SubLabel");
            if (null != titleT)
            {
                _subLabel = titleT.GetComponent<UILabel>();
                // The subtitle starts hidden. Refresh shows it only for a non-empty subTitle.
                titleT.gameObject.SetActive(false);
            }

            titleT = transform.Find("MessageLabel");
            if (null != titleT)
            {
                _messageLabel = titleT.GetComponent<UILabel>();
            }

            titleT = transform.Find("ConfirmBtn");
            if (titleT != null)
            {
                _confirmBtn = titleT.gameObject;
                // When ConfirmBtn exists, its Label child is required, unlike the cancel button's
                // label, which is checked for null.
                _confirmLabel = titleT.Find("Label").GetComponent<UILabel>();
            }

            titleT = transform.Find("CancelBtn");
            if (titleT != null)
            {
                _cancelBtn = titleT.gameObject;
                UnityEngine.Transform labelTransform = titleT.Find("Label");
                if (null != labelTransform)
                {
                    _cancelLabel = labelTransform.GetComponent<UILabel>();
                }
            }

            titleT = transform.Find("Title/CloseButton");
            if (titleT != null)
            {
                _backBtn = titleT.gameObject;
            }

            // Unlike the widgets above, the prefab mount, the scroll view and its Need grid are
            // looked up without null checks.
            PrefabMount prefabMount = transform.GetComponent<PrefabMount>();
            _itemGo = prefabMount.GetGameObject("NeedCostItem");
            _list = new List<HotfixItem>();
            _sv = transform.Find("ReturnScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Need").GetComponent<UIGrid>();
            _svShowNum = (int)(_sv.GetComponent<UIPanel>().GetViewSize().x / _grid.cellWidth);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // When obj is not a PetAlertInfo, the `as` cast yields null, and Refresh then changes
            // nothing on screen.
            _alertInfo = obj as PetAlertInfo;
            Refresh();
        }

        void RefreshItem()
        {
            // Hides every grid child first, so rows from a previous alert do not stay visible when
            // the new list is empty or shorter.
            NGUITools.SetActiveChildren(_grid.gameObject, false);
            if (_alertInfo.list != null && _alertInfo.list.Count > 0)
            {
                // Merges entries that share a type and id. For example, (A,5,2), (A,5,3) and
                // (B,5,1) become (A,5,5) and (B,5,1). Counts are summed on fresh copies, so the
                // entries in _alertInfo.list are left unchanged.
                List<AwardInfoDefinition> newList = new List<AwardInfoDefinition>();
                for (int index = 0; index < _alertInfo.list.Count; index++)
                {
                    var award = _alertInfo.list[index];
                    var found = newList.Find((x) => { return x.type == award.type && x.id == award.id; });
                    if (found != null)
                    {
                        found.count += award.count;
                    }
                    else
                    {
                        var newAward = new AwardInfoDefinition();
                        newAward.id = award.id;
                        newAward.type = award.type;
                        newAward.count = award.count;
                        newList.Add(newAward);
                    }
                }

                // itemIndex advances with index, so each merged award reuses the pooled row at the
                // same position.
                int itemIndex = 0;
                for (int index = 0; index < newList.Count; index++)
                {
                    HotfixItem item = null;
                    if (itemIndex < _list.Count)
                    {
                        item = _list[itemIndex];
                    }
                    else
                    {
                        // A new row gets a HotfixItem if the prefab lacks one, and is bound to the
                        // NeedCostItem logic by type name before it joins the pool.
                        GameObject go = NGUITools.AddChild(_grid.gameObject, _itemGo);
                        item = go.GetComponent<HotfixItem>();
                        if (item == null)
                        {
                            item = go.AddComponent<HotfixItem>();
                        }
                        item.InitWithHotfixName(typeof(NeedCostItem).Name);
                        _list.Add(item);
                    }
                    // Reactivates the row, since all grid children were hidden at the start.
                    item.gameObject.SetActive(true);
                    (item.panel as NeedCostItem).Init(newList[itemIndex], false);
                    itemIndex++;
                }

                // Uses a centre pivot when every row fits and a left pivot when the list must
                // scroll. With _svShowNum 5, 3 awards are centred and 7 are left-aligned.
                if (newList.Count <= _svShowNum)
                {
                    _sv.contentPivot = UIWidget.Pivot.Center;
                }
                else
                {
                    _sv.contentPivot = UIWidget.Pivot.Left;
                }
                _grid.Reposition();
                _sv.ResetPosition();
            }
        }

        /// <summary>
        /// Does nothing while _alertInfo is null. Each optional widget is written only if Awake
        /// found it.
        /// </summary>
        protected virtual void Refresh()
        {
            if (null != _alertInfo)
            {
                if (null != _titleLabel)
                {
                    _titleLabel.text = _alertInfo.title;
                }

                if (null != _subLabel)
                {
                    if (string.IsNullOrEmpty(_alertInfo.subTitle))
                    {
                        _subLabel.gameObject.SetActive(false);
                    }
                    else
                    {
                        _subLabel.text = _alertInfo.subTitle;
                        _subLabel.gameObject.SetActive(true);
                    }
                }

                if (null != _messageLabel)
                {
                    _messageLabel.alignment = _alertInfo.alignment;
                    _messageLabel.text = _alertInfo.message;
                }

                if (null != _confirmLabel)
                {
                    if (string.IsNullOrEmpty(_alertInfo.confirmLabel))
                    {
                        _confirmLabel.text = LangDefined.GetText(ConfirmText);
                    }
                    else
                    {
                        _confirmLabel.text = _alertInfo.confirmLabel;
                    }
                }

                if (null != _cancelLabel)
                {
                    if (string.IsNullOrEmpty(_alertInfo.cancelLabel))
                    {
                        _cancelLabel.text = LangDefined.GetText(CancelText);
                    }
                    else
                    {
                        _cancelLabel.text = _alertInfo.cancelLabel;
                    }
                }

                // extraData is used only when it holds a bool, which then sets maskClickClose. Any
                // other value leaves maskClickClose as it was.
                if (null != _alertInfo.extraData && _alertInfo.extraData is bool)
                {
                    maskClickClose = (bool)_alertInfo.extraData;
                }

                if (null != _backBtn)
                {
                    // hideClose true hides the title close button. The default, false, shows it.
                    _backBtn.SetActive(!_alertInfo.hideClose);
                }
                RefreshItem();
            }
        }


        public override void OnClose(GameObject button = null)
        {
            // The module is hidden by its object name with the "(Clone)" suffix removed, which
            // Unity appends to instantiated copies.
            UIManager.HideModule(gameObject.name.Replace("(Clone)", string.Empty), true);
        }

        protected virtual void OnConfirmClick(GameObject go)
        {
            // The panel is hidden before OnConfirm runs. OnConfirm receives confirmParam, which
            // may be null.
            OnClose(null);
            if (null != _alertInfo && null != _alertInfo.OnConfirm)
            {
                _alertInfo.OnConfirm(_alertInfo.confirmParam);
            }
        }

        protected virtual void OnCancelClick(GameObject go)
        {
            // Same order as confirm: hide first, then call OnCancel with cancleParam.
            OnClose(null);
            if (null != _alertInfo && null != _alertInfo.OnCancel)
            {
                _alertInfo.OnCancel(_alertInfo.cancleParam);
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Each listener is removed only for buttons Awake found, mirroring OnEnable.
            if (null != _confirmBtn)
            {
                UIEventListener.Get(_confirmBtn).onClick -= OnConfirmClick;
            }

            if (null != _cancelBtn)
            {
                UIEventListener.Get(_cancelBtn).onClick -= OnCancelClick;
            }

            if (null != _backBtn)
            {
                UIEventListener.Get(_backBtn).onClick -= OnClose;
            }
        }

        public override void OnEnable()
        {
            if (null != _confirmBtn)
            {
                UIEventListener.Get(_confirmBtn).onClick += OnConfirmClick;
            }

            if (null != _cancelBtn)
            {
                UIEventListener.Get(_cancelBtn).onClick += OnCancelClick;
            }

            if (null != _backBtn)
            {
                UIEventListener.Get(_backBtn).onClick += OnClose;
            }
        }

        public override void Start()
        {

        }

    }
}
