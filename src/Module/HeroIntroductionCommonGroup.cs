/*
 * Fills the common hero introduction card for one unit id: name, camp and profession sprites, up
 * to three location tags, the skill icons of the hero's highest rank, four star ratings and the
 * strategy description. Awake collects the labels, skill slots and background. OnEnable takes a
 * pooled CommonIcon for the hero portrait, and Init draws everything from UnitDefined,
 * HeroUpgradeDefined and HeroStrategyDefined. Init draws into that pooled icon, so it is meant to
 * run while the group is enabled. OnDisable returns the icon and unregisters the profession tip.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.App.Cache;

namespace Dalnoro.Module
{
    public class HeroIntroductionCommonGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Holds the same three labels as the _locationLabel fields, in that order, so
        /// RefreshLocaltion can reach them by index.
        /// </summary>
        public UILabel[] _locationLables;
        CommonIcon _icon;
        Transform _heroIconTr;
        UIWidget _bg;

        const int bgMinHeight = 407;
        const int labelMinHeight = 168;

        /// <summary>
        /// 英雄介绍滚动列表
        /// </summary>
        UIScrollView _desSv;
        UILabel _nameLabel;
        UILabel _locationLabel;
        UILabel _locationLabel1;
        UILabel _locationLabel2;
        GameObject _skillGo;
        List<HeroSkillItemShow> _skillList = new List<HeroSkillItemShow>();

        UILabel _outPutLabel;
        UILabel _survivalLabel;
        UILabel _surportLabel;
        UILabel _speedLabel;
        UILabel _desLabel;
        UISprite _campSprite;
        UISprite _proSprite;
        void GenAwake() {
            _nameLabel = transform.Find("_nameLabel").GetComponent<UILabel>();
            _locationLabel = transform.Find("locationGrid/_locationLabel").GetComponent<UILabel>();
            _locationLabel1 = transform.Find("locationGrid/_locationLabel1").GetComponent<UILabel>();
            _locationLabel2 = transform.Find("locationGrid/_locationLabel2").GetComponent<UILabel>();
            _skillGo = transform.Find("_skillGo").gameObject;
            _outPutLabel = transform.Find("Starts/_outPutLabel").GetComponent<UILabel>();
            _survivalLabel = transform.Find("Starts/_survivalLabel").GetComponent<UILabel>();
            _surportLabel = transform.Find("Starts/_surportLabel").GetComponent<UILabel>();
            _speedLabel = transform.Find("Starts/_speedLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("Scroll View/_desLabel").GetComponent<UILabel>();

            // The camp and profession sprites are optional children, and Init skips them when they
            // are absent.
            var campTr = transform.Find("CampSprite");
            if (campTr!=null)
            {
                _campSprite = campTr.GetComponent<UISprite>();
            }
            var proTr = transform.Find("ProSprite");
            if (proTr!=null)
            {
                _proSprite = proTr.GetComponent<UISprite>();
            }
           
        }

        public override void Awake()
        {
            GenAwake();
            _desSv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            _heroIconTr = transform.Find("_heroIcon");
            _locationLables = new UILabel[3];
            _locationLables[0] = _locationLabel;
            _locationLables[1] = _locationLabel1;
            _locationLables[2] = _locationLabel2;
            var skillTr = _skillGo.transform;
            // Skill slots are found by name, from Icon0 to IconN-1, where N is the child count of
            // _skillGo.
            for (int i = 0; i < skillTr.childCount; i++)
            {
                _skillList.Add(skillTr.Find("Icon" + i).AddComponent<HeroSkillItemShow>());
            }
            _bg = transform.Find("Bg").GetComponent<UIWidget>();
        }

        public void Init(uint unitId)
        {
            var def = UnitDefined.GetInstance().GetUnitDefinition(unitId);
            if (def == null)
                return;
            RefreshLocaltion(def);
            RefreshSkill(def);
            RefreshStar(unitId);
            var strategy = HeroStrategyDefined.GetInstance().GetDefintion(unitId);
            if (strategy != null)
            {
                _desLabel.text = strategy.heroDes;
            }
            UIUtil.UpdateIconShow(_icon, def.id, (byte)7, 0, false, null, TipsTriggerType.Press, 2);
            _nameLabel.text = def.name;
            if (_campSprite!=null)
            {
                _campSprite.spriteName =  UIUtil.GetCommonIconCamp(def.camp);
            }
            if (_proSprite!=null)
            {
                _proSprite.spriteName = UIUtil.GetCommonIconProfessionNoBg(def.profession);   
                // The tip is registered on every Init and unregistered in OnDisable.
                TipsManager.RegisterClick(HotfixUITipsSkinType.ProfessionDesTipsSkin, _proSprite.gameObject, (byte)5, null);
            }         
            // Moves the description scroll view back to its start position for the new hero.
            _desSv.ResetPosition();
        }

        /// <summary>
        /// Shows one label per location entry and hides the rest. Two entries show labels 0 and 1
        /// and hide label 2, a null array hides all three, and entries past the third are not
        /// shown.
        /// </summary>
        void RefreshLocaltion(UnitDefinition def)
        {
            int index = 0;
            if (def.location != null)
            {
                for (; index < _locationLables.Length; index++)
                {
                    if (index >= def.location.Length)
                        break;
                    _locationLables[index].gameObject.SetActive(true);
                    _locationLables[index].text = def.location[index];
                }
            }
            for (int i = index; i < _locationLables.Length; i++)
            {
                _locationLables[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Uses the skill list of the hero's maximum rank. Entries with skillId 0 are skipped and
        /// the rest fill slots from the left, so a list of A, 0, B puts A in slot 0 and B in slot 1
        /// and hides the other slots. Skills past the slot count are dropped.
        /// </summary>
        void RefreshSkill(UnitDefinition def)
        {
            int index = 0;
            var rank = HeroUpgradeDefined.GetInstance().GetMaxRank(def.id);
            var advanced = HeroUpgradeDefined.GetInstance().GetMaxAdvanced(def.id);
            var rankupdef = HeroUpgradeDefined.GetInstance().GetRankUpDef(def.id,rank);
            if(rankupdef != null)
            {
                var openIndex = ProjectDefined.GetInstance().GetSkillOpenIndexAdvanced(advanced);

                for (int i = 0; i < rankupdef.skillList.Count; i++)
                {
                    var hrsdef = rankupdef.skillList[i];
                    if (index < _skillList.Count)
                    {
                        if (hrsdef.skillId == 0)
                        {
                            continue;
                        }
                        else
                        {
                            _skillList[index].gameObject.SetActive(true);
                            _skillList[index].Init(SkillDefined.GetInstance().GetSkillDefinition(hrsdef.skillId, 0), true, hrsdef.index, 90, def.id);
                            index++;
                        }
                    }
                }
            }           

            for (int i = index; i < _skillList.Count; i++)
            {
                _skillList[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Scores are read in the order output, survival, support, speed, and each is drawn into a
        /// "Starts" child of its label. With no strategy, or fewer than four scores, the stars keep
        /// their current state.
        /// </summary>
        void RefreshStar(uint unitid)
        {
            var stardef = HeroStrategyDefined.GetInstance().GetDefintion(unitid);

            if (stardef != null && stardef.gachaStarScore.Length >= 4)
            {
                SetStar((int)stardef.gachaStarScore[0], _outPutLabel.transform.Find("Starts"));
                SetStar((int)stardef.gachaStarScore[1], _survivalLabel.transform.Find("Starts"));
                SetStar((int)stardef.gachaStarScore[2], _surportLabel.transform.Find("Starts"));
                SetStar((int)stardef.gachaStarScore[3], _speedLabel.transform.Find("Starts"));
            }
        }

        /// <summary>
        /// Shows the first count children and hides the rest, so a count of 3 with five children
        /// shows stars 0 to 2.
        /// </summary>
        public void SetStar(int count, Transform trans) {
            for (int i = 0; i < trans.childCount; i++)
            {
                trans.GetChild(i).gameObject.SetActive(i<count);
            }
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            if (_icon == null)
            {
                // The portrait icon comes from the shared pool and is handed back in OnDisable, so
                // each enable gets its own instance.
                _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(_heroIconTr.gameObject, _icon);
            }
            
        }

        public override void OnDisable()
        {
            if (_icon != null)
                {
                GameObjectPoolManager.ManualDropToCache(_icon);
                _icon = null;
            }
            if (_proSprite!=null)
            {
                TipsManager.UnRegister(_proSprite.gameObject);
            }
        }
    }
}
