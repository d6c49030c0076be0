/*
 * One cell of the gemstone selection list. Init reads an ItemInfo and a repeat flag from the base
 * info's extended dictionary. When the flag is 1 it grays the icon and shows the repeat marker,
 * and it renames the GameObject using the item's quality. RefreshUI then draws the icon and count.
 * itemInfo is public so the selection panel can read the chosen item from the clicked cell.
 */
using Dalnoro.App.Loader;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class GemstoneSelectItem : IGameHotFixLoopItemInterface
    {
        CommonIcon _icon;
        HotfixCurrencyLoopBaseInfo _baseInfo;
        public ItemInfo itemInfo;
        public GameObject _repeatFlag;
        public override void Awake()
        {
            _repeatFlag = gameObject.transform.Find("repeatFlag").gameObject;
        }

        public override void Init(object obj)
        {
            // The icon component is added once and reused when the cell is recycled for another
            // entry.
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(gameObject);
            }
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // When the dictionary lacks "info", itemInfo keeps the value from the cell's previous
            // entry.
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("info", out object info))
            {
                itemInfo = info as ItemInfo;
            }
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("repeat", out var repeatObj))
            {
                // The value is a boxed int; 1 means this gem's type is already in the hero's list
                // for the current part.
                _repeatFlag.SetActive((int)repeatObj == 1);
                _icon.SetGray((int)repeatObj == 1);
            }
            if (itemInfo != null)
            {
                gameObject.transform.name = "GemstoneSelectItem" + itemInfo.definition.quality;
            }
            else
            {
                gameObject.transform.name = "GemstoneSelectItem";
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {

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
            _icon.Init(itemInfo);
            _icon.numLabel = itemInfo.count.ToString();
        }

        public override void Start()
        {

        }
    }
}
