/*
 * Displays one skill row with its icon, its name with level and its description, and marks it as
 * selected by comparing a position shared across the panel with its own skillPos.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class PetDependentsSkillItem : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        private IconLoad _icon;
        private UILabel _nameLabel;
        private UILabel _desLabel;

        private GameObject _select;

        private uint _skillId;

        public int skillPos;

        public override void Awake()
        {
            _icon = transform.Find("Icon").AddComponent<IconLoad>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();

            _select = transform.Find("Select").gameObject;
        }

        /// <summary>
        /// Awake must have run first, because this writes to the components found there. It always
        /// clears the selection, so callers must set the selection afterwards.
        /// </summary>
        public void Init(uint skillId,int pos)
        {
            _skillId = skillId;
            skillPos = pos;

            var def = SkillDefined.GetInstance().GetSkillDefinition(_skillId);
            _icon.Init("Icon/Skill", def.iconId);
            _nameLabel.text = def.name + " Lv." + def.level;
            _desLabel.text = def.des;

            SetSelect(false);
        }

        /// <summary>
        /// The item is marked only when pos equals its skillPos. Calling this on every item with
        /// the same pos leaves only the matching items marked.
        /// </summary>
        public void SetSelect(int pos)
        {
            SetSelect(pos == skillPos);
        }

        private void SetSelect(bool flag)
        {
            _select.SetActive(flag);
        }

        public override void OnDestory()
        {}

        public override void OnDisable()
        {}

        public override void OnEnable()
        {}

        public override void Start()
        {}
    }
}
