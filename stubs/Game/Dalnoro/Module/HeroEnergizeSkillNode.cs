// Stand-in for the client's HeroEnergizeSkillNode: holds the fields the hot-fix reads.
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroEnergizeSkillNode : MonoBehaviour
    {
        public void Init(HeroInfo heroInfo, HeroEnergizeGroup group)
        { }
        private GameObject _chanelSkillButton;
    }
}
