/*
 * Shows one award as a grid cell in a loop scroll view. Awake adds a CommonIcon to the Root child,
 * plus a UIDragScrollView so dragging the icon scrolls the list. Init reads the
 * AwardInfoDefinition that ItemListPanel stores under "Info". RefreshUI clears the icon when there
 * is none, and otherwise draws the icon with its id, type and count, showing tips on click.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    /// <summary>
    /// 物品列表
    /// </summary>
    class ItemListItem : IGameHotFixLoopItemInterface
    {
        GameObject root;
        CommonIcon icon;

        AwardInfoDefinition info;

        public override void Awake()
        {
            root = gameObject.transform.Find("Root").gameObject;
            icon = App.Loader.AssetManager.AddUIComponent<CommonIcon>(root);
            icon.gameObject.AddComponent<UIDragScrollView>();
        }

        public override void Init(object obj)
        {
            // Any other argument leaves the award from the previous binding in place.
            if (obj != null && obj is HotfixCurrencyLoopBaseInfo)
            {
                HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;
                // The key is "Info" with a capital I, as ItemListPanel writes it. The indexer
                // throws if the key is missing.
                this.info = info.hotfixExtendedDict["Info"] as AwardInfoDefinition;
            }
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            if (info == null)
            {
                icon.Clear();
                return;
            }
            UIUtil.UpdateIcon(icon, info.id, info.type, info.count, true, true, 0, icon.gameObject, TipsTriggerType.Click, 2);
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}
