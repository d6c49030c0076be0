#if USE_HOTFIX

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XLua;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.Mount;
using Dalnoro.UI;
using Dalnoro.Utils;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Enum;
using Dalnoro.App.Misc;
using Dalnoro.App.Property;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    /// <summary>
    /// 法宝库弹窗
    /// </summary>
    [LuaCallCSharp]
    public class MagicLibPanel : IGameHotFixPanelInterface
    {
        private GameObject MagicLibItem;

        private UIScrollView _sv;
        private UIGrid _grid;

        private PrefabMount _prefabMount;

        private UILabel _titleLabel;
        private GameObject _helpButton;

        private UIWidget _bg;
        private int _bgHeight;

        private UIWidget _itemGroup;
        private UIWidget _title;

        //item
        private int _itemCount;

        //英雄信息
        private HeroInfo _heroInfo;
        //是否是换上面板
        private bool _isChange;

        /// <summary>
        /// 法宝库列表
        /// </summary>
        private List<HeroMagicLibInfo> _libList;

        public override void Awake()
        {
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
            MagicLibItem = _prefabMount.GetGameObject("MagicLibItem");

            _itemGroup = transform.Find("ItemGroup").GetComponent<UIWidget>();
            _sv = _itemGroup.transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();

            _title = transform.Find("Title").GetComponent<UIWidget>();
            _titleLabel = _title.transform.Find("TitleLabel").GetComponent<UILabel>();
            _helpButton = _title.transform.Find("HelpButton").gameObject;

            _itemCount = (int)Math.Ceiling(_sv.GetComponent<UIPanel>().GetViewSize().y / _grid.cellHeight);

            _bg = transform.Find("Bg").GetComponent<UIWidget>();
            _bgHeight = _bg.height;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _isChange = false;
            _libList = null;

            if (obj is HeroInfo)
            {
                _heroInfo = obj as HeroInfo;
            }
            else if (obj is object[])
            {
                object[] objs = obj as object[];

                _heroInfo = objs[0] as HeroInfo;

                _isChange = (bool)objs[1];
            }

            SelectList();

            if (_isChange)
            {
                RefreshChangeUI();
            }
            else
            {
                RefreshSelectUI();
            }
        }


        /// <summary>
        /// 切换法宝库 | 选择法宝库
        /// </summary>
        private void SelectList()
        {
            if (_heroInfo.emptyHotObject != null && _heroInfo.emptyHotObject.TryGetValue("MagicLib", out object tempList))
            {
                _libList = tempList as List<HeroMagicLibInfo>;
            }

            if (_libList == null)
            {
                _libList = new List<HeroMagicLibInfo>();
            }

            //第一次进来没有数据,用人物面板数据初始化
            if (_libList.Count <= 0)
            {
                MagicInfo attr = _heroInfo.magicInfo;

                if (attr != null)
                {
                    HeroMagicLibInfo info = new HeroMagicLibInfo();

                    info.index = 1;
                    info.id = attr.equipId;
                    info.magicAttrId = attr.magicAttrId;

                    _libList.Add(info);
                }
            }
        }


        /// <summary>
        /// 选择法宝库
        /// </summary>
        private void RefreshSelectUI()
        {

            _bg.height = _bgHeight;

            _bg.gameObject.SetActive(false);
            _bg.gameObject.SetActive(true);

            _itemGroup.ResetAndUpdateAnchors();
            _title.ResetAndUpdateAnchors();

            _titleLabel.text = LangDefined.GetText("切换法宝");
            RefreshList();

            _grid.Reposition();
            _sv.ResetPosition();
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        private void RefreshList()
        {
            int showCount = HotProjectDefined.magicExtendCostIds.Count + 1;

            for (int i = 0; i < showCount; i++)
            {
                MagicLibItem item = null;

                if (i < _itemList.Count)
                {
                    item = _itemList[i];

                    item.gameObject.SetActive(true);
                }
                else
                {
                    HotfixItem hotfixItem = NGUITools.AddChild(_grid.gameObject, MagicLibItem).GetComponent<HotfixItem>();

                    if (hotfixItem.panel == null)
                    {
                        hotfixItem.InitWithHotfixName(typeof(MagicLibItem).Name);
                    }

                    item = (MagicLibItem)hotfixItem.panel;

                    _itemList.Add(item);
                }

                if (i < _libList.Count)
                {
                    item.Init(_libList[i], _heroInfo, _isChange,_libList.Count);
                }
                else
                {
                    HeroMagicLibInfo info = new HeroMagicLibInfo();

                    info.index = i + 1;
                    info.isLock = true;

                    item.Init(info, _heroInfo, _isChange, _libList.Count);
                }
            }


            for (int i = showCount; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 换上法宝库
        /// </summary>
        private void RefreshChangeUI()
        {
            if (_libList.Count < _itemCount)
            {
                int size = (int)(_sv.GetComponent<UIPanel>().GetViewSize().y - _libList.Count * _grid.cellHeight);

                if (size > 0)
                {
                    _bg.height = _bgHeight - size;
                }
                else
                {
                    _bg.height = _bgHeight;
                }
            }
            else
            {
                _bg.height = _bgHeight;
            }

            _bg.gameObject.SetActive(false);
            _bg.gameObject.SetActive(true);

            _itemGroup.ResetAndUpdateAnchors();
            _title.ResetAndUpdateAnchors();

            _titleLabel.text = LangDefined.GetText("保存属性");

            for (int i = 0; i < _libList.Count; i++)
            {
                MagicLibItem item = null;

                if (i < _itemList.Count)
                {
                    item = _itemList[i];

                    item.gameObject.SetActive(true);
                }
                else
                {
                    HotfixItem hotfixItem = NGUITools.AddChild(_grid.gameObject, MagicLibItem).GetComponent<HotfixItem>();

                    if (hotfixItem.panel == null)
                    {
                        hotfixItem.InitWithHotfixName(typeof(MagicLibItem).Name);
                    }

                    item = (MagicLibItem)hotfixItem.panel;

                    _itemList.Add(item);
                }

                item.Init(_libList[i], _heroInfo, _isChange, _libList.Count);
            }


            for (int i = _libList.Count; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }

            _grid.Reposition();
            _sv.ResetPosition();
        }

        private List<MagicLibItem> _itemList = new List<MagicLibItem>();

        private void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("HeroMagicLib"));
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            //帮助按钮事件
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;

            _bg.gameObject.SetActive(false);

            HotfixEquipManager.OnUnlockMagicLib -= OnUnlockMagicLib;
            EquipManager.OnEquipMagicChangeSave -= OnEquipMagicChangeSave;
        }

        public override void OnEnable()
        {
            //帮助按钮事件
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;

            HotfixEquipManager.OnUnlockMagicLib += OnUnlockMagicLib;
            EquipManager.OnEquipMagicChangeSave += OnEquipMagicChangeSave;
        }

        private void OnEquipMagicChangeSave(uint arg1, uint arg2, uint arg3)
        {
            UIManager.HideModule(HotfixUIModuleName.MagicLibPanel);
        }

        private void OnUnlockMagicLib(uint obj)
        {
            if(!_isChange)
            {
                SelectList();
                RefreshList();
            }
        }

        public override void Start()
        {
        }
    }
}

#endif
