/*
 * Shows one boss skill's icon and level, and registers a tips click on the object that carries the
 * skill definition; OnDisable removes the registration.
 */
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class GuildDuplicateBossSkillItem : Hotfix.IGameHotFixItemInterface
    {
        private SkillDefinition _skillDef;

        private UILabel _levelLabel;
        private IconLoad _icon;

        public override void Awake()
        {
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
        }

        public void Init(SkillDefinition skillDef)
        {
            _skillDef = skillDef;
            if (_icon == null)
            {
                // IconLoad is added on the first Init and reused on later calls.
                _icon = transform.Find("Icon").AddComponent<IconLoad>();
            }
            _icon.Init("Icon/Skill", _skillDef.iconId);
            _levelLabel.text = _skillDef.level.ToString();

            // Passing the definition lets the tips skin show this particular skill.
            TipsManager.RegisterClick("SkillTipsSkin", gameObject, (byte)RewardItemClickType.Click, _skillDef);
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            TipsManager.UnRegister(gameObject);
        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {

        }
    }
}
