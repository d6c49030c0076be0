#if USE_HOTFIX

using System;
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
using Dalnoro.App.User;

namespace Dalnoro.Module
{
    /// <summary>
    /// 法宝库物件
    /// </summary>
    [LuaCallCSharp]
    public class MagicLibItem : IGameHotFixItemInterface
    {
        private UILabel _nameLabel;

        private CommonIcon _icon;

        //解锁
        private GameObject _unlockButton;

        private GameObject _coverButton;

        //设置(使用)
        private GameObject _useButton;

        //正在使用
        private UILabel _usedLabel;

        //空法宝库
        private UILabel _emptyLabel;

        //上锁
        private GameObject _lock;

        //法宝库信息
        private HeroMagicLibInfo _magicLibInfo;

        //装备组 上面法宝属性
        private EquipAttrGroup _attrGroup;

        private ItemIconLoad _costIcon;

        //解锁花费数量
        private UILabel _costLabel;

        //是否是换上面板
        private bool _isChange;
        //英雄信息
        private HeroInfo _heroInfo;

        //已经解锁法宝总数
        private int _openCount;
        public override void Awake()
        {
            _unlockButton = transform.Find("UnlockButton").gameObject;

            _coverButton = transform.Find("CoverButton").gameObject;

            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();

            _usedLabel = transform.Find("UsedLabel").GetComponent<UILabel>();

            _emptyLabel = transform.Find("EmptyLabel").GetComponent<UILabel>();

            _lock = transform.Find("Lock").gameObject;

            _costLabel = _unlockButton.transform.Find("Icon/CostLabel").GetComponent<UILabel>();

            _useButton = transform.Find("UseButton").gameObject;
        }


        public void Init(HeroMagicLibInfo magicLibInfo,HeroInfo heroInfo,bool isChange,int openCount)
        {
            _isChange = isChange;
            _magicLibInfo = magicLibInfo;
            _heroInfo = heroInfo;

            _openCount = openCount;

            if (_magicLibInfo.id != 0)
            {
                if (_icon == null)
                {
                    _icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon").gameObject);
                    _icon.SetSize(90, 90);
                }

                EquipDefinition equipDefinition = EquipDefined.GetInstance().GetEquipDefinition(_magicLibInfo.id);

                if(equipDefinition != null)
                {
                    _nameLabel.text = equipDefinition.name;

                    _icon.Init(3, equipDefinition);
                }

                if (_attrGroup == null)
                {
                    _attrGroup = transform.Find("InfoGroup").AddComponent<EquipAttrGroup>();
                }

                _attrGroup.gameObject.SetActive(true);

                _attrGroup.ShowAttrEquipInfo(equipDefinition,_heroInfo,_magicLibInfo.magicAttrId);
            }
            else
            {
                _nameLabel.text = string.Empty;

                if (_icon != null)
                {
                    _icon.Clear();
                }

                if (_attrGroup != null)
                {
                    _attrGroup.gameObject.SetActive(false);
                }
            }

            RefreshUI();
        }

        private void RefreshUI()
        {
            if (_isChange)
            {
                _usedLabel.gameObject.SetActive(false);

                _unlockButton.SetActive(false);
                _lock.SetActive(false);

                _coverButton.SetActive(true);
                _useButton.SetActive(false);

                _emptyLabel.gameObject.SetActive(false);

                if (_magicLibInfo.id == 0)
                {
                    _nameLabel.text = string.Format(LangDefined.GetText("备用法宝位{0}"), _magicLibInfo.index - 1);
                }
            }
            else
            {
                _heroInfo.magicInfo.passHotData.TryGetValue("MagicIndex", out string value);

                int index = value.ToInt32();
                //默认法宝库位1
                if (index == 0)
                {
                    index = 1;
                }

                //正在使用
                if (index == _magicLibInfo.index)
                {
                    _unlockButton.SetActive(false);
                    _coverButton.SetActive(false);
                    _lock.SetActive(false);
                    _useButton.SetActive(false);
                    _emptyLabel.gameObject.SetActive(false);


                    _usedLabel.gameObject.SetActive(true);
                }
                //没有使用
                else
                {

                    //上锁
                    if (_magicLibInfo.isLock)
                    {
                        _usedLabel.gameObject.SetActive(false);
                        _coverButton.SetActive(false);
                        _useButton.SetActive(false);
                        _emptyLabel.gameObject.SetActive(false);

                        _unlockButton.SetActive(true);

                        if (_costIcon == null)
                        {
                            _costIcon = _unlockButton.transform.Find("Icon").AddComponent<ItemIconLoad>();
                        }

                        int cost = _magicLibInfo.index - 2;

                        if (cost != -1)
                        {
                            if (cost < HotProjectDefined.magicExtendCostIds.Count)
                            {
                                uint id = HotProjectDefined.magicExtendCostIds[cost];

                                int count = HotProjectDefined.magicExtendCostNums[cost];

                                _costIcon.Init(id);

                                _costLabel.text = count.ToString();
                            }
                        }

                        _lock.SetActive(true);

                        _nameLabel.text = string.Format(LangDefined.GetText("备用法宝位{0}"), _magicLibInfo.index - 1);
                    }
                    else
                    {
                        _usedLabel.gameObject.SetActive(false);
                        _unlockButton.SetActive(false);
                        _coverButton.SetActive(false);
                        _lock.SetActive(false);

                        if (_magicLibInfo.id != 0)
                        {
                            _emptyLabel.gameObject.SetActive(false);

                            _useButton.SetActive(true);
                        }
                        else
                        {
                            _useButton.SetActive(false);
                            _emptyLabel.gameObject.SetActive(true);

                            _nameLabel.text = string.Format(LangDefined.GetText("备用法宝位{0}"), _magicLibInfo.index - 1);
                        }
                    }
                }
            }
        }


        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_useButton).onClick -= OnUseClick;
            UIEventListener.Get(_unlockButton).onClick -= OnUnlockClick;
            UIEventListener.Get(_coverButton).onClick -= OnCoverClick;

            HotfixEquipManager.OnMagicLibSelect -= OnMagicLibSelect;

        }

        public override void OnEnable()
        {
            UIEventListener.Get(_useButton).onClick += OnUseClick;
            UIEventListener.Get(_unlockButton).onClick += OnUnlockClick;
            UIEventListener.Get(_coverButton).onClick += OnCoverClick;

            HotfixEquipManager.OnMagicLibSelect += OnMagicLibSelect;

        }

        private void OnMagicLibSelect(uint obj)
        {
            RefreshUI();
        }

        private void OnCoverClick(GameObject go)
        {
            if (_isChange)
            {
                string message = string.Empty;

                if (_magicLibInfo.index == 1)
                {
                    message = LangDefined.GetText("是否将本次结果储存至主法宝位?");
                }
                else
                {
                    message = string.Format(LangDefined.GetText("是否将本次结果储存至备用法宝位{0}?"), _magicLibInfo.index - 1);
                }

                UIManager.ShowAlert("DefaultConfirmAlertPanel", message, (o) =>
                {
                    HotfixEquipManager.HotfixReqMagicChangeSave(_heroInfo, _magicLibInfo.index);
                });
            }
        }

        private void OnUnlockClick(GameObject go)
        {
            //没有锁板
            if (!_isChange)
            {
                if (_magicLibInfo.isLock)
                {
                    //之前法宝库都开了
                    if (_openCount + 1 == _magicLibInfo.index)
                    {
                        int costIndex = _magicLibInfo.index - 2;

                        //配置id
                        if (costIndex != -1)
                        {
                            if (costIndex < HotProjectDefined.magicExtendCostIds.Count)
                            {
                                uint costId = HotProjectDefined.magicExtendCostIds[costIndex];

                                int costNum = HotProjectDefined.magicExtendCostNums[costIndex];

                                //道具不足
                                if (costNum > ItemManager.GetItemCount(costId))
                                {
                                    if (!CostManager.ShowGetPanel(costId))
                                    {
                                        UIManager.ShowFloatTips(LangDefined.GetText("消耗资源不足,无法解锁"));
                                    }
                                    return;
                                }

                                string str = string.Format(LangDefined.GetText("是否花费{0}{1}解锁备用法宝位{2}?"), costNum, ItemDefined.GetInstance().GetItemName(costId), _magicLibInfo.index - 1);

                                UIManager.ShowAlert("DefaultConfirmAlertPanel", str, (o) =>
                                {
                                    HotfixEquipManager.ReqUnlockMagicLib(_heroInfo.uid, _magicLibInfo.index);
                                });
                            }
                        }
                    }
                    else
                    {
                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("请先解锁备用法宝位{0}?"), 1, _openCount));
                    }
                }
            }
        }

        private void OnUseClick(GameObject go)
        {
            //没有锁板
            if(!_isChange)
            {
                //装备了东西
                if (_magicLibInfo.id != 0)
                {
                    _heroInfo.magicInfo.passHotData.TryGetValue("MagicIndex", out string value);

                    int index = value.ToInt32();
                    //默认法宝库位1
                    if (index == 0)
                    {
                        index = 1;
                    }
                    if (index != _magicLibInfo.index)
                    {
                        HotfixEquipManager.ReqMagicLibSelect(_heroInfo, _magicLibInfo.index);
                    }
                }
            }
        }

        public override void Start()
        {
            UIPanel parentPanel = transform.GetComponentInParent<UIPanel>();
            if (parentPanel != null)
            {
                UIPanel childPanel = transform.GetComponentInChildren<UIPanel>();
                childPanel.depth = parentPanel.depth + 1;
                childPanel.addOrder = 0;
                childPanel.sortingOrder = parentPanel.sortingOrder;
            }
        }

    }
}

#endif
