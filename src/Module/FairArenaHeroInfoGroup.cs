/*
 * Fills a hero detail view: the level against the rank cap, attribute labels with their bonus
 * labels, the advancement display, fight power and the skill icons from the hero's rank entry.
 * Init stores the hero and redraws everything. Equipment, gem stone and energize-skill events only
 * redraw the stats part. Opening the attribute panel hides the "Drow" block by scaling it to zero,
 * and the panel's close message scales it back. Init also resets that scale, so a reused view is
 * never left hidden. All handlers are attached in OnEnable and removed in OnDisable.
 */
using Qingame.Utils.Pool;
using Dalnoro.App.FairArena;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FairArenaHeroInfoGroup : IGameHotFixItemInterface
    {
        private System.Collections.Generic.List<HeroSkillItemShow> _skillList = new System.Collections.Generic.List<HeroSkillItemShow>();

        private UILabel _levelLabel;
        private UILabel _fightLabel;
        private AdvancedComponent _advancedComponent;
        private System.Collections.Generic.List<UILabel> _attAddList;
        private System.Collections.Generic.List<UILabel> _attributeLabelList;
        private GameObject _attrOpenButton;
        private GameObject _helpButton;
        private Transform _drow;
        private HeroInfo _heroInfo;
        public override void Awake()
        {
            maskClickClose = false;
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
            _fightLabel = transform.Find("FightLabel").GetComponent<UILabel>();
            _drow = transform.Find("Drow");
            Transform AttrLabel = _drow.Find("Attr/AttrGrid");
            _attributeLabelList = new System.Collections.Generic.List<UILabel>();
            _attAddList = new System.Collections.Generic.List<UILabel>();
            for (int i = 0; i < AttrLabel.childCount; i++)
            {
                // Each "AttrLabel" + index slot holds a child "Label" for its added value. The two
                // lists are filled in step, so index i in both refers to the same attribute when
                // HeroUtil fills them.
                UILabel attrLabel = AttrLabel.Find("AttrLabel" + i).GetComponent<UILabel>();
                _attAddList.Add(attrLabel.transform.Find("Label").GetComponent<UILabel>());
                _attributeLabelList.Add(attrLabel);
            }
            _advancedComponent = _drow.Find("Advanced").AddComponent<AdvancedComponent>();
            _attrOpenButton = _drow.Find("AttrOpenButton").gameObject;
            _helpButton = _drow.Find("HelpButton").gameObject;
            Transform skillItemRoot = _drow.Find("Skill");
            for (int i = 0; i < skillItemRoot.childCount; i++)
            {
                // Skill slots are found as "Icon0", "Icon1", … in order, and RefreshSkill fills
                // them front to back.
                _skillList.Add(skillItemRoot.Find("Icon" + i).AddComponent<HeroSkillItemShow>());
            }
        }
        public void Init(HeroInfo heroInfo)
        {
            _drow.transform.localScale = Vector3.one;
            this._heroInfo = heroInfo;
            RefreshUI();
        }
        private void RefreshUI()
        {
            RefreshHeroInfo();
            RefreshSkill();
        }
        private void RefreshHeroInfo()
        {
            // The unit parameter comes from a pool and is handed back with PoolCache.PutObject
            // once fight power is computed, so it must not be read after that call.
            var unitParam = FairArenaManager.NewUnitParam(_heroInfo);
            HeroUtil.GetHeroProDes(_attAddList, _attributeLabelList, unitParam, HeroUtil.MainHeroShow);
            if (_heroInfo.rankDef != null)
            {
                // Without a rank definition, the advancement display is not touched and keeps
                // whatever it showed before.
                _advancedComponent.ShowAdvancedByMaxLevel(_heroInfo.unitId, _heroInfo.advancedShow, _heroInfo.rankDef.levelMax, _heroInfo.rank);
            }
            //战力计算
            int fightPower = UnitCalculateUtil.GetFightPower(unitParam);
            _fightLabel.text = fightPower.ToString();
            PoolCache.PutObject(unitParam);
            HeroRankUpDefinition hero_rank_up = _heroInfo.rankDef;
            if (hero_rank_up != null)
            {
                // For example, level 35 with a rank cap of 60 shows "35/60", with the 60 in
                // yellow.
                string txt_level = string.Format("{0}/{1}", _heroInfo.level, TextColorUtil.GetYellow(hero_rank_up.levelMax.ToString()));
                _levelLabel.text = txt_level;
            }
        }
        private void RefreshSkill()
        {
            int skillIndex = 0;
            HeroRankUpDefinition hero_rank_up = _heroInfo.rankDef;
            if (hero_rank_up != null)
            {
                var showIndexList = ProjectDefined.GetInstance().GetSkillOpenIndexAdvanced(_heroInfo.advanced);
                for (int i = 0; i < hero_rank_up.skillList.Count; i++)
                {
                    HeroRankSkillDefinition st = hero_rank_up.skillList[i];
                    // Entries with skill id 0 use no slot, so shown skills are packed together,
                    // and entries past the last slot are dropped. For example, ids [11, 0, 12]
                    // with four slots fill slots 0 and 1, and the loop below hides slots 2 and 3.
                    if (skillIndex < _skillList.Count)
                    {
                        if (st.skillId != 0)
                        {
                            _skillList[skillIndex].gameObject.SetActive(true);
                            // The definition is looked up together with the hero's skin id. The
                            // rank entry's index, a fixed 90 and the unit id are passed on to the
                            // slot.
                            _skillList[skillIndex].Init(SkillDefined.GetInstance().GetSkillDefinition(st.skillId, _heroInfo.skinId), true, st.index, 90, _heroInfo.unitId);
                            skillIndex++;
                        }
                    }
                }
            }
            // Hides every slot after the last filled one. When the hero has no rank definition,
            // this hides all of them.
            for (int i = skillIndex; i < _skillList.Count; i++)
            {
                _skillList[i].gameObject.SetActive(false);
            }
        }
        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            UIEventListener.Get(_attrOpenButton).onClick -= OnOpenAttrClick;
            UIEventListener.Get(_helpButton).onClick -= OnAttrHelpClick;
            UIManager.RemoveEventListener("AttrGroupPanel", "OnClose", OnMessageClose);
            FairArenaManager.OnHeroEquipChange -= OnHeroEquipChange;
            FairArenaManager.OnHeroGemsStoneChange -= OnHeroEquipChange;
            FairArenaManager.OnHeroEnergizeSkillChange -= OnSkillChange;
        }
        public override void OnEnable()
        {
            UIEventListener.Get(_attrOpenButton).onClick += OnOpenAttrClick;
            UIEventListener.Get(_helpButton).onClick += OnAttrHelpClick;
            UIManager.AddEventListener("AttrGroupPanel", "OnClose", OnMessageClose);
            FairArenaManager.OnHeroEquipChange += OnHeroEquipChange;
            FairArenaManager.OnHeroGemsStoneChange += OnHeroEquipChange;
            FairArenaManager.OnHeroEnergizeSkillChange += OnSkillChange;
        }
        /// <summary>
        /// Only stats and power are recomputed here. The skill icons come from the rank table,
        /// which this event does not change.
        /// </summary>
        private void OnSkillChange()
        {
            RefreshHeroInfo();
        }

        private void OnHeroEquipChange()
        {
            RefreshHeroInfo();
        }
        private static void OnAttrHelpClick(GameObject go)
        {
            UIManager.ShowModule("HeroAttrDesPanel");
        }
        private void OnOpenAttrClick(GameObject go)
        {
            if (this._heroInfo != null)
            {
                // Scaling to zero hides the block without deactivating the object, so this group
                // stays enabled and keeps its handlers until OnMessageClose restores the scale.
                _drow.transform.localScale = Vector3.zero;
                UIManager.ShowModule("AttrGroupPanel", _heroInfo);
            }
        }
        private void OnMessageClose(object obj)
        {
            _drow.transform.localScale = Vector3.one;
        }
        public override void Start()
        {
        }
    }
}
