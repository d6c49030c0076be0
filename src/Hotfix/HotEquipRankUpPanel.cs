/*
 * Replaces members of the panel type that upgrades an artifact by consuming selected materials,
 * reading the panel's private fields by name through ClassPrivateTool. OnUpClick sums the
 * experience of the entries in _costList and compares it with the definition's artifactGrowExp. It
 * then sends the upgrade request either at once or from the confirm callback of an alert shown
 * when rare or inscribed materials are selected. Reset empties _costList and the cost icons,
 * rewrites the experience and attribute labels (using GetEquipAttrList for the current and next
 * definitions) and clears the panel type's static _isClick flag. AddInscriptionArtifact splits an
 * equipment stack by inscription group, and HotfixOnQualitySort is a comparison that orders cost
 * entries.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Module.EquipRankUpPanel))]
    class HotEquipRankUpPanel
    {
        /// <summary>
        /// Each field is named __Hotfix_ plus a panel method name, which is the convention the
        /// framework uses to hold a replaced method's original body, as the RefreshUI replacement
        /// in HotFightSettingAuraItem invokes its own.
        /// </summary>
        static wxb.Hotfix __Hotfix_OnUpClick;
        static wxb.Hotfix __Hotfix_RehreshExpGet;
        static wxb.Hotfix __Hotfix_Reset;

        [ReplaceFunction]
        static void OnUpClick(Dalnoro.Module.EquipRankUpPanel source, GameObject go)
        {
            // Reset clears this same list, so a click after Reset sums nothing and stops at the
            // experience check.
            List<Dalnoro.Module.EquipRankUpInfo> _costList = ClassPrivateTool.GetPrivateField(source, "_costList") as List<Dalnoro.Module.EquipRankUpInfo>;
            long ExpAll = 0;
            bool isRareItem = false;
            bool isInscriptionItem = false;
            //计算当前选中的材料的总经验，以及材料中是否存在品质大等于五的材料，以及是否有开启铭石镌刻的装备
            for (int i = 0; i < _costList.Count; ++i)
            {
                Dalnoro.Module.EquipRankUpInfo info = _costList[i];
                // Each entry adds exp times useCount, so an entry with exp 500 and useCount 3 adds
                // 1500.
                ExpAll += (long)(info.exp * info.useCount);
                // Once one rare entry is found, quality is no longer looked up. An entry with
                // neither itemInfo nor equipInfo keeps quality 0 and is never rare.
                if (!isRareItem)
                {
                    int quality = 0;
                    if (info.itemInfo != null)
                    {
                        quality = info.itemInfo.definition.quality;
                    }
                    else if (info.equipInfo != null)
                    {
                        quality = info.equipInfo.definition.quality;
                    }
                    isRareItem = quality >= 5;
                }
                // Only equipment entries can carry inscription info, so plain items never set this
                // flag.
                if (!isInscriptionItem && info.equipInfo != null && HotEquipInfoUtil.GetEquipInscriptionInfo(info.equipInfo) != null)
                {
                    isInscriptionItem = true;
                }
            }

            Dalnoro.Defined.EquipDefinition _equipDef = ClassPrivateTool.GetPrivateField(source, "_equipDef") as Dalnoro.Defined.EquipDefinition;
            //计算是否可进阶
            if (ExpAll < _equipDef.artifactGrowExp)
            {
                App.UI.UIManager.ShowFloatTips(Dalnoro.Defined.LangDefined.GetText("经验不足,无法升级"), 1.0f);
                return;
            }

            // The request sends the hero, the current definition id, the whole cost list and
            // artifactGrowId as the target definition. _heroInfo is read when the action runs, so
            // a confirm later sees the panel's hero at that moment.
            var btnOkClick = new Action<object>(o =>
            {
                Dalnoro.App.Property.EquipManager.ReqEquipUp(ClassPrivateTool.GetPrivateField(source, "_heroInfo") as Dalnoro.App.Property.HeroInfo, _equipDef.id, _costList, _equipDef.artifactGrowId);
            });

            //当前选择的材料是否有稀有材料
            if (isInscriptionItem || isRareItem)
            {
                // One of three alerts is chosen: both flags, inscription only, or rarity only.
                // Each passes btnOkClick as its confirm callback, and the return keeps the request
                // from also being sent directly.
                if (isInscriptionItem && isRareItem)
                {
                    App.UI.UIManager.ShowAlert("DefaultConfirmAlertPanel", Defined.LangDefined.GetText("选中的材料中包含稀有且已开启铭石镌刻的神器,是否继续升级?"), btnOkClick);
                    return;
                }
                else if (isInscriptionItem)
                {
                    App.UI.UIManager.ShowAlert("DefaultConfirmAlertPanel", Defined.LangDefined.GetText("选中的材料中包含开启铭石镌刻的神器,是否继续升级?"), btnOkClick);
                    return;
                }
                else
                {
                    App.UI.UIManager.ShowAlert("DefaultConfirmAlertPanel", Defined.LangDefined.GetText("选中的材料中包含稀有的副武器，是否继续升级？"), btnOkClick);
                    return;
                }
            }
            // With no rare or inscribed material, the request goes out without a prompt. go fills
            // the unused object argument.
            btnOkClick(go);
        }

        /// <summary>
        /// Given a stack of N equal equipment and G inscription groups, the first min(N, G) copies
        /// get count 1 and one group's inscription each and go to exList. If N exceeds G, one copy
        /// with count N minus G goes to equipList. For N 5 and G 3, that makes three single copies
        /// plus one copy of count 2, while N 2 and G 3 gives two single copies and no remainder.
        /// </summary>
        static void AddInscriptionArtifact(List<Dalnoro.Module.EquipRankUpInfo> equipList, List<Dalnoro.Module.EquipRankUpInfo> exList, Dalnoro.App.Property.EquipInfo equipInfo, Dalnoro.App.Property.EquipInscriptionGroupInfo groupInfo)
        {
            long count = 0;
            //判断当前的铭石镌刻组能由几个
            foreach (var item in groupInfo.dict)
            {
                // A stack with count 0 adds nothing to either list.
                if (count >= equipInfo.count)
                {
                    break;
                }

                Dalnoro.App.Property.EquipInfo copyInfo = Dalnoro.App.Property.EquipInfo.CopyValueOnly(equipInfo);
                copyInfo.count = 1;
                HotEquipInfoUtil.SetEquipInscriptionInfo(copyInfo, item.Value);
                exList.Add(new Dalnoro.Module.EquipRankUpInfo(copyInfo));
                ++count;
            }

            //剩下的铭石镌刻组是不能进阶的
            if (equipInfo.count > groupInfo.dict.Count)
            {
                Dalnoro.App.Property.EquipInfo copyInfo = Dalnoro.App.Property.EquipInfo.CopyValueOnly(equipInfo);
                copyInfo.count = equipInfo.count - groupInfo.dict.Count;
                equipList.Add(new Dalnoro.Module.EquipRankUpInfo(copyInfo));
            }
        }

        [ReplaceFunction]
        static void Reset(Dalnoro.Module.EquipRankUpPanel source)
        {
            List<Dalnoro.Module.EquipRankUpCostItem> _iconList = ClassPrivateTool.GetPrivateField(source, "_iconList") as List<Dalnoro.Module.EquipRankUpCostItem>;
            UILabel _expLabel = ClassPrivateTool.GetPrivateField(source, "_expLabel") as UILabel;
            UISlider _expBar = ClassPrivateTool.GetPrivateField(source, "_expBar") as UISlider;
            List<Dalnoro.Module.EquipRankUpInfo> _costList = ClassPrivateTool.GetPrivateField(source, "_costList") as List<Dalnoro.Module.EquipRankUpInfo>;
            Dalnoro.Defined.EquipDefinition _equipDef = ClassPrivateTool.GetPrivateField(source, "_equipDef") as Dalnoro.Defined.EquipDefinition;

            Transform t = source.transform;
            for (int i = 0; i < _iconList.Count; ++i)
            {
                _iconList[i].Clear();
            }
            // With the cost list emptied, the label reads 0 over the required experience and the
            // bar starts at zero.
            _expLabel.text = "0/" + _equipDef.artifactGrowExp.ToString();
            _expBar.value = 0;
            _costList.Clear();


            // Each child lookup is null-checked, so a prefab without that node is skipped rather
            // than failing.
            Transform trans = source.transform.Find("EquipUp/Grid");
            if (trans != null)
            {
                trans.gameObject.SetActive(false);
            }

            trans = t.Find("EquipBag/NeedLabel");
            UILabel label = null;
            if (trans != null)
            {
                label = trans.GetComponent<UILabel>();
                label.text = "";
                if (label != null && _equipDef != null)
                {
                    // Nothing is selected after a reset, so the remaining experience shown is the
                    // full artifactGrowExp.
                    label.text = Defined.LangDefined.GetText("剩余所需经验:" + _equipDef.artifactGrowExp.ToString());
                }
            }

            trans = t.Find("EquipUp/Icon/Label");
            if (trans != null)
            {
                label = trans.GetComponent<UILabel>();
                label.text = "";
                if (label != null && _equipDef != null)
                {
                    label.text = GetEquipAttrList(_equipDef);
                }
            }

            trans = t.Find("EquipUp/NextIcon/Label");
            if (trans != null)
            {
                label = trans.GetComponent<UILabel>();
                if (label != null && _equipDef != null)
                {
                    label.text = "";
                    // The next level's text comes from the artifactGrowId definition. If that id
                    // has no definition, the label stays empty.
                    Dalnoro.Defined.EquipDefinition nextEquipDef = Dalnoro.Defined.EquipDefined.GetInstance().GetEquipDefinition(_equipDef.artifactGrowId);
                    if (nextEquipDef != null)
                    {
                        label.text = GetEquipAttrList(nextEquipDef);
                    }
                }
            }
            
            // _isClick is static on the panel type, so clearing it affects every instance.
            ClassPrivateTool.SetStaticNoPublicField(typeof(Dalnoro.Module.EquipRankUpPanel), "_isClick", false);
        }

        /// <summary>
        /// Builds on EquipUtil's attribute text. Only for type 3 with an artifact definition whose
        /// campId is nonzero does it append a camp header in NGUI color tags and one line per camp
        /// attribute.
        /// </summary>
        static string GetEquipAttrList(Dalnoro.Defined.EquipDefinition equipDef)
        {
            StringBuilder buff = new StringBuilder(Dalnoro.App.Property.EquipUtil.GetEquipAttrList(equipDef));
            if (equipDef != null && equipDef.type == 3)
            {
                Dalnoro.Defined.EquipArtifactDefinition artifactDef = Dalnoro.Defined.EquipDefined.GetInstance().GetArtifactDef(equipDef.id);
                if (artifactDef != null && artifactDef.campId != 0)
                {
                    buff.AppendLine("[FFE763]" + Dalnoro.Defined.LangDefined.GetText("专属阵营") + ": " + Dalnoro.Enums.UnitCamp.GetName(artifactDef.campId) + "[-]");
                    // Pairs run to the shorter array, with null counted as length 0. For example,
                    // three campType entries and two campBase entries print two lines.
                    int length = Math.Min(artifactDef.campType == null ? 0 : artifactDef.campType.Length, artifactDef.campBase == null ? 0 : artifactDef.campBase.Length);
                    for (int i = 0; i < length; ++i)
                    {
                        Dalnoro.Defined.AttributeDefinition attrDef = Dalnoro.Defined.AttributeDefined.GetInstance().GetAttributeDefinition(artifactDef.campType[i]);
                        if (attrDef != null)
                        {
                            // The "P" format multiplies by 100 and adds a percent sign.
                            // Non-percentage values print as plain numbers.
                            string value = attrDef.isPercentage ? artifactDef.campBase[i].ToString("P") : artifactDef.campBase[i].ToString();
                            buff.AppendLine(attrDef.typeName + "   +" + value);
                        }
                    }
                }
            }
            return buff.ToString();
        }

        /// <summary>
        /// Entries without equipInfo sort before equipment. Within the same kind, the order is
        /// ascending by quality, then rank, then definition id, and 0 is returned only when all
        /// three match. For example, equipment of quality 4 comes before quality 5.
        /// </summary>
        static int HotfixOnQualitySort(Dalnoro.Module.EquipRankUpInfo x, Dalnoro.Module.EquipRankUpInfo y)
        {
            if (x.equipInfo == null && y.equipInfo != null)
            {
                return -1;
            }
            else if (x.equipInfo != null && y.equipInfo == null)
            {
                return 1;
            }
            else
            {
                int quality1 = x.equipInfo != null ? x.equipInfo.definition.quality : x.itemInfo.definition.quality;
                int quality2 = y.equipInfo != null ? y.equipInfo.definition.quality : y.itemInfo.definition.quality;
                if (quality1 > quality2)
                {
                    return 1;
                }
                else if (quality1 < quality2)
                {
                    return -1;
                }
                else
                {
                    int rank1 = x.equipInfo != null ? x.equipInfo.definition.rank : x.itemInfo.definition.rank;
                    int rank2 = y.equipInfo != null ? y.equipInfo.definition.rank : y.itemInfo.definition.rank;
                    if (rank1 > rank2)
                    {
                        return 1;
                    }
                    else if (rank1 < rank2)
                    {
                        return -1;
                    }
                    else
                    {
                        uint id1 = x.equipInfo != null ? x.equipInfo.definition.id : x.itemInfo.definition.id;
                        uint id2 = y.equipInfo != null ? y.equipInfo.definition.id : y.itemInfo.definition.id;
                        if (id1 > id2)
                        {
                            return 1;
                        }
                        else if (id1 < id2)
                        {
                            return -1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                }
            }
        }
    }
}
