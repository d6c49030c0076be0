/*
 * Replaces parts of the hero info panel. Init stores the shown group in the static `group`. The
 * handlers that OnEnable subscribes use it to refresh the panel when equipment, gems, artifacts or
 * magic items change, and OnDisable removes the same handlers, clears `group` and cancels the
 * pending timer. Because all handlers and state are static, only the most recently initialised
 * group is refreshed. A hero owned by another player takes a separate attribute path built from
 * server-sent values. A long press on level-up reveals an otherwise hidden one-click level-up
 * button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using wxb;
using Dalnoro.Module;
using Dalnoro.App.Property;
using Dalnoro.App.Unit;
using Dalnoro.Mount;
using Dalnoro.Enums;
using Qingame;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Qingame.Utils;
using Qingame.Utils.Pool;
using Dalnoro.App;
using Qingame.Collections;
using Dalnoro.App.Guild;
using Dalnoro.App.User;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(HeroInfoGroup))]

    class HotHeroInfoGroup
    {
        /// <summary>
        /// Hooks for the replaced methods; each replacement that uses one invokes it before adding
        /// its own steps.
        /// </summary>
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_RefreshHeroInfo;
        static wxb.Hotfix __Hotfix_OnLevelUpLongPress;
        static wxb.Hotfix __Hotfix_RefreshLevelUp;

        //替换HeroInfoGroup的Init 隐藏一键升级按钮//
        static HeroInfoGroup group;
        static float startPressTime;
        [ReplaceFunction]
        static void Init(HeroInfoGroup source, HeroInfo heroInfo, bool isTweenOver = true)
        {
            __Hotfix_Init.Invoke(source, heroInfo, isTweenOver);
            // Kept so the static event handlers and the timer callback know which panel to update.
            group = source;
            // The one-click button starts hidden on every Init and is only revealed by
            // ShowOneClickLevelUpBtn after a long press.
            source.transform.Find("Drow/LevelUp/OneClickLevelUpBtn").gameObject.SetActive(false);
        }

        //替换HeroInfoGroup的RefreshAdvancedUp   配置副本进阶材料不足显示  //
        [ReplaceFunction]
        static void RefreshAdvancedUp(HeroInfoGroup panel)
        {

            // Fully replaces the hooked method: the advance button is shown only for an active
            // hero that meets the current stage's level and rank and has a next stage defined.
            GameObject _advancedUpButton = ClassPrivateTool.GetPrivateField(panel, "_advancedUpButton") as GameObject;
            HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(panel, "_heroInfo") as HeroInfo;
            if (_heroInfo.isActive)
            {
                _advancedUpButton.SetActive(false);
                HeroAdvancedDefinition  heroAdvancedDefinition = HeroUpgradeDefined.GetInstance().GetAdvancedDefinition(_heroInfo.unitId, _heroInfo.advanced);
                if (heroAdvancedDefinition != null)
                {
                    // The byte cast keeps only the low 8 bits, so for example advanced 255 looks
                    // up stage 0 rather than 256.
                    HeroAdvancedDefinition nextDefinition = HeroUpgradeDefined.GetInstance().GetAdvancedDefinition(_heroInfo.unitId, (uint)(byte)(_heroInfo.advanced + 1));
                    if (nextDefinition != null)
                    {
                        // Both limits come from the current stage: with advanceLevel 40 and
                        // needRank 3, a level 40 hero of rank 3 qualifies, while level 39 does
                        // not.
                        if (heroAdvancedDefinition.advanceLevel <= _heroInfo.level && heroAdvancedDefinition.needRank <= _heroInfo.rank)
                        {
                            _advancedUpButton.SetActive(true);
                            Transform red = _advancedUpButton.transform.Find("Red");
                            bool haveItem = true;
                            // Pairs cost items with counts up to the shorter array, so a surplus
                            // entry in either array is ignored.
                            uint length = (uint)Mathf.Min(nextDefinition.costItems.Length, nextDefinition.costNum.Length);
                            for (int i = 0; i < length; i++)
                            {
                                if(ItemManager.GetItemCount(nextDefinition.costItems[i]) < nextDefinition.costNum[i])
                                {
                                    haveItem = false;
                                    break;
                                }
                            }
                            // The red marker is lit only when every paired cost item is held in at
                            // least the required number; one shortfall stops the scan and leaves
                            // it off.
                            red.gameObject.SetActive(haveItem);
                        }
                    }
                }
            }
            else
            {
                // Inactive heroes never get the advance button.
                _advancedUpButton.SetActive(false);
            }
        }

        

        //替换HeroInfoGroup的OnEnable//
        [ReplaceFunction]
        static void OnEnable(HeroInfoGroup source)
        {
            // Each subscription here has a matching removal in OnDisable; adding one without the
            // other leaves a handler pointing at a cleared group.
            __Hotfix_OnEnable.Invoke(source);
            EquipManager.OnEquipUp += OnEquipUp;
            EquipManager.OnEquipMagicUp += OnEquipMagicUp;
            EquipManager.OnEquipMagicChange += OnEquipMagicChange;
            EquipManager.OnEquipMagicChangeSave += OnEquipMagicChangeSave;
            GemstoneManager.OnPutGemstone += OnPutGemstone; 
            GemstoneManager.OnUpGemstone += OnUpGemstone;
            GemstoneManager.OnWearGemstone += OnWearGemstone;
            ArtifactEnhanceManager.OnArtifactEnhance += OnArtifactEnhance;
            ArtifactEnhanceManager.OnArtifactChange += OnArtifactChange;
            Transform HelpButton = source.transform.Find("Drow/HelpButton");
            if (HelpButton != null)
            {
                // The help button is optional, and OnDisable checks for it the same way before
                // unsubscribing.
                UIEventListener.Get(HelpButton).onClick += OnAttrHelpClick;
            }
            HotfixEquipManager.OnMagicLibSelect += OnMagicLibSelect;

            // Unlike the help button, this path is looked up without a null check, so the child
            // must exist.
            UIEventListener.Get((source.transform.Find("Drow/LevelUp/OneClickLevelUpBtn")).gameObject).onClick += OnClickLevelUpTenBtn;
            //Manager//
            HotfixHeroManager.OnOneClickLevelUp += OnOneClickLevelUp;
        }

        //替换HeroInfoGroup的OnDisable//
        [ReplaceFunction]
        static void OnDisable(HeroInfoGroup source)
        {
            __Hotfix_OnDisable.Invoke(source);
            EquipManager.OnEquipUp -= OnEquipUp;
            EquipManager.OnEquipMagicUp -= OnEquipMagicUp;
            EquipManager.OnEquipMagicChange -= OnEquipMagicChange;
            EquipManager.OnEquipMagicChangeSave -= OnEquipMagicChangeSave;
            GemstoneManager.OnPutGemstone -= OnPutGemstone;
            GemstoneManager.OnUpGemstone -= OnUpGemstone;
            GemstoneManager.OnWearGemstone -= OnWearGemstone;
            ArtifactEnhanceManager.OnArtifactEnhance -= OnArtifactEnhance;
            ArtifactEnhanceManager.OnArtifactChange -= OnArtifactChange;
            Transform HelpButton = source.transform.Find("Drow/HelpButton");
            if (HelpButton != null)
            {
                UIEventListener.Get(HelpButton).onClick -= OnAttrHelpClick;
            }
            HotfixEquipManager.OnMagicLibSelect -= OnMagicLibSelect;
            // Clearing `group` makes any handler or timer callback that still fires do nothing.
            group = null;
            UIEventListener.Get((source.transform.Find("Drow/LevelUp/OneClickLevelUpBtn")).gameObject).onClick -= OnClickLevelUpTenBtn;
            HotfixHeroManager.OnOneClickLevelUp -= OnOneClickLevelUp;
            // Cancels a reveal that was scheduled by a long press still in progress when the panel
            // closed.
            Tick.RemoveTimeoutInvoke(ShowOneClickLevelUpBtn);

        }

        /// <summary>
        /// This and the next four handlers ignore their arguments and redraw the shown hero's
        /// attributes for any artifact or gem event, with the level-up animation off.
        /// </summary>
        static void OnArtifactChange(EquipInfo arg1, HeroInfo arg2)
        {
            if(group == null)
            {
                return;
            }
            ClassPrivateTool.CallPrivateMethod(group, "RefreshHeroInfo", false);
        }

        static void OnArtifactEnhance(EquipInfo arg1, HeroInfo arg2)
        {
            if (group == null)
            {
                return;
            }
            ClassPrivateTool.CallPrivateMethod(group, "RefreshHeroInfo", false);
        }

        private static void OnWearGemstone(HeroInfo obj)
        {
            if (group == null)
            {
                return;
            }
            ClassPrivateTool.CallPrivateMethod(group, "RefreshHeroInfo", false);
        }

        static void OnUpGemstone(uint arg1, uint arg2)
        {
            if (group == null)
            {
                return;
            }
            ClassPrivateTool.CallPrivateMethod(group, "RefreshHeroInfo", false);
        }

        static void OnPutGemstone(HeroInfo obj)
        {
            if (group == null)
            {
                return;
            }
            ClassPrivateTool.CallPrivateMethod(group, "RefreshHeroInfo", false);

        }

        /// <summary>
        /// Only reacts when the selection belongs to the hero currently shown, comparing uid.
        /// </summary>
        static void OnMagicLibSelect(uint uid)
        {
            if (group == null)
            {
                return;
            }
            var _heroInfo = ClassPrivateTool.GetPrivateField(group, "_heroInfo") as HeroInfo;
            if (_heroInfo.uid == uid)
            {
                ClassPrivateTool.CallPrivateMethod(group, "Refresh");
            }
        }

        //替换HeroInfoGroup的RefreshSkill 英雄技能展示//
        [ReplaceFunction]
        static void RefreshSkill(HeroInfoGroup source)
        {
            // Fully replaces the hooked method: skill slots are filled in order from the rank
            // definition, entries with skill id 0 are skipped, and unused slots are hidden.
            HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(source, "_heroInfo") as HeroInfo;
            var _skillList = ClassPrivateTool.GetPrivateField(source, "_skillList") as List<HeroSkillItemShow>;
            bool _isotherHero = HotHeroMainPanel.IsOtherHero(_heroInfo);
            int current = 0;
            HeroRankUpDefinition rankUpDefinition = _heroInfo.rankDef;
            //如果是进阶解锁技能 防止陪养佣兵数据有问题
            if(rankUpDefinition != null)
            {
                // Skills whose index is at most this value count as unlocked by the hero's advance
                // stage.
                int advancedIndex = ProjectDefined.GetInstance().GetSkillOpenIndexAdvanced(_heroInfo.advanced);
                for (int i = 0; i < rankUpDefinition.skillList.Count; i++)
                {
                    HeroRankSkillDefinition skillItem = rankUpDefinition.skillList[i];
                    // Stops filling once every slot is used; extra skills are not shown.
                    if (current < _skillList.Count && skillItem.skillId != 0)
                    {
                        _skillList[current].gameObject.SetActive(true);
                        // An active or other-player hero shows real lock state, for example index
                        // 3 against advancedIndex 2 is locked; an inactive own hero shows every
                        // skill as unlocked.
                        if (_heroInfo.isActive | _isotherHero)
                        {
                            _skillList[current].Init(SkillDefined.GetInstance().GetSkillDefinition(skillItem.skillId, _heroInfo.skinId), skillItem.index <= advancedIndex, skillItem.index, 90, _heroInfo.unitId);
                        }
                        else
                        {
                            _skillList[current].Init(SkillDefined.GetInstance().GetSkillDefinition(skillItem.skillId, _heroInfo.skinId), true, skillItem.index, 90, _heroInfo.unitId);
                        }
                        current++;
                    }
                }
            }
            
            // With no rank definition, current stays 0 and every slot is hidden.
            for (int i = current; i < _skillList.Count; i++)
            {
                _skillList[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Copies each key and value from source into at; keys already in at are overwritten, and
        /// others already in at stay.
        /// </summary>
        public static void CopySetTo(DoubleTable at, DoubleTable source)
        {
            foreach (var key in source.source)
            {
                at.SetValue(key.Key, key.Value);
            }
        }

        /// <summary>
        /// Last attribute table shown for another player's hero, passed to AttrGroupPanel by
        /// OnOpenAttrClick.
        /// </summary>
        static DoubleTable _attr;
        //替换HeroInfoGroup的RefreshHeroInfo 属性加成//
        [ReplaceFunction]
        static void RefreshHeroInfo(HeroInfoGroup source, bool isLevelUp)
        {
            // Three paths: another player's hero uses server attributes, an active own hero runs
            // the hook and then rewrites the labels, and an inactive own hero computes stats from
            // its definitions.
            HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(source, "_heroInfo") as HeroInfo;
            bool _isotherHero = HotHeroMainPanel.IsOtherHero(_heroInfo);
            if (_isotherHero)
            {
                RefreshOtherHero(source, isLevelUp, _heroInfo);
            }
            else
            {
                if (_heroInfo.isActive)
                {
                    __Hotfix_RefreshHeroInfo.Invoke(source, isLevelUp);
                    var _attributeLabelList = ClassPrivateTool.GetPrivateField(source, "_attributeLabelList") as List<UILabel>;
                    var _attAddList = ClassPrivateTool.GetPrivateField(source, "_attAddList") as List<NumberAddLabel>;
                    UnitParam unit = PoolCache.GetObject<UnitParam>();
                    // Builds the full attribute set for the hero into a pooled UnitParam, which is
                    // returned to the pool at the end of this branch.
                    CreateUnitParam.CreateMyUnitParamAllAttr(unit, _heroInfo);
                    HeroUtil.GetHeroProDes(null, _attributeLabelList, unit, HotfixHeroUtil.MainHeroNewShow);
                    for (int i = 0; i < _attributeLabelList.Count; i++)
                    {
                        // Each label must hold a plain number, optionally ending in %, or
                        // double.Parse throws; "12.5%" becomes 12.5 shown with the "{0}%" format.
                        if (_attributeLabelList[i].text.Contains("%"))
                        {
                            string tempString = _attributeLabelList[i].text.Replace("%", "");
                            _attAddList[i].SetLabel(_attributeLabelList[i].text, double.Parse(tempString), isLevelUp, "{0}%");
                        }
                        else
                        {
                            _attAddList[i].SetLabel(_attributeLabelList[i].text, double.Parse(_attributeLabelList[i].text), isLevelUp, "{0}");
                        }
                    }
                    PoolCache.PutObject<UnitParam>(unit);
                }
                else
                {
                    // Inactive heroes skip the hook, so this branch also sets the advance display
                    // and fight power itself.
                    var _attAddList = ClassPrivateTool.GetPrivateField(source, "_attAddList") as List<NumberAddLabel>;
                    var _attributeLabelList = ClassPrivateTool.GetPrivateField(source, "_attributeLabelList") as List<UILabel>;
                    AdvancedComponent _advancedComponent = ClassPrivateTool.GetPrivateField(source, "_advancedComponent") as AdvancedComponent;
                    NumberAddLabel _fightLabel = ClassPrivateTool.GetPrivateField(source, "_fightLabel") as NumberAddLabel;

                    UnitParam unit = PoolCache.GetObject<UnitParam>();
                    // Stats come from the definitions and the hero's level, rank and advance, with
                    // no extra source passed.
                    CreateUnitParam.CreateUnitParamAfferent(unit, _heroInfo.unitId, _heroInfo.definition, _heroInfo.rankDef, _heroInfo.rankDef.dataDefinition, _heroInfo.level, _heroInfo.rank, _heroInfo.advanced, null);
                    HeroUtil.GetHeroProDes(null, _attributeLabelList, unit, HotfixHeroUtil.MainHeroNewShow);
                    for (int i = 0; i < _attributeLabelList.Count; i++)
                    {
                        if (_attributeLabelList[i].text.Contains("%"))
                        {
                            string tempString = _attributeLabelList[i].text.Replace("%", "");
                            _attAddList[i].SetLabel(_attributeLabelList[i].text, double.Parse(tempString), isLevelUp, "{0}%");
                        }
                        else
                        {
                            _attAddList[i].SetLabel(_attributeLabelList[i].text, double.Parse(_attributeLabelList[i].text), isLevelUp, "{0}");
                        }
                    }
                    // Uses the rank definition's maximum level, so rankDef must be set here as
                    // well as in the call above.
                    _advancedComponent.ShowAdvancedByMaxLevel(_heroInfo.unitId, _heroInfo.advancedShow, _heroInfo.rankDef.levelMax, _heroInfo.rank);

                    // Fight power is computed from the same UnitParam the labels were built from.
                    int _temPower = UnitCalculateUtil.GetFightPower(unit);
                    _fightLabel.SetLabel(_temPower.ToString(), _temPower, isLevelUp, "{0}");

                    PoolCache.PutObject<UnitParam>(unit);
                }
            }
            (ClassPrivateTool.GetPrivateField(source, "_levelUp") as GameObject).gameObject.SetActive(!_isotherHero);
        }

        /// <summary>
        /// Builds the display for another player's hero, including guild research when that
        /// player's UserInfo is known.
        /// </summary>
        static void RefreshOtherHero(HeroInfoGroup source, bool isLevelUp, HeroInfo _heroInfo)
        {
            var _attAddList = ClassPrivateTool.GetPrivateField(source, "_attAddList") as List<NumberAddLabel>;
            var _attributeLabelList = ClassPrivateTool.GetPrivateField(source, "_attributeLabelList") as List<UILabel>;
            AdvancedComponent _advancedComponent = ClassPrivateTool.GetPrivateField(source, "_advancedComponent") as AdvancedComponent;
            NumberAddLabel _fightLabel = ClassPrivateTool.GetPrivateField(source, "_fightLabel") as NumberAddLabel;
            UnitParam unit = PoolCache.GetObject<UnitParam>();
            //参数输入公共函数
            UserInfo _userinfo = UserManager.GetUserInfo(_heroInfo.userId);
            List<GuildResearchInfo> guildResearchInfos = _userinfo != null ? _userinfo.GetGuildResearchInfo() : null;
            HotCreateUnitParam.CreateUnitParamOther(unit, _heroInfo, guildResearchInfos);
            // Labels, advance display and power update only when the hero carries a server table
            // under "Attr"; otherwise they keep their earlier values.
            if (_heroInfo.emptyHotObject != null && _heroInfo.emptyHotObject.ContainsKey("Attr"))
            {
                DoubleTable attr = _heroInfo.emptyHotObject["Attr"] as DoubleTable;
                //复制一个
                DoubleTable attr_Show = new DoubleTable();
                // Display and power calculation each get their own copy rather than the table
                // stored on the hero.
                DoubleTable attr_Power = new DoubleTable();
                HotHeroInfoGroup.CopySetTo(attr_Show,attr);
                HotHeroInfoGroup.CopySetTo(attr_Power,attr);
                HotfixHeroUtil.GetHeroProDesByServerParam(null, _attributeLabelList, unit, HotfixHeroUtil.MainHeroNewShow, attr_Show);
                // Remembered for OnOpenAttrClick, which has no other way to reach the server
                // values.
                _attr = attr_Show;
                
                _advancedComponent.ShowAdvancedByMaxLevel(_heroInfo.unitId, _heroInfo.advancedShow, _heroInfo.rankDef.levelMax, _heroInfo.rank);

                // Power comes from the server attribute copy combined with the built UnitParam.
                int _temPower = HotfixHeroUtil.GetOtherHeroPowerByServerAttr(attr_Power, unit);
                _fightLabel.SetLabel(_temPower.ToString(), _temPower, isLevelUp, "{0}");
            }
            PoolCache.PutObject<UnitParam>(unit);
        }

        //装备变更//
        static void OnEquipUp(uint id, uint newId)
        {
            // Uses the stored group, not the event arguments, so any equipment upgrade refreshes
            // the whole panel.
            HeroInfoGroup _source = group as HeroInfoGroup;
            if (_source == null)
            {
                return;
            }
            ClassPrivateTool.CallPrivateMethod(_source, "Refresh");
        }

        //神器变更//
        static void OnEquipMagicUp(uint uid, uint oldId, uint equipId, DoubleTable attr)
        {
            // The Unity bool test also fails for a destroyed component, not only for null.
            if (group)
            {
                HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(group, "_heroInfo") as HeroInfo;
                if (_heroInfo.uid == uid)
                {
                    ClassPrivateTool.CallPrivateMethod(group, "Refresh");
                }
            }
        }
        static void OnEquipMagicChange(uint uid, uint equipId, uint attrId)
        {
            if (group)
            {
                HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(group, "_heroInfo") as HeroInfo;
                if (_heroInfo.uid == uid)
                {
                    ClassPrivateTool.CallPrivateMethod(group, "Refresh");
                }
            }
        }

        static void OnEquipMagicChangeSave(uint uid, uint equipId, uint attrId)
        {
            if (group)
            {
                HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(group, "_heroInfo") as HeroInfo;
                if (_heroInfo.uid == uid)
                {
                    ClassPrivateTool.CallPrivateMethod(group, "Refresh");
                }
            }
        }

        /// <summary>
        /// Opens the attribute explanation panel regardless of which hero is shown.
        /// </summary>
        static void OnAttrHelpClick(GameObject go)
        {
            UIManager.ShowModule("HeroAttrDesPanel");
        }


        [ReplaceFunction]
        static void OnLevelUpLongPress(HeroInfoGroup group, GameObject go, bool state)
        {
            // Runs the hook first so the normal long-press level-up still happens.
            __Hotfix_OnLevelUpLongPress.Invoke(group, go, state);
            // Pressing starts a 0.6 second timer to reveal the one-click button; releasing before
            // it fires cancels it.
            if (state)
            {
                //提高长按时间,长按一键还是会触发升1级,原因：需要长按时间最高升1级后才触发一键升级
                Tick.AddTimeoutInvoke(ShowOneClickLevelUpBtn, 0.6f);
            }
            else
            {
                Tick.RemoveTimeoutInvoke(ShowOneClickLevelUpBtn);
            }
        }

        private static float showOneClickTime = 2f;
        /// <summary>
        /// Timer callback; it checks `group` because the panel may have been disabled before the
        /// timer fired.
        /// </summary>
        private static void ShowOneClickLevelUpBtn()
        {
            if(group != null)
            {
                group.transform.Find("Drow/LevelUp/OneClickLevelUpBtn").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The one-click panel opens only when the check for the shown hero allows it; otherwise a
        /// floating tip is shown.
        /// </summary>
        private static void OnClickLevelUpTenBtn(GameObject go)
        {
            HeroInfo HItem = ClassPrivateTool.GetPrivateField(group, "_heroInfo") as HeroInfo;
            if (HItem != null)
            {
                OneClickLevelUpData<HeroInfo> result = HotfixHeroUtil.CanOneClickLevelUp(HItem);
                if (result.canLevelUp)
                {
                    UIManager.ShowModule(HotfixUIModuleName.OneClickLevelUpPanel, HItem);
                }
                else
                {
                    UIManager.ShowFloatTips("不能一键升级!");
                }
            }
        }

        [ReplaceFunction]
        static void OnOpenAttrClick(HeroInfoGroup source, GameObject go)
        {
            // Another player's hero uses the stored server table, since its stats cannot be
            // rebuilt from local data.
            HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(source, "_heroInfo") as HeroInfo;
            //判断是否是好友佣兵
            if (HotHeroMainPanel.IsOtherHero(_heroInfo))
            {
                UIManager.ShowModule("AttrGroupPanel", _attr);
                return;
            }
            UIManager.ShowModule("AttrGroupPanel", _heroInfo);
        }

        /// <summary>
        /// The uid is not compared, so any one-click level-up refreshes the shown panel and hides
        /// the button again.
        /// </summary>
        static void OnOneClickLevelUp(uint heroUid)
        {
            if(group != null)
            {
                ClassPrivateTool.CallPrivateMethod(group, "Refresh");
                group.transform.Find("Drow/LevelUp/OneClickLevelUpBtn").gameObject.SetActive(false);
            }
        }



        [ReplaceFunction]
        static void RefreshLevelUp(HeroInfoGroup group, bool isLevelUp)
        {
            __Hotfix_RefreshLevelUp.Invoke(group, isLevelUp);
            // When the normal level-up button is not visible, a pending reveal of the one-click
            // button is cancelled too.
            if(!group.transform.Find("Drow/LevelUp/LevelUpButton").gameObject.activeInHierarchy)
            {
                Tick.RemoveTimeoutInvoke(ShowOneClickLevelUpBtn);
            }
        }
    }
}
