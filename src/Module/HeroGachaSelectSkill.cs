/*
 * One skill preview slot in the guarantee hero panel. Init looks up the skill definition, shows
 * its name and icon, and registers a click that opens skill tips with the definition, the skill's
 * list position and the hero id.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.UI;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.App;

namespace Dalnoro.Module
{
    public class HeroGachaSelectSkill : IGameHotFixItemInterface
    {
        private IconLoad _icon;
        private UILabel _nameLabel;
        private SkillDefinition _def;

        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _icon = transform.Find("Icon").AddComponent<IconLoad>();
        }

        public void Init(uint skillId, int skillIndex, uint heroId)
        {
            _def = SkillDefined.GetInstance().GetSkillDefinition(skillId, 0);
            // An unknown skill id leaves the label, icon and click registration from the previous
            // Init unchanged.
            if(_def != null)
            {
                _nameLabel.text = _def.name;
                _icon.Init("Icon/Skill", _def.iconId);
                TipsManager.RegisterClick(DefaultTipsType.SkillTipsSkin, gameObject, 0, new object[] {_def, skillIndex, true, heroId });
            }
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

        public override void Start()
        {
        }
    }
}
