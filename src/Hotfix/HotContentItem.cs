using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;


namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(ContentItem))]
    [AutoInitAndRelease]
    internal class HotContentItem
    {
        /// <summary>
        /// This fully replaces RefreshUI. The original does not run, so every field it would set
        /// must be set here.
        /// </summary>
        [ReplaceFunction]
        public static void RefreshUI(ContentItem source)
        {
            CommonIcon _icon = global::ClassPrivateTool.GetPrivateField(source, "_icon") as CommonIcon;
            // The cached icon is reused if it exists, otherwise one is fetched from the pool. It
            // is written back to the private field at the end so the next refresh reuses it.
            _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(source.transform.Find(ContentItem.ICON_KEY).gameObject, _icon);

            UILabel _itemNameLabel = global::ClassPrivateTool.GetPrivateField(source, "_itemNameLabel") as UILabel;
            UILabel _percentLabel = global::ClassPrivateTool.GetPrivateField(source, "_percentLabel") as UILabel;

            BagInformationBoxInfo info = source.Info;
            Dalnoro.Defined.BasePropertyDefinition def = UIUtil.UpdateIcon(_icon,
                                                                            info.id,
                                                                            info.type,
                                                                            info.count,
                                                                            false,
                                                                            true,
                                                                            0,
                                                                            source.gameObject,
                                                                            TipsTriggerType.MANUAL,
                                                                            2);
            // If the definition is missing, the label shows "???" instead of throwing.
            _itemNameLabel.text = def == null ? "???" : def.name;
            _percentLabel.text = info.des;
            global::ClassPrivateTool.SetPrivateField(source, "_icon", _icon);
        }
    }

}
