/*
 * Shows a grid of heroes offered for recruitment in the fair arena and lets the player pick one
 * they do not already own. Init has three outcomes: it draws the list FairArenaManager already
 * holds, it asks the manager for a list while the hero roster is not full, or it closes the panel.
 * RefresUI reuses item views it created earlier and hides any surplus ones. The manager's
 * OnRecruitHero event redraws the grid once a requested list arrives. Item clicks keep one chosen
 * item in _selectItem, and the select button sends that item's unitId and closes the panel.
 */
using Dalnoro.App.FairArena;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;

namespace Dalnoro.Module
{
    public class FairArenaRecruitPanel : IGameHotFixPanelInterface
    {
        GameObject FairArenaRecruitItem;
        /// <summary>
        /// Item views created so far, in grid order. Index i shows recruitList[i], and views past
        /// the list's count are hidden rather than destroyed.
        /// </summary>
        List<FairArenaRecruitItem> _itemList = new List<FairArenaRecruitItem>();

        UIGrid _grid;
        GameObject _selectButton;
        PrefabMount _prefabMount;
        /// <summary>
        /// The currently chosen item, or null. Init resets it, so a reopened panel starts with
        /// nothing chosen.
        /// </summary>
        FairArenaRecruitItem _selectItem = null;
        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            FairArenaRecruitItem = _prefabMount.GetGameObject("FairArenaRecruitItem");
            _selectButton = transform.Find("SelectButton").gameObject;
            _grid = transform.Find("Hero").GetComponent<UIGrid>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The grid stays hidden until RefresUI has data, so no old items show while a recruit
            // request is pending.
            _grid.gameObject.SetActive(false);

            _selectItem = null;
            // A cached list is shown at once. Otherwise, if the roster is not full, a request goes
            // out and OnRecruitHero draws the reply. A full roster leaves nothing to recruit, so
            // the panel closes.
            if (FairArenaManager.recruitList.Count > 0)
            {
                RefresUI();
            }
            else if (!FairArenaManager.isFull)
            {
                FairArenaManager.ReqRecruitHero();
            }
            else
            {
                UIManager.HideModule(HotfixUIModuleName.FairArenaRecruitPanel, true);
            }
        }

        void RefresUI()
        {
            _grid.gameObject.SetActive(true);
            var guideFlag = false;
            // Example: with 3 existing views and 5 heroes, views 0 to 2 are reused and two new
            // ones are added. With 2 heroes, view 2 is hidden by the loop below.
            for (int i = 0; i < FairArenaManager.recruitList.Count; i++)
            {
                FairArenaRecruitItem item = null;
                if (i < _itemList.Count)
                {
                    item = _itemList[i];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    var itemObj = NGUITools.AddChild(_grid.gameObject, FairArenaRecruitItem);
                    HotfixItem hotfixItem = itemObj.GetComponent<HotfixItem>();
                    // A freshly instantiated HotfixItem may not have built its hotfix panel yet.
                    // InitWithHotfixName builds it under the FairArenaRecruitItem type, so the
                    // cast below yields an item.
                    if (hotfixItem.panel == null)
                    {
                        hotfixItem.InitWithHotfixName(nameof(FairArenaRecruitItem));
                    }
                    item = hotfixItem.panel as FairArenaRecruitItem;

                    // New views get the click handler here, because OnEnable only covers views
                    // that existed when it ran.
                    UIEventListener.Get(item.gameObject).onClick += OnItemClick;
                    _itemList.Add(item);
                }

                item.Init(FairArenaManager.recruitList[i],FairArenaManager.IsHaveHero(FairArenaManager.recruitList[i].unitId));
                // Only the first hero not yet owned is named FairArenaRecruitGuide, which leaves a
                // single item findable by that name. Every other item is named
                // FairArenaRecruitItem, which also removes the guide name from a reused view.
                if (!item.isHave && !guideFlag)
                {
                    guideFlag = true;
                    item.transform.name = "FairArenaRecruitGuide";
                }
                else
                {
                    item.transform.name = "FairArenaRecruitItem";
                }
            }

            for (int i = FairArenaManager.recruitList.Count; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }

            // Repositioning after the active states change keeps hidden items from leaving gaps.
            _grid.Reposition();
        }

        public override void OnClose(GameObject button = null)
        {
           
        }

        public override void OnDestory()
        {
           
        }

        /// <summary>
        /// Removes every handler OnEnable adds, so a disabled panel ignores clicks and manager
        /// events.
        /// </summary>
        public override void OnDisable()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
            }
            UIEventListener.Get(_selectButton).onClick -= OnSelectClick;
            FairArenaManager.OnRecruitHero -= OnRecruitHero;
        }

        public override void OnEnable()
        {
            for (int i = 0;i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick += OnItemClick;
            }
            UIEventListener.Get(_selectButton).onClick += OnSelectClick;
            FairArenaManager.OnRecruitHero += OnRecruitHero;
        }

        void OnRecruitHero()
        {
            // An empty reply is ignored and the grid stays hidden.
            if (FairArenaManager.recruitList.Count > 0)
            {
                RefresUI();
            }
        }

        void OnSelectClick(GameObject go)
        {
            // Sending the choice and closing the panel happen together. With nothing chosen, only
            // a tip appears and the panel stays open.
            if (_selectItem != null)
            {
                FairArenaManager.ReqSelectHero(_selectItem.unitId);
                UIManager.HideModule(HotfixUIModuleName.FairArenaRecruitPanel, true);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请先选择英雄"));
            }
        }

        void OnItemClick(GameObject go)
        {
            var item = go.GetComponent<HotfixItem>().panel as FairArenaRecruitItem;
            // Clicking the item that is already chosen does nothing. An owned hero is refused with
            // a tip and the earlier choice is kept. Otherwise the highlight moves from the old
            // item to the new one.
            if (item != null && _selectItem != item)
            {
                if (item.isHave)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("您已拥有该英雄,无法选择"));
                    return;
                }
                else
                {
                    if (_selectItem != null)
                    {
                        _selectItem.SetSelect(false);
                    }
                    _selectItem = item;
                    _selectItem.SetSelect(true);
                }
            }
        }

        public override void Start()
        {
           
        }
    }

    public class FairArenaRecruitItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Reads from _info, so it is only valid after Init.
        /// </summary>
        public uint unitId
        {
            get
            {
                return _info.unitId;
            }
        }
        public bool isHave
        {
            get
            {
                return _isHave;
            }
        }
        CommonIcon _icon;
        GameObject _have;
        HeroInfo _info;
        bool _isHave;
        public override void Awake()
        {
            _have = transform.Find("Have").gameObject;
        }

        public void Init(HeroInfo info, bool isHave)
        {
            _info = info;
            _isHave = isHave;

            // The icon component is added once and reused by later Init calls on a recycled view.
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(gameObject);
            }
            _icon.Init(_info);
            _have.SetActive(isHave);
            // Selection is cleared on every Init, so a reused view never keeps a highlight from
            // its earlier data.
            SetSelect(false);
        }


        public void SetSelect(bool v)
        {
            // Does nothing before Init has created the icon.
            if (_icon != null)
            {
                _icon.isSelect = v;
            }
        }

        public override void OnDestory()
        {
          
        }

        public override void OnDisable()
        {
            // Clears the icon's content while disabled; Init fills it again before it is shown.
            if (_icon != null)
            {
                _icon.Clear();
            }
        }

        public override void OnEnable()
        {
           
        }

        public override void Start()
        {
           
        }
    }

}
