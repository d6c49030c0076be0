/*
 * Handles one reward slot in the supply popup grid. It shows either a fixed item, given by an
 * AwardInfoDefinition or single-type strings, or a custom slot whose strings list several options.
 * In custom mode the icon follows the selection stored in ActivitySelectGiftManager, and clicking
 * the slot opens the selection panel. The icon is borrowed from the pool on each Init and returned
 * in OnDisable.
 */
using UnityEngine;

using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame;

namespace Dalnoro.Module
{
    public class SupplyPopupGroupShopItem  : IGameHotFixItemInterface
    {

        /// <summary>
        /// 图标
        /// </summary>
        private CommonIcon _awardIcon;
        /// <summary>
        /// 可自选,未选择显示
        /// </summary>
        private GameObject _emptyIcon;
        /// <summary>
        ///可自选,已选择显示
        /// </summary>
        private GameObject _selectSp;

        private ActivitySupplyDefinition _def;

        private GameObject clickArea;


        /// <summary>
        ///物品id
        /// </summary>
        private uint _itemId;

        /// <summary>
        ///物品数量
        /// </summary>
        private int _count;

        /// <summary>
        ///物品类型
        /// </summary>
        private uint _type;

        /// <summary>
        /// Slot index within the gift; passed to the selection manager and the selection panel.
        /// </summary>
        public int _idx;

        /// <summary>
        /// Parallel option arrays: entry k of ids, types and nums together describe option k.
        /// </summary>
        private uint[] _customIds;
        private byte[] _customTypes;
        private uint[] _customNums;
        private bool _isCustom;

        public override void Awake()
        {
            _emptyIcon = transform.Find("Empty").gameObject;
            _selectSp = transform.Find("SelectSp").gameObject;
            clickArea = transform.Find("Icon").gameObject;
        }

        /// <summary>
        /// Each Init calls this, reusing the held icon or taking one from the pool after OnDisable
        /// released it.
        /// </summary>
        public void FirstInit()
        {
            _awardIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(clickArea,_awardIcon);
        }

        public void RefreshUI()
        {
            if (!_isCustom)
            {
                _selectSp.SetActive(false);
                _awardIcon.gameObject.SetActive(true);
                UIUtil.UpdateIconShow(_awardIcon, _itemId, (byte)_type, _count,false, clickArea);
            }
            else
            {
                // -1 means nothing is chosen yet, so the icon is cleared. An index past the option
                // list leaves the icon unchanged.
                int selectIdx = ActivitySelectGiftManager.GetCustomItemSelet(_def.id, _def.subId, _idx);
                if (selectIdx == -1)
                {
                    _awardIcon.Clear();
                }else if (_customTypes.Length > selectIdx)
                {
                    UIUtil.UpdateIconShow(_awardIcon, _customIds[selectIdx], _customTypes[selectIdx], _customNums[selectIdx],false, clickArea,TipsTriggerType.LEFTCLICK);
                }
                _selectSp.SetActive(true);
            }
        }

        public void Init(AwardInfoDefinition data)
        {
            _def = null;
            _isCustom = false;
            FirstInit();
            _itemId = data.id;
            _count = data.count;
            _type = data.type;
            RefreshUI();
        }

        /// <summary>
        /// Two or more parsed types make the slot custom; a single type is parsed as one fixed
        /// item.
        /// </summary>
        public void Init(string types,string ids,string nums, ActivitySupplyDefinition def,int idx)
        {
            _idx = idx;
            // Reset before parsing so a custom state from a previous Init does not carry over.
            _isCustom = false;
            FirstInit();
            _customTypes = types.ToByteArray();
            if (_customTypes.Length > 1)
            {
                /*支持物品选择*/
                _def = def;
                _isCustom = true;
                _selectSp.SetActive(true);
                _customNums = nums.ToUintArray();
                _customIds = ids.ToUintArray();
            }
            else
            {
                _isCustom = false;
                _def = null;
                _itemId = ids.ToUInt32();
                _type = types.ToUInt32();
                _count = nums.ToInt32();
                _selectSp.SetActive(false);
            }
            RefreshUI();
        }

        public override void OnDisable()
        {
            // Setting onClick to null removes every click handler on the icon, not only
            // OnClickIcon.
            UIEventListener.Get(clickArea).onClick = null;
            UIEventListener.Get(_emptyIcon).onClick -= OnClickIcon;
            ActivitySelectGiftManager.OnSelectCustomItem -= OnSelectItem;
            if (_awardIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_awardIcon, true);
                _awardIcon = null;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(clickArea).onClick += OnClickIcon;
            UIEventListener.Get(_emptyIcon).onClick += OnClickIcon;
            ActivitySelectGiftManager.OnSelectCustomItem += OnSelectItem;
        }

        private void OnSelectItem(uint activityId,uint subId)
        {
            if (_def != null && _def.id == activityId && _def.subId == subId)
            {
                RefreshUI();
            }
        }
        
        /// <summary>
        /// Clicks on fixed slots do nothing here. Custom slots open the selection panel unless the
        /// gift's purchase limit is reached.
        /// </summary>
        public void OnClickIcon(GameObject gameObject)
        {
            /*选择物品*/
            if (_isCustom)
            {

                if (ActivityManager.IsGetAwardOver(_def))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("购买次数已达上限"));
                    return;
                }
                UIManager.ShowModule(HotfixUIModuleName.ActivityCustomShopSelectPanel,_def,_idx);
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
