/*
 * One row of the faerie bag scroll view. Init takes the payload from the row's dictionary, and
 * RefreshUI draws it as an owned faerie, a faerie definition or an item. The row listens to
 * FaeriesManager and ItemManager events while enabled and redraws only when the event concerns its
 * own entry. The icon is taken from the pool on the first RefreshUI and returned in OnDisable.
 */
using Qingame;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Faeries;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class FaeriesBagItem : IGameHotFixLoopItemInterface
    {
        private GameObject _wear;
        private GameObject _lock;
        private CommonIcon _icon;
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private FaeriesInfo _faeriesInfo;

        public FaeriesInfo faeriesInfo
        {
            get { return _faeriesInfo; }
        }

        private FaeriesDefinition _faeriesDef;

        public FaeriesDefinition faeriesDef
        {
            get { return _faeriesDef; }
        }

        private ItemInfo _itemInfo;

        public ItemInfo itemInfo
        {
            get { return _itemInfo; }
        }

        public override void Awake()
        {
            _wear = gameObject.transform.Find("Wear").gameObject;
            _lock = gameObject.transform.Find("Lock").gameObject;
        }

        /// <summary>
        /// Looks up the keys in the order "info", "def", "ItemInfo" and keeps the first one found,
        /// so at most one payload is set. All three are reset first so a recycled row never keeps
        /// the previous row's data.
        /// </summary>
        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            _faeriesInfo = null;
            _faeriesDef = null;
            _itemInfo = null;
            if (_baseInfo.hotfixExtendedDict != null)
            {
                object faeriesInfo;
                if (_baseInfo.hotfixExtendedDict.TryGetValue("info", out faeriesInfo))
                {
                    _faeriesInfo = faeriesInfo as FaeriesInfo;
                }
                else
                {
                    object faeriesDef;
                    if (_baseInfo.hotfixExtendedDict.TryGetValue("def", out faeriesDef))
                    {
                        _faeriesDef = faeriesDef as FaeriesDefinition;
                    }
                    else
                    {
                        object itemInfo;
                        if (_baseInfo.hotfixExtendedDict.TryGetValue("ItemInfo", out itemInfo))
                        {
                            _itemInfo = itemInfo as ItemInfo;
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
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache<CommonIcon>(_icon);
                _icon = null;
            }
            // These unsubscriptions pair with OnEnable so that pooled or hidden rows stop reacting
            // to manager events.
            FaeriesManager.OnLevelUp -= OnLevelUp;
            FaeriesManager.OnBlack -= OnBlack;
            FaeriesManager.OnBreach -= OnBreach;
            FaeriesManager.OnLock -= OnLock;
            ItemManager.OnCountChange -= OnCountChange;
        }

        public override void OnEnable()
        {
            FaeriesManager.OnLevelUp += OnLevelUp;
            FaeriesManager.OnBlack += OnBlack;
            FaeriesManager.OnBreach += OnBreach;
            FaeriesManager.OnLock += OnLock;
            ItemManager.OnCountChange += OnCountChange;
        }
        
        /// <summary>
        /// Redraws only when the changed item id matches this row's item; faerie and definition
        /// rows ignore the event.
        /// </summary>
        private void OnCountChange(uint arg1, long arg2)
        {
            if (_itemInfo != null)
            {
                if (_itemInfo.itemId == arg1)
                {
                    RefreshUI();
                }
            }
        }

        /// <summary>
        /// This and the level-up, breach and other faerie handlers compare by reference, so only
        /// the row holding that exact FaeriesInfo instance redraws.
        /// </summary>
        private void OnLock(FaeriesInfo obj)
        {
            if (_faeriesInfo != null)
            {
                if (_faeriesInfo == obj)
                {
                    RefreshUI();
                }
            }
        }

        private void OnBreach(FaeriesInfo obj)
        {
            if (_faeriesInfo != null)
            {
                if (_faeriesInfo == obj)
                {
                    RefreshUI();
                }
            }
        }

        private void OnBlack(FaeriesInfo obj)
        {
            if (_faeriesInfo != null)
            {
                if (_faeriesInfo == obj)
                {
                    RefreshUI();
                }
            }
        }

        private void OnLevelUp(FaeriesInfo obj)
        {
            if (_faeriesInfo != null)
            {
                if (_faeriesInfo == obj)
                {
                    RefreshUI();
                }
            }
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        /// <summary>
        /// Does nothing before the first RefreshUI has taken an icon from the pool.
        /// </summary>
        public void SetSelect(bool flag)
        {
            if (_icon != null)
            {
                _icon.isSelect = flag;
            }
        }

        /// <summary>
        /// The icon is fetched lazily here because OnDisable returns it to the pool.
        /// </summary>
        public override void RefreshUI()
        {
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddComponent(gameObject.transform.Find("Icon").gameObject);
            }

            if (_faeriesInfo != null)
            {
                HotCommonIcon.Init(_icon, _faeriesInfo);
                // The selection highlight is derived from FaeriesBag's static selectList, so a
                // redraw keeps the decompose selection visible.
                _icon.isSelect = FaeriesBag.selectList.Contains(_faeriesInfo);
                _icon.SetGray(false);
                _wear.SetActive(_faeriesInfo.heroUid != 0);
                _lock.SetActive(_faeriesInfo.isLock);
            }
            else if (_faeriesDef != null)
            {
                _icon.Init((byte)IconType.FaeriesDefine, (uint)_faeriesDef.id);
                _icon.numLabel = string.Empty;
                _wear.SetActive(false);
                _lock.SetActive(false);
                // Definitions the player has not illustrated are drawn grey.
                _icon.SetGray(!FaeriesManager.HasFaeriesIllustrated(_faeriesDef.id));
            }
            else if (_itemInfo != null)
            {
                _icon.Init(_itemInfo);
                _wear.SetActive(false);
                _lock.SetActive(false);
                _icon.SetGray(false);
                //道具显示数量
                if (_itemInfo.count > 0)
                {
                    // The count is shown only when it is positive; otherwise the number label is
                    // cleared, so a zero count shows no text.
                    _icon.SetGetNum(_itemInfo.count);
                }
                else
                {
                    _icon.numLabel = string.Empty;
                }
            }
        }

        public override void Start()
        {
        }
    }
}
