/*
 * Shows one entry of the tip list and keeps its definition in def, so that the list's click
 * handler can compare it with the current selection.
 */
using Dalnoro.Hotfix;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class HelpExplainHelpDesItem : IGameHotFixItemInterface
    {
        private UILabel _titleLabel;

        public NewPlayerTipsDefinition def;


        public override void Awake()
        {
            _titleLabel = transform.Find("TitleLabel").GetComponent<UILabel>();
        }

        public void Init(NewPlayerTipsDefinition def)
        {
            this.def = def;

            // The title comes from the first sub-entry; with no sub-entries, a reused item keeps
            // the title it had before.
            if (def.subList.Count > 0)
            {
                _titleLabel.text = def.subList[0].title;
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
