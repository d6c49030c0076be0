// Stand-in for the client's HeroEnergizeSkillNode: holds the fields the hot-fix reads; its parts are filled on Awake.
// Left empty: Init (drawing of the hero's energize skills).
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroEnergizeSkillNode : MonoBehaviour
    {
        private void Awake()
        {
            ViewParts.Fill(this);
        }
        public void Init(HeroInfo heroInfo, HeroEnergizeGroup group)
        {
        }
        private GameObject _chanelSkillButton;
    }
}
