/*
 * Extends the refresh of an equipment switch info group. The original refresh runs first, and then
 * private fields of the source and its parent EquipSwitchPanel are read through ClassPrivateTool.
 * Once the hero reaches the gem open level, the bonus from socketed gems, scaled by the
 * equipment's gem discount, is appended to the first base attribute label. If the object's
 * HotfixItem holds UIObjectData whose inscription attributes get applied, the widgets are
 * re-anchored and the icon is re-initialised from that data.
 */
namespace Dalnoro.Hotfix
{
    using Dalnoro.App.Property;
    using Dalnoro.App.UI;
    using Dalnoro.Module;
    using Dalnoro.Defined;
    using System.Collections.Generic;
    using UnityEngine;
    using hot;
    using wxb;

    [ReplaceType(typeof(EquipSwitchInfoGroup))]
    [AutoInitAndRelease]
    class HotEquipSwitchInfoGroup
    {
        /// <summary>
        /// Handle to the replaced RefreshUI, invoked first so that the label text built there
        /// exists before the bonus is appended to it.
        /// </summary>
        private static wxb.Hotfix __Hotfix_RefreshUI;

        [ReplaceFunction]
        public static void RefreshUI(EquipSwitchInfoGroup source)
        {
            __Hotfix_RefreshUI.Invoke(source);
            var _equipAttrGroup = ClassPrivateTool.GetPrivateField(source, "_equipAttrGroup") as EquipAttrGroup;
            EquipSwitchPanel panel = source.GetComponentInParent<EquipSwitchPanel>();
            HeroInfo owner = ClassPrivateTool.GetPrivateField(source, "_heroInfo") as HeroInfo;
            // Gem bonuses need a parent EquipSwitchPanel and a hero level of at least
            // gemOpenLevel.
            if (panel != null && owner.level >= HotProjectDefined.gemOpenLevel)
            {
                EquipInfo extraInfo = ClassPrivateTool.GetPrivateField(panel, "_otherEquipInfo") as EquipInfo;
                EquipDefinition _equipDef = ClassPrivateTool.GetPrivateField(source, "_equipDef") as EquipDefinition;
                // Applies only when the panel has no second equipment to compare against and the
                // definition has a positive discount.
                if (_equipDef.gemStoneDiscount > 0 && extraInfo == null)
                {
                    double sumValue = 0;
                    // Gem data lives in the hero's emptyHotObject under the key "Gem" as a list of
                    // per-part socket info.
                    if (null != owner.emptyHotObject && owner.emptyHotObject.TryGetValue("Gem", out var value))
                    {
                        var gemPartInfo = ((value as List<EquipGemstonePartInfo>).Find(p => p.part == _equipDef.part));
                        if (gemPartInfo != null)
                        {
                            for (int i = 0; i < gemPartInfo.list.Count; ++i)
                            {
                                var gemstoneDefinition = gemPartInfo.list[i].qualityDef;
                                // attrList is indexed by part minus one, so for part 3 the code
                                // reads index 2 and needs at least 3 entries.
                                if (gemstoneDefinition != null && _equipDef.part <= gemstoneDefinition.attrList.Count)
                                {
                                    sumValue += gemstoneDefinition.attrList[_equipDef.part - 1];
                                }
                            }
                        }
                    }
                    // Example: gem values totalling 40 with a discount of 0.5 give a bonus of 20.
                    sumValue *= _equipDef.gemStoneDiscount;
                    if (_equipAttrGroup.baseList != null && _equipAttrGroup.baseList.Count > 0 && sumValue > 0)
                    {
                        var label = _equipAttrGroup.baseList[0];
                        if (_equipDef.typeList != null && _equipDef.typeList.Length != 0)
                        {
                            var exAttrInfo = _equipDef.typeList[0];
                            var exAttrDef = AttributeDefined.GetInstance().GetAttributeDefinition(exAttrInfo);
                            if (null != exAttrDef)
                            {
                                //附加属性
                                label.valueLabel.text = string.Format("{0}(+{1})", label.valueLabel.text, AttributeDefined.GetInstance().GetShowValue(exAttrDef, sumValue));
                            }
                        }
                    }
                }
            }
            var hot = source.gameObject.GetOrAddHComponent<HotfixItem>();
            // The re-layout runs only when SetArtifactInscriptionAttr reports a change for the
            // item and count held in data1 and num1.
            if (hot.panel is UIObjectData)
            {
                var el = hot.panel as UIObjectData;
                if (HotEquipUtil.SetArtifactInscriptionAttr(_equipAttrGroup, el.data1 as EquipInfo, el.num1))
                {
                    //重新布局，由于控件间存在遮挡 需要重新布局
                    var _wightList = ClassPrivateTool.GetPrivateField(source, "_wightList") as List<UIWidget>;
                    // ResetAnchors is followed by UpdateAnchors on each widget so that they are
                    // placed again around the added attribute rows.
                    for (int i = 0; i < _wightList.Count; ++i)
                    {
                        _wightList[i].ResetAnchors();
                        _wightList[i].UpdateAnchors();
                    }
                    var _icon = ClassPrivateTool.GetPrivateField(source, "_icon") as CommonIcon;
                    _icon.Init(el.data1 as EquipInfo);
                }
            }
        }
    }
}
