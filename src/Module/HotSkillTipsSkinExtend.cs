/*
 * Fills a skill tooltip from a skill id, a SkillDefinition, or an object array that adds a rank, a
 * show-all flag, a unit id and a gem skill id. Init resolves the skill definition and sets the
 * icon, the name with its level, and the tag icons. It writes the description either as unlocked
 * or as locked with its rank requirement. It then fills the level label with upgrade lines for a
 * hero unit or with gem enhancement text. Last, it resizes the background to fit both labels,
 * capped at its authored height, re-anchors the widgets and repositions the tooltip. Awake must
 * run before Init, because it caches the child widgets, the baseline heights and the tag icon
 * loaders.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Qingame;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Qingame.Utils;

namespace Dalnoro.Module
{
    public class HotSkillTipsSkinExtend : IGameHotFixItemInterface
    {
        private UIWidget _bg;
        private UILabel _nameLabel;
        private UILabel _desLabel;
        
        /// <summary>
        /// Background height read once in Awake; Init never lets the background grow past this
        /// value.
        /// </summary>
        private int _maxHight;
        private UIScrollView _sv;
        private UILabel     _lvLabel;
        /// <summary>
        /// Part of the background height not taken by the two labels, minus 10 more pixels, so Init
        /// can rebuild the height as label heights plus this. Example: bg 300, lv 40, des 60 gives
        /// 190.
        /// </summary>
        private int _bgHight;
        private SkillDefinition _skillDef;
        /// <summary>
        /// All UIWidgets under Bg, including Bg's own widget because GetComponentsInChildren
        /// searches the root too; each one is re-anchored at the end of every Init.
        /// </summary>
        private List<UIWidget> uIWidgets;
        private IconLoad _icon;
        /// <summary>
        /// Hex colours placed in NGUI [rrggbb]...[-] tags: actColor for unlocked text, noActColor
        /// for locked or upcoming text, lockColor for the unlock requirement.
        /// </summary>
        private string actColor = "763a04";
        private string noActColor = "7e7e7e";
        private string lockColor = "d52b2b";
        private UIWidget _line;
        /// <summary>
        /// Zero means no unit, 99999 switches Init to gem skill mode, and any other value is a hero
        /// unit id whose rank-up table is listed.
        /// </summary>
        private int _unitId;
        /// <summary>
        /// One loader per child of NameLabel/Types, kept in child order so RefreshTag can match
        /// slot i to tag i.
        /// </summary>
        private List<IconLoad> _typeIconList = new List<IconLoad>();
        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _desLabel = _sv.transform.Find("DesLabel").GetComponent<UILabel>();
            _lvLabel = _sv.transform.Find("LvLabel").GetComponent<UILabel>();
            _bg = transform.Find("Bg").GetComponent<UIWidget>();
            UIWidget[] widgets = _bg.transform.GetComponentsInChildren<UIWidget>();
            if (widgets != null && widgets.Length > 0)
            {
                uIWidgets = new List<UIWidget>(widgets);
            }
            else
            {
                uIWidgets = new List<UIWidget>();
            }
            _line = _sv.transform.Find("Line").GetComponent<UIWidget>();
            // Subtracts the prefab's label heights so later label growth can be added back on top
            // of the fixed part.
            _bgHight = _bg.height - _lvLabel.height - _desLabel.height - 10;
            _maxHight = _bg.height;
            // AddComponent adds a fresh IconLoad to the Icon child every time Awake runs.
            _icon = _nameLabel.transform.Find("Icon").AddComponent<IconLoad>();


            Transform typeParent = _nameLabel.transform.Find("Types");
            for (int i = 0; i < typeParent.childCount; i++)
            {
                _typeIconList.Add(typeParent.GetChild(i).AddComponent<IconLoad>());
            }
        }


        public void Init(object obj)
        {
            // Reset on every call so a unit id from an earlier call cannot decide the upgrade or
            // gem branches.
            _unitId = 0;
            bool isGemSkill = false;
            uint gemSkillId = 0;
            // Zeroed first; the final position is computed from the new background height at the
            // end.
            transform.localPosition = Vector3.zero;
            if (obj != null)
            {
                object skillObj;
                /*是否全部显示*/
                bool isAll = true;
                int rank = 0;
                // Array layout is [skill, rank, isAll, unitId, gemSkillId]. With fewer than 3
                // elements, rank stays 0 and isAll stays true. Each cast unboxes, so an element of
                // another boxed type (such as a long for rank) throws InvalidCastException.
                if (obj is object[])
                {
                    object[] objs = obj as object[];
                    skillObj = objs[0];
                    if (objs.Length >= 3)
                    {
                        rank = (int) objs[1];
                        isAll = (bool) objs[2];
                    }

                    // Reads rank and isAll again, as the block above did, then reads the unit id
                    // at index 3.
                    if (objs.Length >= 4)
                    {
                        rank = (int) objs[1];
                        isAll = (bool) objs[2];
                        _unitId = (int) objs[3];
                        // The gem skill id is read only when a fifth element is present; otherwise
                        // gemSkillId stays 0 and the gem block below is skipped.
                        if (_unitId == 99999)
                        {
                            isGemSkill = true;
                            if (objs.Length >= 5)
                                gemSkillId = (uint) objs[4];
                        }
                    }

                }
                else
                {
                    skillObj = obj;
                }


                // A uint is looked up in the skill table. A SkillDefinition is used directly. Any
                // other type leaves _skillDef as it was.
                if (skillObj is uint)
                {
                    _skillDef = SkillDefined.GetInstance().GetSkillDefinition((uint) skillObj);
                }
                else if (skillObj is SkillDefinition)
                {
                    _skillDef = skillObj as SkillDefinition;
                }

                // Returns before any sizing, re-anchoring or repositioning, so the layout stays as
                // the last successful call left it.
                if (_skillDef == null)
                {
                    Debugger.LogError($"_skillDef为空,skillObj为:{skillObj},{skillObj.GetType()}");
                    return;
                }

                _icon.Init("Icon/Skill",_skillDef.iconId);
                // A description entry with a non-empty name overrides the definition's own name;
                // both branches append the definition's level.
                SkillDesDefintion skillDesDef = SkillDesDefined.GetInstance().GetSkillDesDefintion(_skillDef.id);
                if (skillDesDef != null && !string.IsNullOrEmpty(skillDesDef.name))
                {
                    _nameLabel.text = string.Format(LangDefined.GetText("{0}({1}级)"), skillDesDef.name, _skillDef.level);
                }
                else
                {
                    _nameLabel.text = string.Format(LangDefined.GetText("{0}({1}级)"), _skillDef.name, _skillDef.level);
                }

                /*技能解锁信息*/
                if (!isAll)
                {
                    // Locked mode: the description is greyed with noActColor, and a lockColor
                    // suffix shows the rank needed to unlock it.
                    if (skillDesDef != null)
                    {
                        RefreshTag(skillDesDef);
                        if (isGemSkill)
                        {
                            // Gem skills show the rank one-based. Example: rank 0 is shown as 1.
                            _desLabel.text = string.Format(LangDefined.GetText("[{0}]{1}[d52b2b](品阶{2}解锁)[-][-]"), noActColor,
                                skillDesDef.des, rank + 1);
                        }
                        else
                        {
                            // Hero skills map the rank index to an advance value through
                            // ProjectDefined, then convert it for display with HeroUtil.
                            byte advanced = ProjectDefined.GetInstance().GetAdvanceByIndex(rank);
                            _desLabel.text = string.Format(LangDefined.GetText("[{0}]{1}[d52b2b](品阶{2}解锁)[-][-]"), noActColor,
                                skillDesDef.des, HeroUtil.GetShowAdvanced(advanced));
                        }
                        
                    }
                    else
                    {
                        // Without a description entry, the definition's own text is shown in the
                        // unlocked colour even in locked mode, and the tag icons are cleared.
                        _desLabel.text = String.Format("[{0}]{1}[-]", actColor, _skillDef.des);
                        ClearTag();
                        Debug.LogError("没有找到skillDess " + _skillDef.id);
                    }

                }
                /*默认解锁展示等级*/
                else
                {
                    if (skillDesDef != null)
                    {
                        _desLabel.text = String.Format("[{0}]{1}[-]", actColor, skillDesDef.des);
                        RefreshTag(skillDesDef);
                    }
                    else
                    {
                        _desLabel.text = String.Format("[{0}]{1}[-]", actColor, _skillDef.des);
                        ClearTag();
                    }
                }

                // Cleared first so calls that add neither upgrade lines nor gem text leave the
                // label empty.
                _lvLabel.text = string.Empty;
                // Upgrade lines are built only for a real hero unit id, not for 0 or the gem
                // marker.
                if (_unitId != 0 && _unitId != 99999)
                {
                    /*升级属性*/
                    List<SkillDefinition> lockSkillDefList = new List<SkillDefinition>();
                    uint preSkillId = 0;
                    List<byte> unlockStarLevelList = new List<byte>();
                    // Walks the unit's rank-up entries in list order, taking the skill in slot
                    // rank of each entry whose skillList has that slot.
                    List<HeroRankUpDefinition> defList = HeroUpgradeDefined.GetInstance().GetRankUpDefiendList((uint)_unitId);
                    if (defList != null)
                    {
                        for (int i = 0; i < defList.Count; i++)
                        {
                            HeroRankUpDefinition info = defList[i];
                            if (info.skillList.Count > rank)
                            {
                                HeroRankSkillDefinition skillInfo = info.skillList[rank];
                                // Skips empty ids and ids equal to the previous one seen, so a run
                                // of entries repeating the same skill adds it once. Example: ids
                                // A, A, B yield A then B.
                                if (skillInfo.skillId != 0 && skillInfo.skillId != preSkillId)
                                {
                                    preSkillId = skillInfo.skillId;
                                    SkillDefinition skillDef = SkillDefined.GetInstance().GetSkillDefinition(preSkillId);
                                    // Keeps only skills of a higher level than the one shown. The
                                    // parallel list records the rank of the entry where each skill
                                    // appears.
                                    if (skillDef != null && skillDef.level > _skillDef.level)
                                    {
                                        lockSkillDefList.Add(skillDef);
                                        unlockStarLevelList.Add(info.rank);
                                    }

                                }


                            }

                        }
                    }

                    StringBuilder sb = new StringBuilder();
                    // The separator line is shown only when at least one upgrade line exists.
                    _line.gameObject.SetActive(lockSkillDefList.Count != 0);
                    for (int i = 0; i < lockSkillDefList.Count; i++)
                    {
                        SkillDefinition skillDef = lockSkillDefList[i];
                        var skillDes = SkillDesDefined.GetInstance().GetSkillDesDefintion(skillDef.id);
                        // Each line is wrapped in a noActColor tag and holds the level prefix, the
                        // next-level description and a lockColor star requirement. Lines are
                        // joined by newlines, with none after the last.
                        sb.Append("[" + noActColor + "]");
                        sb.Append(string.Format(LangDefined.GetText("{0}级:"), skillDef.level));

                        sb.Append(skillDes.nextDes);
                        sb.Append(string.Format(LangDefined.GetText("[{0}]({1}星开启)[-]"),lockColor, unlockStarLevelList[i]));
                        sb.Append("[-]");
                        if (i != lockSkillDefList.Count - 1)
                        {
                            sb.Append("\n");
                        }
                    }

                    _lvLabel.text = sb.ToString();
                }


                /*技能眷属强化*/
                if (gemSkillId != 0)
                {
                    // Gem mode: the enhanced skill's name, level and description replace the level
                    // label text entirely.
                    SkillDefinition gemSkillDef = SkillDefined.GetInstance().GetSkillDefinition(gemSkillId);
                    if (gemSkillDef != null)
                    {
                        SkillDesDefintion gemSkillDesDef = SkillDesDefined.GetInstance().GetSkillDesDefintion(gemSkillDef.id);
                        if (gemSkillDesDef != null)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append("[" + actColor + "]");
                            sb.Append(LangDefined.GetText("眷属加成后:"));
                            sb.Append(string.Format(LangDefined.GetText("{0}({1}级)\n"), gemSkillDef.name,
                                gemSkillDef.level));
                            sb.Append(string.Format("[{0}]{1}[-]", actColor, gemSkillDesDef.des));
                            sb.Append("[-]");
                            _lvLabel.text = sb.ToString();
                        }
                        else
                        {
                            Debug.LogError("没有找到skillDes:" + gemSkillId);
                        }
                    }
                }



                // New height is the two label heights plus the fixed part, clamped to _maxHight.
                // Example: labels 80 and 120 with fixed part 190 give 390, clamped to 300.
                int h = _lvLabel.height + _desLabel.height + _bgHight;

                _bg.height = h > _maxHight ? _maxHight : h;
            }
            // Re-anchoring after the resize makes anchored children follow the new background
            // size; this also runs when obj is null.
            _line.ResetAndUpdateAnchors();
            _lvLabel.ResetAndUpdateAnchors();
            for (int i = 0; i < uIWidgets.Count; i++)
            {
                uIWidgets[i].ResetAndUpdateAnchors();
            }

            // Shifts the tooltip so the background's centre sits half its height above the parent
            // origin. Example: height 300 and bg y -20 give y = 150 + 20 = 170. Height/2 is
            // integer division.
            transform.localPosition = new Vector3(0, _bg.height/2 - _bg.transform.localPosition.y, 0);
            // Scrolls the description back to its start after the content changed.
            _sv.ResetPosition();
        }

        /// <summary>
        /// Slot i gets tag i. Slots beyond the tag count, or all slots when tagTypes is null, are
        /// cleared. Tags beyond the slot count are not shown.
        /// </summary>
        private void RefreshTag(SkillDesDefintion skillDes)
        {
            for (int i = 0; i < _typeIconList.Count; i++)
            {
                IconLoad iconLoad = _typeIconList[i];
                if (skillDes.tagTypes != null && i < skillDes.tagTypes.Length)
                {
                    iconLoad.Init(HotfixAssetChildPath.SkillTag, skillDes.tagTypes[i]);
                }
                else
                {
                    iconLoad.Clear();
                }
            }
        }

        private void ClearTag()
        {
            for (int i = 0; i < _typeIconList.Count; i++)
            {
                _typeIconList[i].Clear();
            }
        }
        /// <summary>
        /// These lifecycle hooks are empty; the tooltip subscribes to nothing that would need
        /// releasing.
        /// </summary>
        public override void OnDestory()
        {
           
        }

        public override void OnDisable()
        {
            
        }

        public override void OnEnable()
        {
            
        }

        public override void Start()
        {
            
        }

     
    }
}
