/*
 * Changes how equipment attributes are colored and adds artifact inscription values and skills to
 * an EquipAttrGroup. ShowEquipInfo swaps in its own colors, hides any skill panel, runs the
 * original, and then recolors the values of base-colored rows. After the original ShowOnesAttr
 * runs, each label is tagged with its attribute type as its name and gets its numeric value on its
 * UIEventListener parameter. SetArtifactInscriptionAttr uses those tags to find matching rows and
 * append combined values, or fills new camp rows for attributes with no row. It then reserves
 * space and places an EquipAttrSkillShow panel under an inscription skill heading. A row must have
 * passed through ShowOnesAttr for its value to merge.
 */
namespace Dalnoro.Hotfix
{
    using App.Fight;
    using App.UI;
    using Defined;
    using Enums;
    using hot;
    using Module;
    using Qingame.Utils;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using wxb;

    /// <summary>
    /// 铭刻增加加成和技能展示
    /// </summary>
    [AutoInitAndRelease, ReplaceType(typeof(App.Property.EquipUtil))]
    class HotEquipUtil
    {
        static wxb.Hotfix __Hotfix_ShowEquipInfo;
        static wxb.Hotfix __Hotfix_ShowOnesAttr;

        /// <summary>
        /// These colors replace the caller's colors in ShowEquipInfo. _activationColor is used only
        /// to recolor value labels after the original has run.
        /// </summary>
        static Color _baseColor = new Color(0.384f, 0.235f, 0.1f);
        static Color _activationColor = new Color(0.56f, 0.27f, 0f);
        static Color _notColor = new Color(0.56f, 0.56f, 0.56f);
        static Color _desColor = new Color(0.88f, 0.3f, 0.07f);

        [ReplaceFunction]
        static void ShowEquipInfo(EquipAttrGroup attrGroup, EquipDefinition equipDef, App.Property.HeroInfo heroInfo, uint attrId, Color baseColor, Color activationColor, Color notColor, Color desColor)
        {
            // The two branches differ only in notColor: _notColor when a hero is given, _baseColor
            // when none is. activationColor is set to _baseColor in both branches.
            if (heroInfo != null)
            {
                baseColor = _baseColor;
                activationColor = _baseColor;
                notColor = _notColor;
                desColor = _desColor;
            }
            else
            {
                baseColor = _baseColor;
                activationColor = _baseColor;
                notColor = _baseColor;
                desColor = _desColor;
            }
            // Hides an inscription skill panel left by an earlier display.
            // SetArtifactInscriptionAttr shows it again when there are skills to list.
            Transform t = attrGroup.transform.Find("SVGroup/EquipAttrSkill");
            if (t != null)
                t.gameObject.SetActive(false);
            // The original receives the overridden colors, not the ones the caller passed.
            __Hotfix_ShowEquipInfo.Invoke(null, attrGroup, equipDef, heroInfo, attrId, baseColor, activationColor, notColor, desColor);
            // Each of the four lists gets the same pass. A row whose name label ended up exactly
            // baseColor has its value label set to _activationColor, and every other row keeps the
            // color the original gave it.
            if (attrGroup.baseList != null)
            {
                for (int i = 0; i < attrGroup.baseList.Count; i++)
                {
                    EquipAttrLabel attrLabel = attrGroup.baseList[i];
                    if (attrLabel.label.color == baseColor)
                    {
                        attrLabel.valueLabel.color = _activationColor;
                    }
                }
            }
            if (attrGroup.proList != null)
            {
                for (int i = 0; i < attrGroup.proList.Count; i++)
                {
                    EquipAttrLabel attrLabel = attrGroup.proList[i];
                    if (attrLabel.label.color == baseColor)
                    {
                        attrLabel.valueLabel.color = _activationColor;
                    }
                }
            }
            if (attrGroup.campList != null)
            {
                for (int i = 0; i < attrGroup.campList.Count; i++)
                {
                    EquipAttrLabel attrLabel = attrGroup.campList[i];
                    if (attrLabel.label.color == baseColor)
                    {
                        attrLabel.valueLabel.color = _activationColor;
                    }
                }
            }
            if (attrGroup.suitList != null)
            {
                for (int i = 0; i < attrGroup.suitList.Count; i++)
                {
                    EquipAttrLabel attrLabel = attrGroup.suitList[i];
                    if (attrLabel.label.color == baseColor)
                    {
                        attrLabel.valueLabel.color = _activationColor;
                    }
                }
            }
        }

        [ReplaceFunction]
        static void ShowOnesAttr(string type, float value, EquipAttrLabel label, Color color)
        {
            // The type and value stored here after the original runs are what
            // SetArtifactInscriptionAttr matches on, through label.name, and reads back, through
            // the listener parameter.
            __Hotfix_ShowOnesAttr.Invoke(null, type, value, label, color);
            label.name = type;
            UIEventListener.Get(label.gameObject).parameter = value;
        }

        /// <summary>
        /// 设置神器铭刻属性
        /// </summary>
        /// <param name="attrGroup"></param>
        /// <param name="equipInfo">装备信息</param>
        /// <param name="heroCamp">英雄阵营，0表示不限阵营</param>
        public static bool SetArtifactInscriptionAttr(EquipAttrGroup attrGroup, App.Property.EquipInfo equipInfo, byte heroCamp)
        {
            // Becomes true once the equipment has inscription info with at least one activation
            // and its definition part is 6, even when no row is then drawn.
            bool showInscription = false;
            List<uint> skillList = new List<uint>();
            Transform labelTran = null;

            if (equipInfo != null)
            {
                App.Property.EquipInscriptionInfo inscriptionInfo = HotEquipInfoUtil.GetEquipInscriptionInfo(equipInfo);
                // Inscription rows are handled only for part 6. Otherwise skillList stays empty
                // and labelTran stays null, so the skill panel is hidden below.
                if (inscriptionInfo != null && inscriptionInfo.activationList.Count > 0 && equipInfo.definition.part == 6)
                {
                    showInscription = true;
                    EquipArtifactDefinition artifactDef = EquipDefined.GetInstance().GetArtifactDef(equipInfo.equipId);
                    Dictionary<AttributeDefinition, double> attrDict = inscriptionInfo.GetAllAttr();
                    if (attrGroup.suitList != null && attrDict.Count > 0 && artifactDef != null)
                    {
                        // A heroCamp of 0 counts as matching any camp. Matching and non-matching
                        // camps differ only in the color tags used in the text.
                        bool isArtifactInCamp = heroCamp == 0 || heroCamp == artifactDef.campId;
                        List<ArtifactEnhanceDefinition> defList;
                        if (attrGroup.campList != null && attrGroup.baseList != null)
                        {
                            // cnt counts the camp rows already shown. New rows for unmatched
                            // attributes are taken from index cnt onward.
                            int cnt = attrGroup.campList.FindAll(p => p.gameObject.activeSelf).Count;
                            foreach (KeyValuePair<AttributeDefinition, double> kv in attrDict)
                            {
                                // Looks for an active camp row first and then an active base row
                                // whose name equals the attribute type set by ShowOnesAttr.
                                EquipAttrLabel label = attrGroup.campList.Find(p => p.gameObject.activeSelf && p.name == kv.Key.type);
                                if (label == null)
                                {
                                    label = attrGroup.baseList.Find(p => p.gameObject.activeSelf && p.name == kv.Key.type);
                                }

                                if (label != null)
                                {
                                    float baseNum = 0;
                                    object itemValue = UIEventListener.Get(label.gameObject).parameter;
                                    // A missing parameter, or one that is not a float, leaves the
                                    // base at 0.
                                    if (itemValue != null && itemValue is float)
                                    {
                                        baseNum = (float)itemValue;
                                    }

                                    double inscriptionValue = kv.Value;
                                    // Attributes without a baseType add directly, for example 100
                                    // plus 20 gives 120. Others combine multiplicatively: 0.1 and
                                    // 0.2 give (1.2 times 1.1) minus 1, which is 0.32.
                                    if (string.IsNullOrEmpty(kv.Key.baseType))
                                    {
                                        inscriptionValue = kv.Value + baseNum;
                                    }
                                    else
                                    {
                                        inscriptionValue = (kv.Value + 1) * (baseNum + 1) - 1;
                                    }
                                    if (isArtifactInCamp)
                                    {
                                        // The combined value is appended in parentheses after the
                                        // existing value text, not in place of it.
                                        label.valueLabel.text += string.Format("[C][8F4500]({0})[-][/C]",
                                            AttributeDefined.GetInstance().GetShowValue(kv.Key, inscriptionValue));
                                    }
                                    else
                                    {
                                        label.valueLabel.text += string.Format("[C][8F8F8F]({0})[-][/C]",
                                            AttributeDefined.GetInstance().GetShowValue(kv.Key, inscriptionValue));
                                    }
                                }
                                else
                                {
                                    // When every camp row is already in use, AddLabel is called on
                                    // campGroup and campList before campList[cnt] is read.
                                    if (cnt == attrGroup.campList.Count)
                                    {
                                        attrGroup.AddLabel(attrGroup.campGroup, attrGroup.campList);
                                    }
                                    label = attrGroup.campList[cnt];
                                    cnt++;
                                    label.gameObject.SetActive(true);
                                    label.name = kv.Key.type;
                                    // The new row shows +0 with the inscription value alone in
                                    // parentheses, because it has no base value.
                                    attrGroup.campNum++;
                                    if (isArtifactInCamp)
                                    {
                                        label.label.text = string.Format("[C][623C1A]{0}[-][/C]", kv.Key.typeName);
                                        if (kv.Key.isPercentage)
                                        {
                                            label.valueLabel.text = string.Format("[C][8F4500]+0%({0})[-][/C]", AttributeDefined.GetInstance().GetShowValue(kv.Key, kv.Value));
                                        }
                                        else
                                        {
                                            label.valueLabel.text = string.Format("[C][8F4500]+0({0})[-][/C]", AttributeDefined.GetInstance().GetShowValue(kv.Key, kv.Value));
                                        }
                                    }
                                    else
                                    {
                                        label.label.text = string.Format("[C][8F8F8F]{0}[-][/C]", kv.Key.typeName);
                                        if (kv.Key.isPercentage)
                                        {
                                            label.valueLabel.text = string.Format("[C][8F8F8F]+0%({0})[-][/C]", AttributeDefined.GetInstance().GetShowValue(kv.Key, kv.Value));
                                        }
                                        else
                                        {
                                            label.valueLabel.text = string.Format("[C][8F8F8F]+0({0})[-][/C]", AttributeDefined.GetInstance().GetShowValue(kv.Key, kv.Value));
                                        }
                                    }
                                }
                            }
                            attrGroup.SetLabelBg(attrGroup.campList); //设置间隔背景
                        }
                        // Only definitions with a nonzero skill add to skillList.
                        defList = inscriptionInfo.defList;
                        for (int i = 0; i < defList.Count; i++)
                        {
                            if (defList[i].skill != 0)
                            {
                                skillList.Add(defList[i].skill);
                            }
                        }
                        if (skillList.Count > 0)
                        {
                            // The suit label becomes the inscription skill heading only when no
                            // suit rows were counted yet. Only then is labelTran set, and only
                            // then is the skill panel shown.
                            if (attrGroup.suitNum == 0)
                            {
                                attrGroup.suitLabel.gameObject.SetActive(true);
                                attrGroup.suitLabel.label.text = LangDefined.GetText("铭刻技能");
                                attrGroup.suitLabel.valueLabel.text = string.Empty;
                                labelTran = attrGroup.suitLabel.transform;
                            }
                            attrGroup.suitNum++;
                            // 为铭刻技能展示预留额外的行高
                            if (skillList.Count > 0 && labelTran != null)
                            {
                                // Three extra rows are counted for the skill panel, so a suitNum
                                // of 0 becomes 4.
                                attrGroup.suitNum += 3;
                            }
                        }
                    }
                }
            }
            // The grid is refreshed on every call, including when no inscription was applied.
            attrGroup.RefreshUIGrid();

            // 铭刻技能show
            Transform trans = attrGroup.transform.Find("SVGroup/EquipAttrSkill");
            if (labelTran != null && skillList.Count > 0)
            {
                if (trans == null)
                {
                    // The skill panel is created from a prefab only on first use and is reused
                    // after that under SVGroup by its name.
                    GameObject prefab = App.Loader.AssetManager.GetMixesPrefab("EquipAttrSkill");
                    if (prefab != null)
                    {
                        trans = prefab.PrefabInstantiate().transform;
                        trans.name = "EquipAttrSkill";
                        attrGroup.transform.Find("SVGroup").gameObject.SetParentAndLayer(trans.gameObject);
                    }
                }
                if (trans != null)
                {
                    trans.gameObject.SetActive(true);
                    // The panel is placed at the heading's world position and then moved 35 local
                    // units down, so it sits below the heading.
                    trans.position = labelTran.transform.position;
                    Vector3 pos = trans.localPosition;
                    pos.y -= 35;
                    trans.localPosition = pos;
                    HotfixItem panel = trans.GetOrAddHComponent<HotfixItem>();
                    // The hotfix panel is initialized only once per HotfixItem, and Init is then
                    // called with the current skill list on each display.
                    if (panel.panel == null)
                    {
                        panel.InitWithHotfixName(typeof(EquipAttrSkillShow).Name);
                    }
                    EquipAttrSkillShow show = panel.panel as EquipAttrSkillShow;
                    if (show != null)
                    {
                        show.Init(skillList);
                    }
                }
            }
            else
            {
                if (trans != null)
                {
                    trans.gameObject.SetActive(false);
                }
            }
            return showInscription;
        }

        static void HotfixShowOnesAttr(AttributeDefinition attrDef, double value, EquipAttrLabel label, Color color)
        {
            // Activates the row and colors both labels. The text is set only when an attribute
            // definition is given.
            label.gameObject.SetActive(true);
            HotfixSetLabelColor(label.label, color);
            if (attrDef != null)
            {
                label.label.text = attrDef.typeName;
                label.valueLabel.text = "+" + AttributeDefined.GetInstance().GetShowValue(attrDef, value);
            }
            HotfixSetLabelColor(label.valueLabel, color);
        }

        static void HotfixSetLabelColor(UILabel label, Color color)
        {
            // A color with zero alpha leaves the label's current color. The label's parent is
            // activated either way.
            if (color.a != 0)
            {
                label.color = color;
            }
            label.transform.parent.gameObject.SetActive(true);
        }
    }
}
