/*
 * Defines the row data and row view for the energize-skill list. HeroEnergizeChangeInfo pairs the
 * hero with one rank-up definition. HeroEnergizeChangeItem shows that rank as a level number and
 * fills its fixed set of HeroEnergizeChangeSkillItem slots, one per skill id of the rank.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// Data for one list row. The panel builds one per rank-up definition at or above
    /// HeroStar.EnergizeStar and looks rows up by this object.
    /// </summary>
    internal class HeroEnergizeChangeInfo
    {
        public HeroInfo heroInfo;
        public HeroRankUpDefinition rankDef;

        public static HeroEnergizeChangeInfo create(HeroInfo info, HeroRankUpDefinition def)
        {
            return new HeroEnergizeChangeInfo()
            {
                heroInfo = info,
                rankDef = def
            };
        }
    }

    public class HeroEnergizeChangeItem : IGameHotFixListItemInterface
    {
        private UILabel _levelLabel;
        private List<HeroEnergizeChangeSkillItem> _skillItems;

        public override void Awake()
        {
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
            Transform skillTrans = transform.Find("Skill");
            _skillItems = new List<HeroEnergizeChangeSkillItem>();
            // Each child of Skill must be named Skill0, Skill1 and so on in index order, because
            // the name is built from the loop counter rather than read from the child.
            for (int i = 0; i < skillTrans.childCount; i++)
            {
                HotfixItem hotfixItem = skillTrans.Find("Skill" + i.ToString()).AddComponent<HotfixItem>();
                hotfixItem.hotfixName = "HeroEnergizeChangeSkillItem";
                hotfixItem.InitAwake();
                HeroEnergizeChangeSkillItem item = hotfixItem.panel as HeroEnergizeChangeSkillItem;
                _skillItems.Add(item);
            }
        }

        public override void Init(object data)
        {
            base.Init(data);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void RefreshUI()
        {
            HeroEnergizeChangeInfo info = this.info as HeroEnergizeChangeInfo;
            // Levels count from the first energize rank: a rank equal to HeroStar.EnergizeStar
            // shows 1, and the next rank shows 2.
            _levelLabel.text = (info.rankDef.rank - HeroStar.EnergizeStar + 1).ToString();
            uint[] skills = info.rankDef.energizeSkills;
            if (skills != null)
            {
                for (int i = 0; i < skills.Length; i++)
                {
                    uint skillId = skills[i];
                    // Skill ids beyond the number of slots are not displayed.
                    if (i < _skillItems.Count)
                    {
                        HeroEnergizeChangeSkillItem item = _skillItems[i];
                        item.gameObject.SetActive(true);
                        // SetIndex runs before Init so the slot reports its position when clicked.
                        item.SetIndex(i);
                        item.Init(info.heroInfo, info.rankDef, skillId);
                    }
                }
                // Slots past the last skill id are hidden, so a row reused for a rank with fewer
                // skills shows no leftovers.
                for (int i = skills.Length; i < _skillItems.Count; i++)
                {
                    _skillItems[i].gameObject.SetActive(false);
                }
            }
            else
            {
                foreach (HeroEnergizeChangeSkillItem skillItem in _skillItems)
                {
                    skillItem.gameObject.SetActive(false);
                }
            }
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Returns null for an out-of-range index; the panel uses this to find the slot to
        /// highlight.
        /// </summary>
        public HeroEnergizeChangeSkillItem GetSkillItem(int index)
        {
            if (index >= 0 && index < _skillItems.Count)
            {
                return _skillItems[index];
            }
            return null;
        }
    }
}
