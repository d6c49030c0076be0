/*
 * Shows one buff tier row. Awake caches the child widgets and adds an icon loader. Init stores the
 * tier definition and fills in the level, skill name, description and icon. SetState then marks
 * the row against the player's current tier, and does nothing until Init has stored a definition.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
namespace Dalnoro.Module
{
    public class AncientWarsTotemsBuff : IGameHotFixItemInterface
    {
        private UILabel _levelLabel;

        private IconLoad _icon;

        private UILabel _nameLabel;

        private ToggleButton _toggle;

        private UILabel _desLabel;

        private AncientWarsBuffSubDefinition _def;

        public override void Awake()
        {
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
            _icon = transform.Find("Icon").AddComponent<IconLoad>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _toggle = transform.Find("State").GetComponent<ToggleButton>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
        }

        public void Init(AncientWarsBuffSubDefinition def)
        {
            _def = def;
            _levelLabel.text = _def.buffLevel.ToString();
            // Name, description and icon come from the skill at level 0; when no skill definition
            // is found these three keep whatever they showed before, which matters because rows
            // are reused.
            SkillDefinition sd = SkillDefined.GetInstance().GetSkillDefinition(_def.skillId, 0);
            if (sd != null)
            {
                _nameLabel.text = sd.name;
                _desLabel.text = sd.des;
                _icon.Init("Icon/Skill", sd.iconId);
            }
        }

        /// <summary>
        /// Tiers above openLevel show an unselected toggle, the tier equal to it shows a selected
        /// one, and lower tiers hide the toggle; for openLevel 2, tier 3 is unselected, tier 2 is
        /// selected and tier 1 is hidden.
        /// </summary>
        public void SetState(byte openLevel)
        {
            if(_def != null)
            {
                if(_def.buffLevel > openLevel)
                {
                    _toggle.gameObject.SetActive(true);
                    _toggle.selected = false;
                }
                else if(_def.buffLevel == openLevel)
                {
                    _toggle.gameObject.SetActive(true);
                    _toggle.selected = true;
                }
                else
                {
                    _toggle.gameObject.SetActive(false);
                }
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
