/*
 * Shows up to five recommended awakening skills of a hero, each with its skill icon and a click
 * tip, using data from HeroStrategyDefined and SkillDefined.
 */
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class HeroIntroductionAwakeGroup : IGameHotFixItemInterface
    {
        private IconLoad[] skills;

        public override void Awake()
        {
            skills = new IconLoad[5];

            skills[0] = transform.Find("Skill/SkillIcon0/Icon").AddComponent<IconLoad>();
            skills[1] = transform.Find("Skill/SkillIcon1/Icon").AddComponent<IconLoad>();
            skills[2] = transform.Find("Skill/SkillIcon2/Icon").AddComponent<IconLoad>();
            skills[3] = transform.Find("Skill/SkillIcon3/Icon").AddComponent<IconLoad>();
            skills[4] = transform.Find("Skill/SkillIcon4/Icon").AddComponent<IconLoad>();
        }

        public void Init(uint unitId)
        {
            var defintion = HeroStrategyDefined.GetInstance().GetDefintion(unitId);
            if (defintion != null)
            {
                // Recommendations beyond the fifth are skipped. An id without a skill definition
                // leaves its slot with no tip and with whatever icon it showed before.
                for (var i = 0; i < defintion.recommendAwake.Length; i++)
                {
                    if (skills.Length > i)
                    {
                        TipsManager.UnRegister(skills[i].gameObject);
                        var skill = SkillDefined.GetInstance().GetSkillDefinition(defintion.recommendAwake[i]);
                        if (skill != null)
                        {
                            TipsManager.RegisterClick("SkillTipsSkin", skills[i].gameObject, 2, skill);
                            skills[i].Init("Icon/Skill", skill.iconId);
                        }
                    }
                }

                // Slots past the recommendation count lose their tips; with 3 recommendations, for
                // example, slots 3 and 4 are unregistered, but their icons are not reset.
                for (var i = defintion.recommendAwake.Length; i < skills.Length; i++)
                {
                    TipsManager.UnRegister(skills[i].gameObject);
                }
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
        }

        public override void OnDisable()
        {
            // Tips are removed when the group is disabled, and Init registers them again.
            for (var i = 0; i < skills.Length; i++)
            {
                TipsManager.UnRegister(skills[i].gameObject);
            }
        }
    }
}
