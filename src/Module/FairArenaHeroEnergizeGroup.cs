/*
 * Shows a hero's star rank and a row of energize skill icons, one for each child of the "Skill"
 * node, and ties a click tip to each icon for the skill it shows. Awake caches the star, the
 * change-skill button and the icons. Init must follow Awake, because it stores the hero that every
 * skill lookup reads. While enabled, the button opens the change-skill panel for the same hero,
 * and an energize-skill change event redraws the icons. OnDisable removes both handlers and
 * unregisters the icon tips.
 */
using Dalnoro.App.FairArena;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    //激活
    public class FairArenaHeroEnergizeGroup : IGameHotFixItemInterface
    {
        System.Collections.Generic.List<IconLoad> iconList = new System.Collections.Generic.List<IconLoad>();
        private CommonIconHeroStar _star;
        private GameObject _chanelSkillButton;
        private HeroInfo _heroInfo;
        public override void Awake()
        {
            _star = transform.Find("Star").AddComponent<CommonIconHeroStar>();
            _chanelSkillButton = transform.Find("ChangeSkillButton").gameObject;
            Transform energizeTransform = transform.Find("Skill");
            energizeTransform.GetComponent<UIPanel>().addOrder = 10;
            for (int i = 0; i < energizeTransform.childCount; i++)
            {
                // Children are looked up by the names "Icon0", "Icon1", … up to the child count,
                // so every child of "Skill" must follow that naming or the Find chain fails.
                IconLoad iconItem = energizeTransform.Find("Icon" + i).Find("Icon").AddComponent<IconLoad>();
                iconList.Add(iconItem);
            }
        }
        public void Init(HeroInfo heroInfo)
        {
            this._heroInfo = heroInfo;
            _star.Init(heroInfo.rank);
            InitSkillItems();
        }
        private void InitSkillItems()
        {
            for (int i = 0; i < iconList.Count; i++)
            {
                IconLoad iconItem = iconList[i];
                // Slot i stands for rank EnergizeStar + i; for example, if EnergizeStar were 5,
                // slot 2 would show rank 7. The byte cast wraps any sum above 255.
                byte rank = (byte)(HeroStar.EnergizeStar + i);
                SkillDefinition skillDefintion = GetSkillId(rank);
                // With no definition found, the icon keeps its earlier image and tip registration.
                if (skillDefintion != null)
                {
                    iconItem.Init("Icon/Skill", skillDefintion.iconId);
                    TipsManager.RegisterClick("SkillTipsSkin", iconItem.gameObject, 2, skillDefintion);
                }
            }
        }

        private SkillDefinition GetSkillId(byte rank)
        {
            // A skill already set on the hero for this rank comes first. Only a zero id falls back
            // to the first energize skill in the rank-up table for the hero's unit and rank. If
            // the table gives none, the lookup is made with id 0.
            uint skillId = _heroInfo.GetEnergizeSkill(rank);
            if (skillId != 0)
            {
                return SkillDefined.GetInstance().GetSkillDefinition(skillId);
            }
            HeroRankUpDefinition rankUpDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(_heroInfo.unitId, rank);
            if (rankUpDef != null && rankUpDef.energizeSkills != null && rankUpDef.energizeSkills.Length > 0)
            {
                skillId = rankUpDef.energizeSkills[0];
            }
            return SkillDefined.GetInstance().GetSkillDefinition(skillId);
        }

        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            for (int i = 0; i < iconList.Count; i++)
            {
                TipsManager.UnRegister(iconList[i].gameObject);
            }
            // These removals mirror OnEnable, so repeated enable and disable cycles do not stack
            // handlers.
            UIEventListener.Get(_chanelSkillButton).onClick -= OnChangeSkillClick;
            FairArenaManager.OnHeroEnergizeSkillChange -= OnSkillChange;
        }
        public override void OnEnable()
        {
            UIEventListener.Get(_chanelSkillButton).onClick += OnChangeSkillClick;
            FairArenaManager.OnHeroEnergizeSkillChange += OnSkillChange;
        }
        private void OnSkillChange()
        {
            InitSkillItems();
        }
        private void OnChangeSkillClick(GameObject go)
        {
            UIManager.ShowModule(UIModuleName.HeroEnergizeChangeSkillPanel, _heroInfo);
        }
        public override void Start()
        {
        }
    }
}
