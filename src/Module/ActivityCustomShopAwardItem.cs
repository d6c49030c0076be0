/*
 * Shows one award slot of a custom shop entry, in one of two modes. A fixed slot draws a single
 * item, type and count. A custom slot holds several candidate rewards and draws the one
 * ActivitySelectGiftManager reports as chosen for this activity, sub-activity and slot index, or
 * an empty icon when nothing is chosen. An Init overload must run before RefreshUI, because
 * firstInit creates the icon that RefreshUI draws into. While enabled, the slot redraws on
 * selection changes for its own activity, and clicking a custom slot opens the selection panel.
 */
using System;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;
using Object = UnityEngine.Object;

namespace Dalnoro.Module
{
    class ActivityCustomShopAwardItem: IGameHotFixItemInterface
    {
        private CommonIcon _awardIcon;
        private GameObject _emptyIcon;
        private GameObject _selectSp;
        private ActivityShopDefinition _def;
        private uint _itemId;
        private int _count;
        private uint _type;
        /// <summary>
        /// This is the slot's position in the entry's full option list, not its grid position. It
        /// keys the selection lookup and is passed to the selection panel.
        /// </summary>
        public int _idx;
        private GameObject clickArea;


        /// <summary>
        /// These are parallel arrays of a custom slot's candidates, where entry k of each describes
        /// option k. They are filled only in custom mode.
        /// </summary>
        private uint[] _customIds;
        private byte[] _customTypes;
        private uint[] _customNums;

        private bool isCustom;
        
        public override void Awake()
        {
            _emptyIcon = transform.Find("empty").gameObject;
            _selectSp = transform.Find("selectSp").gameObject;
            clickArea = transform.Find("icon").gameObject;
        }

        public void firstInit()
        {
            // The guard lets repeated Init calls on a pooled slot reuse the one icon instead of
            // adding another component.
            if(_awardIcon == null)
            {
                _awardIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("icon"));
                _awardIcon.gameObject.AddComponent<TwoDragScrollView>();
            }
        }
        
        public void RefreshUI()
        {
            // Item id 505 returns before any drawing and leaves the icon as it was.
            if (_itemId == 505)
            {
                return;
            }
            if (!isCustom)
            {
                _selectSp.SetActive(false);
                _awardIcon.gameObject.SetActive(true);
                UIUtil.UpdateIconShow(_awardIcon, _itemId, (byte) _type, _count, false, clickArea);
            }
            else
            {
                // A result of -1 means no option has been picked for this slot yet. For example,
                // with three candidates and a result of 2, the icon shows _customIds[2],
                // _customTypes[2] and _customNums[2].
                int tempResult = ActivitySelectGiftManager.GetCustomItemSelet(_def.id, _def.subId, _idx);
                if (tempResult == -1)
                {
                    _awardIcon.Clear();
                }
                else
                {
                    // A result beyond the candidate count leaves the icon unchanged instead of
                    // indexing past the arrays.
                    if (_customTypes.Length > tempResult)
                    {
                        UIUtil.UpdateIconShow(_awardIcon, _customIds[tempResult], _customTypes[tempResult],
                            _customNums[tempResult], false, clickArea, tipsType: TipsTriggerType.BagNomal);
                    }
                }

                _selectSp.SetActive(true);
            }
        }

        public void Init(AwardInfoDefinition data)
        {
            // Clearing _def makes OnSelectItem ignore selection events for this fixed slot.
            _def = null;
            isCustom = false;
            firstInit();
            _itemId = data.id;
            _count = data.count;
            _type = data.type;
            RefreshUI();
        }

        public void Init(string types, string ids, string nums, ActivityShopDefinition def, int idx)
        {
            _idx = idx;
            isCustom = false;
            firstInit();
            _customTypes = types.ToByteArray();
            // More than one parsed type means the strings list alternatives, so the slot becomes
            // selectable. With one type, the three strings are read as single values.
            if (_customTypes.Length > 1)
            {
                _def = def;
                isCustom = true;
                // Zeroing keeps an item id left from an earlier fixed use from triggering the
                // early return in RefreshUI.
                _itemId = 0;
                _selectSp.SetActive(true);
                _customNums = nums.ToUintArray();
                _customIds = ids.ToUintArray();
            }
            else
            {
                isCustom = false;
                _def = null;
                _itemId = ids.ToUInt32();
                _type = types.ToUInt32();
                _count = nums.ToInt32();
                _selectSp.SetActive(false);
            }
            RefreshUI();
        }

        /// <summary>
        /// Draws the reward through UIUtil.UpdateIcon without RefreshUI. It replaces the icon's
        /// tooltip registration with a click that opens BagInformationPanel with the isSpecial
        /// flag, and only PROP and UPROP rewards open anything. It uses the _awardIcon created by
        /// an earlier Init.
        /// </summary>
        public void SpInit(AwardInfoDefinition reward)
        {
            isCustom = false;
            _itemId = reward.id;
            UIUtil.UpdateIcon(_awardIcon, reward.id, reward.type, reward.count, true, depth: 0, gameObject: null);
            TipsManager.UnRegister(_awardIcon.gameObject);
            var temp = reward;
             _awardIcon.isTrigger = true;
            // Nulling first drops any handler left by a previous SpInit, so only one click handler
            // stays attached.
            UIEventListener.Get(_awardIcon.gameObject).onClick = null;
            UIEventListener.Get(_awardIcon.gameObject).onClick = (go) =>
            {
                if (temp.type == (byte) AwardType.PROP)
                {
                    ItemInfo info = new ItemInfo();
                    info.itemId = temp.id;
                    info.count = temp.count;
                    info.passHotData["isSpecial"] = "1";
                    UIManager.ShowModule("BagInformationPanel", info);
                }
                else if (temp.type == (byte) AwardType.UPROP)
                {
                    EquipInfo info = new EquipInfo();
                    info.equipId = temp.id;
                    info.count = temp.count;
                    info.passHotData["isSpecial"] = "1";
                    UIManager.ShowModule("BagInformationPanel", info);
                }
            };
        }

        public override void OnDisable()
        {
            // Assigning null removes every click handler on the area, including the OnClickIcon
            // added in OnEnable.
            UIEventListener.Get(clickArea).onClick = null;
            UIEventListener.Get(_emptyIcon).onClick -= OnClickIcon;
            
            ActivitySelectGiftManager.OnSelectCustomItem -= OnSelectItem;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(clickArea).onClick += OnClickIcon;
            UIEventListener.Get(_emptyIcon).onClick += OnClickIcon;
            
            ActivitySelectGiftManager.OnSelectCustomItem += OnSelectItem;
        }

        private void OnSelectItem(uint activityId, uint subId)
        {
            // Fixed slots have no _def and never redraw on selection events.
            if (_def == null)
            {
                return;
            }
            if (_def.id == activityId && _def.subId == subId)
            {
                RefreshUI();
            }
        }

        public void OnClickIcon(GameObject gameObject)
        {
            // Only custom slots respond, so a click on a fixed slot does nothing.
            if (isCustom)
            {
                // Once the entry's award limit is reached, a tip is shown instead of the selection
                // panel.
                if (ActivityManager.IsGetAwardOver(_def))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("购买次数已达上限"));
                    return;
                }

                // The panel receives the shop definition and this slot's index, so it can record
                // the choice for the right slot.
                UIManager.ShowModule(HotfixUIModuleName.ActivityCustomShopSelectPanel, new object[]
                {
                    _def,_idx
                });
            }
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
