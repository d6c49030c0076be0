// Stand-in for the client's HeroAdvancedUpResultItem: a UI component; its parts are filled on Awake, Init keeps the skill it shows, and its patched methods have plain bodies.
// Left empty: OnDisable, RefreshUI (src's patch replaces them whole).
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroAdvancedUpResultItem : MonoBehaviour
    {
        private SkillDefinition _skillDef;
        private UILabel _levelLabel;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(SkillDefinition skillDef, int size)
        {
            _skillDef = skillDef;
        }

        public void OnDisable()
        {
        }

        public void RefreshUI(int size)
        {
        }
    }
}
