/*
 * Patches HeroMagicUpPanel, where a hero's magic is upgraded or converted, keeping its state in
 * the original panel's private fields read by name. Init relabels the save button, and OnSaveClick
 * either opens MagicLibPanel or saves directly; both choose by IsHaveMagicLib, which looks for a
 * "MagicLib" list of at least two entries in the hero's emptyHotObject. OnUpClick refuses the
 * request when any needed item is short, with a tip chosen by _isUp. RefreshUI rebuilds the view
 * from the hero's current magic and closes the panel when there is nothing to show.
 */
using Qingame.Sproto;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.Utils;
using wxb;
using Enums = Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(HeroMagicUpPanel))]
    class HotHeroMagicUpPanel
    {
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_OnUpClick;

        [ReplaceFunction]
        public static void Init(HeroMagicUpPanel source, object obj = null, bool isResume = false)
        {
            // The original Init runs first, and the save label set below replaces its text.
            __Hotfix_Init.Invoke(source, obj, isResume);
            // Any exception while relabeling is swallowed, so a missing save button or Label child
            // leaves the label unchanged and Init still completes.
            try
            {
                HeroInfo heroInfo = ClassPrivateTool.GetPrivateField(source, "_heroInfo", null) as HeroInfo;
                UILabel label = (ClassPrivateTool.GetPrivateField(source, "_saveButton", null) as GameObject).transform.Find("Label").GetComponent<UILabel>();
                if (IsHaveMagicLib(heroInfo))
                {
                    label.text = LangDefined.GetText("保存方案");
                }
                else
                {
                    label.text = LangDefined.GetText("保存");
                }
            }
            catch
            {

            }
        }



        public static bool IsHaveMagicLib(HeroInfo heroInfo)
        {
            List<HeroMagicLibInfo> magicLib = null;
            object magicObj;
            if (heroInfo != null && heroInfo.emptyHotObject != null && heroInfo.emptyHotObject.TryGetValue("MagicLib", out magicObj))
            {
                magicLib = magicObj as List<HeroMagicLibInfo>;
                // A null hero, a missing key, a value of another type or fewer than two entries
                // all give false.
                if (magicLib != null && magicLib.Count >= 2)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 英雄魔法保存按钮
        /// </summary>
        [ReplaceFunction]
        static void OnSaveClick(HeroMagicUpPanel source, GameObject go)
        {
            HeroInfo heroInfo = ClassPrivateTool.GetPrivateField(source, "_heroInfo", null) as HeroInfo;
            // With libs, MagicLibPanel opens with the hero and true; otherwise
            // HotfixReqMagicChangeSave is sent with 1.
            if (IsHaveMagicLib(heroInfo))
            {
                UIManager.ShowModule((Enums.HotfixUIModuleName.MagicLibPanel), new object[] { heroInfo, true });
            }
            else
            {
                HotfixEquipManager.HotfixReqMagicChangeSave(heroInfo, 1);
            }
        }
        /// <summary>
        /// 英雄魔法升级按钮
        /// </summary>
        [ReplaceFunction]
        static void OnUpClick(HeroMagicUpPanel source, GameObject go)
        {
            HeroInfo heroInfo = ClassPrivateTool.GetPrivateField(source, "_heroInfo", null) as HeroInfo;
            // With no hero, the click does nothing, not even the original handler.
            if (heroInfo != null)
            {
                List<HeroMagicUpItem> needList = ClassPrivateTool.GetPrivateField(source, "_needList", null) as List<HeroMagicUpItem>;
                for (int j = 0; j < needList.Count; j++)
                {
                    HeroMagicUpItem item = needList[j];
                    // Entries with itemId 0 are skipped. The first shortfall shows the upgrade or
                    // convert tip and returns, so the original handler never runs.
                    if (item.itemId != 0 && App.Property.ItemManager.GetItemCount(item.itemId) < item.cost)
                    {
                        bool _isUp = (bool)ClassPrivateTool.GetPrivateField(source, "_isUp", null);
                        if (_isUp)
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("资源不足,无法升级!"), 1f);
                        }
                        else
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("资源不足,无法转换!"), 1f);
                        }
                        return;
                    }
                }
                __Hotfix_OnUpClick.Invoke(source, go);
            }
        }

        [ReplaceFunction]
        private static void RefreshUI(HeroMagicUpPanel source)
        {
            HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(source, "_heroInfo", null) as HeroInfo;
            MagicInfo _magicInfo = ClassPrivateTool.GetPrivateField(source, "_magicInfo", null) as MagicInfo;
            CommonIcon icon = ClassPrivateTool.GetPrivateField(source, "_icon", null) as CommonIcon;
            CommonIcon nextIcon = ClassPrivateTool.GetPrivateField(source, "_nextIcon", null) as CommonIcon;
            GameObject _nextEquip = ClassPrivateTool.GetPrivateField(source, "_nextEquip", null) as GameObject;
            bool _isUp = (bool)ClassPrivateTool.GetPrivateField(source, "_isUp", null);
            bool _isLock = (bool)ClassPrivateTool.GetPrivateField(source, "_isLock", null);
            bool _isSave = (bool)ClassPrivateTool.GetPrivateField(source, "_isSave", null);
            GameObject _saveButton = ClassPrivateTool.GetPrivateField(source, "_saveButton", null) as GameObject;
            UIGrid _grid = ClassPrivateTool.GetPrivateField(source, "_grid", null) as UIGrid;
            EquipAttrGroup _attrGroup = ClassPrivateTool.GetPrivateField(source, "_attrGroup", null) as EquipAttrGroup;
            UILabel _nameLabel = ClassPrivateTool.GetPrivateField(source, "_nameLabel", null) as UILabel;
            UILabel _upLabel = ClassPrivateTool.GetPrivateField(source, "_upLabel", null) as UILabel;
            GameObject _lockButton = ClassPrivateTool.GetPrivateField(source, "_lockButton", null) as GameObject;
            UILabel _nextNameLabel = ClassPrivateTool.GetPrivateField(source, "_nextNameLabel", null) as UILabel;
            EquipAttrGroup _nextAttrGroup = ClassPrivateTool.GetPrivateField(source, "_nextAttrGroup", null) as EquipAttrGroup;


            // With no hero or no magic, the panel hides itself instead of drawing.
            if (_heroInfo == null)
            {
                UIManager.HideModule("HeroMagicUpPanel", true);
                return;
            }
            // The magic is re-read from the hero on each refresh and written back, so the panel
            // follows the hero's current magic.
            _magicInfo = _heroInfo.magicInfo;
            ClassPrivateTool.SetPrivateField(source, "_magicInfo", _magicInfo, null);
            if (_magicInfo == null)
            {
                UIManager.HideModule("HeroMagicUpPanel", true);
                return;
            }
            // Icon components come from the shared icon cache and are stored back into the fields,
            // so later refreshes pass them in again.
            icon = GameObjectPoolManager.iconCache.AddOrGetComponent(source.transform.Find("Equip/Icon").gameObject, icon);
            ClassPrivateTool.SetPrivateField(source, "_icon", icon, null);
            nextIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(_nextEquip.transform.Find("Icon").gameObject, nextIcon);
            ClassPrivateTool.SetPrivateField(source, "_nextIcon", nextIcon, null);

            icon.Init(_magicInfo);
            _attrGroup.ShowAttrEquipInfo(_magicInfo.definition, _heroInfo, _magicInfo.magicAttrId);
            _nameLabel.text = _magicInfo.definition.name;
            if (_isUp)
            {
                // In upgrade mode, a magic with no grow target closes the panel.
                if (_magicInfo.definition.artifactGrowId == 0) // 不能升级
                {
                    UIManager.HideModule("HeroMagicUpPanel", true);
                    return;
                }
                _upLabel.text = LangDefined.GetText("升级");
                _lockButton.SetActive(true);
                ClassPrivateTool.CallPrivateMethod(source, "ShowCost");
                // The next-level preview shows only when _isLock is true; otherwise it stays
                // hidden.
                if (!_isLock)
                {
                    _nextEquip.SetActive(false);
                }
                else
                {
                    _nextEquip.SetActive(true);
                    nextIcon.Init((byte)Enums.PropertyType.Magic, _magicInfo.definition.artifactGrowId);
                    EquipDefinition def = EquipDefined.GetInstance().GetEquipDefinition(_magicInfo.definition.artifactGrowId);
                    if (def != null)
                    {
                        EquipMagicDefinition magicDef = EquipDefined.GetInstance().GetMagicDef(_magicInfo.magicAttrId);
                        // magicId stays 0 when the current magic attribute has no definition, and
                        // the preview is drawn without a hero.
                        uint magicId = 0;
                        if (magicDef != null)
                        {
                            magicId = magicDef.nextId;
                        }
                        _nextNameLabel.text = def.name;
                        _nextAttrGroup.ShowAttrEquipInfo(def, null, magicId);
                    }
                }
            }
            else
            {
                // Convert mode hides the preview and the lock button, and passes the reset cost id
                // and amount to the original ShowResources.
                _upLabel.text = LangDefined.GetText("转换");
                _nextEquip.SetActive(false);
                _lockButton.SetActive(false);
                ClassPrivateTool.CallPrivateMethod(source, "ShowResources", new object[] { _magicInfo.definition.magicResetCostId, _magicInfo.definition.magicResetCostNum });
            }

            // The save button follows _isSave, and the grid is repositioned after the children
            // have been toggled.
            _saveButton.SetActive(_isSave);
            _grid.Reposition();
        }


    }

}
