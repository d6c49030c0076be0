/*
 * Refreshes one reward entry in the item information box. It first makes sure the entry's "Icon"
 * child carries a pooled CommonIcon and stores it in the private _icon field. When ItemTipsNewSkin
 * is closed and the entry type is 5 or 6, the icon gets its own click handler, which opens
 * BagInformationPanel with a new ItemInfo or EquipInfo marked "isSpecial". Every other case uses
 * the shared UIUtil.UpdateIconShow path, which is given the icon's game object.
 */
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.Cache;
using Dalnoro.Defined;
using Dalnoro.Util;
using UnityEngine;
using wxb;
using Dalnoro.App.Notify;
using Dalnoro.App.Util;
using Dalnoro.Module;
using Dalnoro.Mount;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Module.BagInformationBoxItem))]
    class HotBagInformationBoxItem
    {
        [ReplaceFunction]
        public static void RefreshUI(Module.BagInformationBoxItem source)
        {
            var _icon = ClassPrivateTool.GetPrivateField(source, "_icon") as CommonIcon;
            var _desLabel = ClassPrivateTool.GetPrivateField(source, "_desLabel") as UILabel;
            // The pool call returns the CommonIcon for the Icon child given the current _icon. Its
            // result is stored right after, so the private field follows it.
            _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(source.transform.Find("Icon").gameObject, _icon);
            // The null check stops repeated refreshes of a reused item from stacking extra
            // UIDragScrollView components.
            if (_icon.GetComponent<UIDragScrollView>() == null)
                _icon.AddComponent<UIDragScrollView>();//解决拖动问题
            ClassPrivateTool.SetPrivateField(source, "_icon", _icon);
            if (!Dalnoro.Module.ItemTipsNewSkin.IsOpen)
            {
                if (source.Info.type == 5 || source.Info.type == 6)
                {
                    _icon.SetSize(70, 70, false);
                    UIUtil.UpdateIconShow(_icon, source.Info.id, source.Info.type, source.Info.count, isTrigger: false);
                    _desLabel.text = source.Info.des;
                    _icon.isTrigger = true;
                    // The handler is assigned, so each refresh of a reused item replaces the
                    // previous handler on the same icon.
                    UIEventListener.Get(_icon.gameObject).onClick = (GameObject go) =>
                    {
                        // The lambda reads source.Info when clicked, not when refreshed, so it
                        // uses whatever data the item holds at that moment.
                        if (source.Info.type == 5)
                        {
                            var itemInfo = new ItemInfo();
                            itemInfo.itemId = source.Info.id;
                            itemInfo.count = source.Info.count;
                            itemInfo.passHotData["isSpecial"] = "1";
                            UIManager.ShowModule("BagInformationPanel", itemInfo);//道具tips
                        }
                        else if (source.Info.type == 6)
                        {
                            var itemInfo = new EquipInfo();
                            itemInfo.equipId = source.Info.id;
                            // EquipInfo takes an int count, so the entry's count is cast here;
                            // ItemInfo takes it unchanged.
                            itemInfo.count = (int)source.Info.count;
                            itemInfo.passHotData["isSpecial"] = "1";
                            UIManager.ShowModule("BagInformationPanel", itemInfo);//装备tips
                        }
                    };
                    // The early return skips the generic path below; _icon was already stored
                    // above.
                    return;
                }
            }
            // Generic path, used when the new tips skin is open or the type is neither 5 nor 6.
            _icon.SetSize(70, 70, false);
            UIUtil.UpdateIconShow(_icon, source.Info.id, source.Info.type, source.Info.count, gameObject: _icon.gameObject);
            _desLabel.text = source.Info.des;
            ClassPrivateTool.SetPrivateField(source, "_icon", _icon);
        }
    }
}
