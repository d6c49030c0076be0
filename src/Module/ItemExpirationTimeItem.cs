/*
 * Shows one row of the expiring-items list: a pooled icon with the count, the item name and a
 * localized expiry date. Init takes the ItemInfo stored under "info". RefreshUI fetches an icon
 * component from the pool on first use, and OnDisable returns it, so a re-enabled row fetches a
 * fresh one.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class ItemExpirationTimeItem : IGameHotFixLoopItemInterface
    {
        private CommonIcon _icon;
        private UILabel _nameLabel;
        private UILabel _expirationTimeLabel;

        private HotfixCurrencyLoopBaseInfo _baseInfo;

        private ItemInfo _itemInfo;

        public override void Awake()
        {
            _nameLabel = gameObject.transform.Find("NameLabel").GetComponent<UILabel>();
            _expirationTimeLabel = gameObject.transform.Find("ExpirationTimeLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // Reset first, so a reused row whose dictionary lacks "info" does not show the
            // previous item.
            _itemInfo = null;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("info", out var value))
            {
                _itemInfo = value as ItemInfo;
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (_icon != null)
            {
                // Returning the icon to the pool and nulling the field makes the next RefreshUI
                // fetch one again.
                GameObjectPoolManager.ManualDropToCache(_icon, true);
                _icon = null;
            }
        }

        public override void OnEnable()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            if (_itemInfo != null)
            {
                if (_icon == null)
                {
                    // Runs only on the first refresh or after OnDisable has returned the icon to
                    // the pool.
                    _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("Icon").gameObject, _icon);
                }
                _nameLabel.text = _itemInfo.definition.name;
                _icon.SetSize(80, 80, false);
                _icon.Init(_itemInfo);
                _icon.SetGetNum(_itemInfo.count);

                // 优先使用物品定义里面的过期时间
                if (_itemInfo.definition.expirationTime != System.DateTime.MaxValue)
                {
                    // DateTime.MaxValue means no expiry is set. The definition's time wins over
                    // the per-item endTime. If both are MaxValue, the label is left unchanged.
                    // Both the template and the date pattern are looked up through LangDefined.
                    _expirationTimeLabel.text = string.Format(LangDefined.GetText("过期时间:{0}"), _itemInfo.definition.expirationTime.ToString(LangDefined.GetText("yyyy年MM月dd日HH点mm分ss秒")));
                }
                else
                {
                    // 通过物品自定义时间来判断
                    if (_itemInfo.endTime != System.DateTime.MaxValue)
                    {
                        _expirationTimeLabel.text = string.Format(LangDefined.GetText("过期时间:{0}"), _itemInfo.endTime.ToString(LangDefined.GetText("yyyy年MM月dd日HH点mm分ss秒")));
                    }
                }
            }
        }

        public override void Start()
        {
        }
    }
}
